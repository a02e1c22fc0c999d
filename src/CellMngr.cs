/*
 * Builds the cell grid for a level, turns cells when touched and decides when the level is solved.
 * Create makes one prefab per Level cell, sizes and places it, and records the start and finish
 * cells. CoCheckTouch then rotates the touched cell and calls IsCompleteGame. In Complete mode
 * every open side must meet an open neighbor. In Connect mode a depth-first search from the start
 * cells must reach every finish cell, marking each cell it visits through IsUsedConnect. Those
 * marks later decide what GetCompleteStr writes and which cells CoStartCellEffect lights or fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CellMngr : MonoBehaviour
{
    /// <summary>
    /// Slots 0 to 5 hold the prefabs for types 0 to 5; slot 6 holds the start prefab and slot 7 the
    /// finish prefab.
    /// </summary>
    public GameObject[] CellPrefab;
    public AnimationCurve CurveRotate;
    public float OffsetY;

    /// <summary>
    /// Indexed [column, row]. Row 0 is at the bottom and rows rise upward.
    /// </summary>
    public Cell[,] Cells;
    public GameObject Hand;

    private const int START_CELL = 10;
    private const int FINISH_CELL = 20;
    /// <summary>
    /// Caps how many cells one search from a start cell may enter.
    /// </summary>
    private const int FIND_PATH_INFINITY_LOOP_CNT = 150;
    /// <summary>
    /// A grid smaller than 5 in either dimension is sized as if it were 5, which keeps cells on
    /// small levels from growing larger.
    /// </summary>
    private const int DEFAULT_COL_CNT = 5;

    private Level Level;
    private Vector3 CellScale = new Vector3();
    [HideInInspector] public float CellWidth = 1;

    /// <summary>
    /// True only while the level 1 hand is shown; the first touch clears it.
    /// </summary>
    private bool IsShowHand;

    /// <summary>
    /// Filled in Create from cells of type 10 and 20. FinishCells.Count is the number the connect
    /// search must reach.
    /// </summary>
    private List<Cell> StartCells = new List<Cell>();
    private List<Cell> FinishCells = new List<Cell>();

    public delegate void CellMngrEvent();
    public CellMngrEvent OnCompleteGame;
    public delegate void CellMngrEventParam(int param);
    /// <summary>
    /// Called with 0 and then with 1 at the two steps of CoStartCellEffect.
    /// </summary>
    public CellMngrEventParam OnStartEffect;

    public void Create(Level level, bool isRandomRotate, float offsetTop, Vector2 gameAreaSize)
    {
        Level = level;

        GameObject cell;
        Vector3 startPos = new Vector3(0, 0, 0);

        // Level.Cells and Cells use the same [column, row] layout.
        Cells = new Cell[Level.Col, Level.Row];
        for (int r = 0; r < Level.Row; r++)
        {
            for (int c = 0; c < Level.Col; c++)
            {
                int type = Level.Cells[c, r].Type;

                int index;
                // Types below 10 map straight to prefab slots. Any type above 10 is treated as a
                // finish cell and gets slot 7.
                if (type < START_CELL)
                    index = type;
                else if (type == START_CELL)
                    index = 6;
                else //FINISH_CELL
                    index = 7;

                cell = Instantiate(CellPrefab[index]);
                // CalcSize sets CellWidth and CellScale, so it runs on the first cell before any
                // position or scale uses them.
                if (c == 0 && r == 0)
                    startPos = CalcSize(cell, offsetTop, gameAreaSize);

                Vector3 pos = startPos;
                pos.x += c * CellWidth;
                // Higher rows sit higher on screen, so "top" in the neighbor lookups means row +
                // 1.
                pos.y += r * CellWidth;
                cell.transform.SetParent(transform, false);
                cell.transform.position = pos;
                cell.transform.localScale = CellScale;
                Cells[c, r] = cell.GetComponent<Cell>();

                // With integer bounds Random.Range excludes 4, so a random turn is 0 to 3.
                int rotateCnt = isRandomRotate == true ? Random.Range(0, 4) : Level.Cells[c, r].Rotate;
                Cells[c, r].Set(Level.Cells[c, r].SubType, rotateCnt, c, r);

                if (type == START_CELL)
                {
                    StartCells.Add(Cells[c, r]);
                }
                else if (type == FINISH_CELL)
                {
                    FinishCells.Add(Cells[c, r]);
                }
            }
        }
        // On level 1 the hand is placed on cell [1, 0], shifted right by 40 percent of its sprite
        // width and down by 40 percent of its height. This needs at least two columns.
        if (Level.LevelNo == 1)
        {
            Hand.transform.localScale = CellScale;
            Vector3 pos = Cells[1, 0].transform.position;
            Sprite handSprite = Hand.GetComponent<SpriteRenderer>().sprite;
            float width = handSprite.rect.width / handSprite.pixelsPerUnit;
            float height = handSprite.rect.height / handSprite.pixelsPerUnit;
            pos.x += width * 0.4f;
            pos.y -= height * 0.4f;
            Hand.transform.position = pos;
            IsShowHand = true;
        }

        // The result is not used. The call marks the cells that are already connected so they show
        // the connected sprite from the start.
        if (Level.GameType == Level.LevelGameType.Connect)
        {
            IsCompleteGame();
        }
    }

    private Vector3 CalcSize(GameObject obj, float offsetTop, Vector2 gameAreaSize)
    {
        Cell cell = obj.GetComponent<Cell>();
        Sprite sprite = cell.SpritesNormal[0];

        //Size
        float scale; 
        float sprWidth = sprite.rect.width / sprite.pixelsPerUnit;
        // Example: a game area of 10 by 14 and a 4 by 6 level give col 5 and row 6. Cells would be
        // 10/7 ≈ 1.43 wide and 14/8 = 1.75 tall, so CellWidth is 1.43. The extra 2 leaves one cell
        // of margin on each side.
        int col = Level.Col >= DEFAULT_COL_CNT ? Level.Col : DEFAULT_COL_CNT;
        int row = Level.Row >= DEFAULT_COL_CNT ? Level.Row : DEFAULT_COL_CNT;
        float cellWidth = gameAreaSize.x / (col + 2);
        float cellHeight = gameAreaSize.y / (row + 2);
        CellWidth = cellWidth < cellHeight ? cellWidth : cellHeight;//가로 세로 중 최소 값을 사용
        // The scale stretches the sprite's world width to CellWidth. The prefab's first normal
        // sprite sets the size for every cell.
        scale = CellWidth / sprWidth;//실제 블럭 수 계산에 따른 가로 크기
        CellScale = new Vector3(scale, scale, 1); 

        //Start Pos
        float startX, startY;
        // Centers the grid on x = 0 using the real column count. Example: 4 columns with CellWidth
        // 1 give startX = -1.5, so cell centers fall at -1.5, -0.5, 0.5 and 1.5. The y start also
        // adds offsetTop.
        startX = CellWidth * Level.Col * -0.5f + CellWidth * 0.5f;
        startY = CellWidth * Level.Row * -0.5f + CellWidth * 0.5f + offsetTop;

        return new Vector3(startX, startY, 1);
    }

    public IEnumerator CoCheckTouch(Collider2D collider, System.Action action)
    {
        for (int r = 0; r < Level.Row; r++)
        {
            for (int c = 0; c < Level.Col; c++)
            {
                if (Cells[c, r].IsTouch(collider))
                {
                    // Type 0 cells have no openings and are not turned.
                    if (Cells[c, r].Type == 0) yield break;

                    if (IsShowHand)
                    {
                        IsShowHand = false;
                        Hand.SetActive(false);
                    }

                    // The action runs before the turn starts. The completion check waits until the
                    // rotation coroutine has finished.
                    action();
                    yield return StartCoroutine(Cells[c, r].CoRotate90(CurveRotate));

                    if (IsCompleteGame())
                    {
                        if (OnCompleteGame != null)
                            OnCompleteGame();
                        // The break leaves only the column loop and the row loop goes on, but
                        // every other cell has its own collider, so nothing else matches.
                        break;
                    }
                    break;
                }
            }
        }
    }

    private bool IsCompleteGame()
    {
		if (Level.GameType == Level.LevelGameType.Complete)
		{
			return IsCompleted ();
		} else
		{
			return IsConnected ();
		}
    }

	/// <summary>
	/// 각 셀을 확인해서 다 맞췄는지 화인
	/// </summary>
	/// <returns></returns>
	private bool IsCompleted()
	{
		// The loop does not stop at the first failure, so every cell's IsSuccess flag is refreshed
		// on each check.
		bool isComplete = true;
		for (int r = 0; r < Level.Row; r++)
		{
			for (int c = 0; c < Level.Col; c++)
			{
				if (!IsSuccessCell(c, r))
				{
					isComplete = false;
				}
			}
		}
		return isComplete;
	}

	private bool IsConnected()
	{
		// Clearing first also puts every sprite back to normal, so only cells reached by this
		// search show as connected.
		ClearConnect();

		//Start셀에서 부터 Finish Cell 까지 연결이 되어있는지 확인
		int pathCnt;
        // finishCnt carries over from one start cell to the next, while pathCnt restarts at 0 for
        // each. Visited marks also carry over, so a later start does not re-enter cells an earlier
        // one reached.
        int finishCnt = 0;
        int exceptRotate;
		foreach (Cell startCell in StartCells)
		{
            // Example: a start cell at Rotate 1 excludes side 3, Left.
            exceptRotate = (startCell.Rotate + 2) % 4;//스타트 셀이 지나온 길은 제외 시킨다.
            pathCnt = 0;
            if (FindFinishCell(startCell, ref pathCnt, ref finishCnt, exceptRotate))
            {
                return true;
            }
        }

        return false;
    }

    private void ClearConnect()
    {
        for (int r = 0; r < Level.Row; r++)
        {
            for (int c = 0; c < Level.Col; c++)
            {
                Cells[c, r].IsUsedConnect = false;
            }
        }
    }

    /// <summary>
    /// Each lookup returns false with neighbor null when the cell is off the grid, and false with
    /// neighbor set when the neighbor is Type 0. Only a nonzero neighbor gives true.
    /// </summary>
    private bool GetTopCell(Cell cell, out Cell neighbor)
    {
        neighbor = null;
        int row = cell.Row + 1;
        if (row >= Level.Row) return false;
        neighbor = Cells[cell.Col, row];
        return neighbor.Type > 0;
    }
    private bool GetBottomCell(Cell cell, out Cell neighbor)
    {
        neighbor = null;
        int row = cell.Row - 1;
        if (row < 0) return false;
        neighbor = Cells[cell.Col, row];
        return neighbor.Type > 0;
    }

    private bool GetLeftCell(Cell cell, out Cell neighbor)
    {
        neighbor = null;
        int col = cell.Col - 1;
        if (col < 0) return false;
        neighbor = Cells[col, cell.Row];
        return neighbor.Type > 0;
    }

    private bool GetRightCell(Cell cell, out Cell neighbor)
    {
        neighbor = null;
        int col = cell.Col + 1;
        if (col >= Level.Col) return false;
        neighbor = Cells[col, cell.Row];
        return neighbor.Type > 0;
    }

    /// <summary>
    /// Depth-first search. exceptRotate is the side the search came in from, so it does not step
    /// straight back. A cell already visited is not searched again, so a ring of linked pipes does
    /// not use up the 150-step limit. It returns true only once every finish cell has been reached.
    /// </summary>
    private bool FindFinishCell(Cell cell, ref int pathCnt, ref int findFinishCnt, int exceptRotate)
    {
        // A cell already marked in this check is skipped. The same mark makes IsUsedConnect show
        // the connected sprite.
        if (cell.IsUsedConnect)
            return false;
        // pathCnt counts every cell entered during the whole search from one start cell, not the
        // depth of the current path. At 150 that branch gives up and returns false, and the cell
        // stays marked.
        pathCnt += 1;
        cell.IsUsedConnect = true;

        //무한 루프는 제외
        if (pathCnt >= FIND_PATH_INFINITY_LOOP_CNT)
            return false;

        Cell neighborCell;
        //top cell
        if (exceptRotate != 0)
        {
            if (GetTopCell(cell, out neighborCell))
            {
                if (cell.IsOn(Cell.Direction.Top) && neighborCell.IsOn(Cell.Direction.Bottom))
                {
                    // A finish cell is marked and counted once, but the search never enters it, so
                    // a path does not continue through a finish cell.
                    if (neighborCell.Type == FINISH_CELL)
                    {
                        if (neighborCell.IsUsedConnect == false)
                        {
                            neighborCell.IsUsedConnect = true;
                            findFinishCnt += 1;
                            // Only reaching the full count ends the search with true. Reaching
                            // some of the finish cells lets the search go on.
                            if (findFinishCnt == FinishCells.Count)
                                return true;
                        }
                    }
                    else
                    {
                        // The neighbor is entered from below, so its Bottom side (2) is excluded.
                        // The right, bottom and left branches pass 3, 0 and 1 in the same way.
                        if (FindFinishCell(neighborCell, ref pathCnt, ref findFinishCnt, 2))
                            return true;
                    }
                }
            }
        }

        //right cell
        if (exceptRotate != 1)
        {
            if (GetRightCell(cell, out neighborCell))
            {
                if (cell.IsOn(Cell.Direction.Right) && neighborCell.IsOn(Cell.Direction.Left))
                {
                    if (neighborCell.Type == FINISH_CELL)
                    {
                        if (neighborCell.IsUsedConnect == false)
                        {
                            neighborCell.IsUsedConnect = true;
                            findFinishCnt += 1;
                            if (findFinishCnt == FinishCells.Count)
                                return true;
                        }
                    }
                    else
                    {
                        if (FindFinishCell(neighborCell, ref pathCnt, ref findFinishCnt, 3))
                            return true;
                    }
                }
            }
        }

        //bottom cell
        if (exceptRotate != 2)
        {
            if (GetBottomCell(cell, out neighborCell))
            {
                if (cell.IsOn(Cell.Direction.Bottom) && neighborCell.IsOn(Cell.Direction.Top))
                {
                    if (neighborCell.Type == FINISH_CELL)
                    {
                        if (neighborCell.IsUsedConnect == false)
                        {
                            neighborCell.IsUsedConnect = true;
                            findFinishCnt += 1;
                            if (findFinishCnt == FinishCells.Count)
                                return true;
                        }
                    }
                    else
                    {
                        if (FindFinishCell(neighborCell, ref pathCnt, ref findFinishCnt, 0))
                            return true;
                    }
                }
            }
        }
        //left cell
        if (exceptRotate != 3)
        {
            if (GetLeftCell(cell, out neighborCell))
            {
                if (cell.IsOn(Cell.Direction.Left) && neighborCell.IsOn(Cell.Direction.Right))
                {
                    if (neighborCell.Type == FINISH_CELL)
                    {
                        if (neighborCell.IsUsedConnect == false)
                        {
                            neighborCell.IsUsedConnect = true;
                            findFinishCnt += 1;
                            if (findFinishCnt == FinishCells.Count)
                                return true;
                        }
                    }
                    else
                    {
                        if (FindFinishCell(neighborCell, ref pathCnt, ref findFinishCnt, 1))
                            return true;
                    }
                }
            }
        }

        // Reaching this line means no branch from this cell completed the count. Marks set along
        // the way stay in place.
        return false;
    }
   
    private bool IsSuccessCell(int c, int r)
    {
        // Reset first so that a cell failing any side ends with IsSuccess false.
        Cells[c, r].IsSuccess = false;
        // Every open side must face an in-grid neighbor whose facing side is open. A cell with no
        // open side, such as Type 0, always succeeds.
        if (Cells[c, r].IsOn(Cell.Direction.Left))
        {
            if (c == 0) return false;
            if (!Cells[c - 1, r].IsOn(Cell.Direction.Right)) return false;
        }
        if (Cells[c, r].IsOn(Cell.Direction.Right))
        {
            if (c == Level.Col - 1) return false;
            if (!Cells[c + 1, r].IsOn(Cell.Direction.Left)) return false;
        }
        if (Cells[c, r].IsOn(Cell.Direction.Top))
        {
            if (r == Level.Row - 1) return false;
            if (!Cells[c, r + 1].IsOn(Cell.Direction.Bottom)) return false;
        }
        if (Cells[c, r].IsOn(Cell.Direction.Bottom))
        {
            if (r == 0) return false;
            if (!Cells[c, r - 1].IsOn(Cell.Direction.Top)) return false;
        }

        Cells[c, r].IsSuccess = true;
        return true;
    }

    public string GetCompleteStr()
    {
        // Builds an object whose "cells" field holds one entry per cell, with rows from 0 upward
        // and columns inside each row. Example: a 2 by 2 grid lists [0,0], [1,0], [0,1], [1,1] as
        // [column, row].
        JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject array = new JSONObject(JSONObject.Type.ARRAY);
		if (Level.GameType == Level.LevelGameType.Complete)
		{
			for (int r = 0; r < Level.Row; r++)
			{
				for (int c = 0; c < Level.Col; c++)
				{
					array.Add(Cells[c, r].Rotate);
				}
			}
		} else
		{
			for (int r = 0; r < Level.Row; r++)
			{
				for (int c = 0; c < Level.Col; c++)
				{
					// In Connect mode only cells marked by the last search keep their Rotate;
					// every other cell is written as -1.
					if (Cells[c, r].IsUsedConnect == true)
					{
						array.Add(Cells[c, r].Rotate);
					} else
					{
						array.Add(-1);
					}
				}
			}
		}
        obj.AddField("cells", array);

        return obj.Print(false);
    }

    public IEnumerator CoShowCells()
    {
        //게임 히어리 그리기 
        float t = 0f;
        // The fade lasts 1 second.
        float ani = 1.0f;
        // The first cell's color is the base for every cell, so all cells end with the same RGB
        // and only alpha rises from 0 to 1.
        Color color = Cells[0, 0].Renderer.color;
        for (int r = 0; r < Level.Row; r++)
        {
            for (int c = 0; c < Level.Col; c++)
            {
                // Cells are activated before the loop so the fade shows from its first frame.
                Cells[c, r].gameObject.SetActive(true);
            }
        }
        do
        {
            t += Time.deltaTime;
            // Clamping to ani makes the last frame set alpha to exactly 1 and ends the loop.
            if (t > ani) t = ani;

            color.a = (t / ani);
            for (int r = 0; r < Level.Row; r++)
            {
                for (int c = 0; c < Level.Col; c++)
                {
                    Cells[c, r].Renderer.color = color;
                }
            }
            yield return null;
        } while (t != ani);
    }

    public IEnumerator CoStartCellEffect(Level.MedalType medal)
    {
        for (int r = 0; r < Level.Row; r++)
        {
            for (int c = 0; c < Level.Col; c++)
            {
                if (Cells[c, r].Type != 0)
                {
					// Connect mode lights only the cells on the found path; Complete mode lights
					// every nonzero cell.
					if (Level.GameType == Level.LevelGameType.Complete || Cells[c, r].IsUsedConnect)
					{
						Cells[c, r].PS.gameObject.SetActive(true);
					}
                }
            }
        }

        // Timeline: particles start now, OnStartEffect(0) fires after 0.7 s, and 1.3 s later a 1 s
        // run begins that switches sprites at 30 percent. A final 1 s wait follows, about 4 s in
        // all.
        yield return new WaitForSeconds(0.7f);

        if (OnStartEffect != null)
            OnStartEffect(0);

        yield return new WaitForSeconds(1.3f);

        // isChanged makes the switch happen only on the first frame whose rate reaches 0.3.
        bool isChanged = false;
        {
            yield return StartCoroutine(CoroutinePlayer.Start(1.0f, (float rate) =>
            {
                if (rate >= 0.3f)
                {
                    if (isChanged == false)
                    {
                        isChanged = true;
                        if (OnStartEffect != null)
                            OnStartEffect(1);

                        for (int r = 0; r < Level.Row; r++)
                        {
                            for (int c = 0; c < Level.Col; c++)
                            {
                                if (Cells[c, r].Type != 0)
                                {
                                    // Every nonzero cell gets the medal sprite, including cells
                                    // off the path in Connect mode; those cells are faded out
                                    // below.
                                    Cells[c, r].SetComplete(true, medal);
                                }
                            }
                        }
                    }
                }
                if (Level.GameType == Level.LevelGameType.Connect)
                {
                    for (int r = 0; r < Level.Row; r++)
                    {
                        for (int c = 0; c < Level.Col; c++)
                        {
                            if (Cells[c, r].Type != 0 && Cells[c, r].IsUsedConnect == false)
                            {
                                Color color = Cells[c, r].Renderer.color;
                                // Alpha follows 1 - rate, so unconnected cells have disappeared
                                // when the run ends at rate 1.
                                color.a = 1 - rate;
                                Cells[c, r].Renderer.color = color;
                            }
                        }
                    }
                }
            }));
        }

        yield return new WaitForSeconds(1.0f);
    }
}
