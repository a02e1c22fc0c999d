/*
 * Sets up one entry of the level list. A level that has data is drawn as a miniature of its board,
 * the player's current level gets a blinking unlock icon, and any other level is shown locked with
 * a small number. For a miniature, SetLevel loads the level through LevelUtil and CreateCells
 * creates one prefab per connected cell, sizing every cell from the first one through CalcSize.
 * size is not assigned here and is read by CalcSize. Clicks are passed on through OnClickLevel
 * with the stored level number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    /// <summary>
    /// Ordinary cell types use index Type - 1, type START_CELL uses index 5, and any higher type
    /// uses index 6.
    /// </summary>
    public GameObject[] CellPrefab;
    public Text LevelNoText;
    public Text SmallLevelNoText;

    public GameObject Lock;
    public GameObject Unlock;
    public Transform  Cells;	// 레벨 셀들

    /// <summary>
    /// Area in which CalcSize centres the miniature board.
    /// </summary>
    [HideInInspector]
    public Vector2 size;

    /// <summary>
    /// Types below START_CELL are ordinary cells; the type number decides which prefab a cell uses.
    /// </summary>
    private const int START_CELL = 10;
    /// <summary>
    /// Boards with fewer rows or columns than these are sized as if they had that many, so a small
    /// board does not get oversized cells.
    /// </summary>
    private const int DEFAULT_ROW = 5;
    private const int DEFAULT_COL = 5;

    public delegate void ClickLevel(int level);
    public ClickLevel OnClickLevel;

    private int LevelNo;
    private Level Level;
    /// <summary>
    /// Set by CalcSize when the first cell is created, then used for the position and size of every
    /// cell.
    /// </summary>
    private float CellWidth;
    
    //
    // 레벨 화면에 나올 한개의 레벨을 세팅하는 함수
    //
    public void SetLevel( int level, bool hasLevelData )
    {
        LevelNo = level;

        if ( hasLevelData )
        {
            // The medal is read before the level loads and is passed to each created cell.
            Level.MedalType medal = LevelUtil.I.MyDatabase.GetLevelMedal(level);
            Level = LevelUtil.I.LoadLevel(level, true);
            CreateCells(medal);

            Lock.SetActive(false);
            Unlock.SetActive(false);
            LevelNoText.gameObject.SetActive(false);
        }
        else
        {
            // 현재 레벨, 하이라이트 해준다.
            if ( level == LevelUtil.I.MyDatabase.MyLevel )
            {
                Lock.SetActive(false);
                Unlock.SetActive(true);
                LevelNoText.gameObject.SetActive(true);
                SmallLevelNoText.gameObject.SetActive(false);

                // The blink runs until the object is disabled or destroyed.
                StartCoroutine( CoBlinkCurrentLevel() );
            }
            else
            {
                Lock.SetActive(true);
                Unlock.SetActive(false);
                LevelNoText.gameObject.SetActive(false);
                SmallLevelNoText.gameObject.SetActive(true);
            }
        }

        // Both number texts are always filled, whichever one is visible.
        LevelNoText.text = level.ToString();
        SmallLevelNoText.text = level.ToString();
    }

    // 하이라이트 아직 없으면 알파블렌딩 처리
    void HighlightBackground()
    {
        Image Img = GetComponent<Image>();
        Color col = Img.color;
        float gray = 238.0f;

        col.r = gray;
        col.g = gray;
        col.b = gray;
        col.a = 0.5f;
        Img.color = col;
    }

    /// <summary>
    /// Cross-fades the unlock icon and the level number without end. In the first pass, over 0.7
    /// seconds, the icon fades out while the number fades in; the second pass reverses this. Each
    /// pass then holds for 0.7 seconds. At t = 0.35 in the first pass, both alphas are 0.5.
    /// </summary>
    IEnumerator CoBlinkCurrentLevel()
    {
        Image   image = Unlock.GetComponent<Image>();

        Color   color = image.color;
        Color   colorT = LevelNoText.color;
        const float transparentMin = 0.0f;
        const float ani = 0.7f;

        while ( true )
        {
            for ( int i = 0 ; i < 2 ; ++i )
            {
                float t = 0;
                do
                {
                    t += Time.deltaTime;
                    // Clamping t to ani lets the exact comparison end the loop on the frame that
                    // completes the fade.
                    if ( t > ani ) t = ani;

                    if (i==0)
                    {
                        color.a = (1.0f - t/ani) * (1.0f-transparentMin);
                        colorT.a = (t/ani) * (1.0f-transparentMin) + transparentMin;
                    }
                    else
                    {
                        color.a = (t/ani) * (1.0f-transparentMin) + transparentMin;
                        colorT.a = (1.0f - t/ani) * (1.0f-transparentMin);
                    }

                    image.color = color;
                    LevelNoText.color = colorT;
                    yield return null;
                } while ( t != ani );

                yield return new WaitForSeconds(ani);
            }
        }
        
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    public void OnButtonClick()
    {
        if ( OnClickLevel != null )
        {
            OnClickLevel( LevelNo );
        }
    }

    // 소스불록
    Vector3 CalcSize( GameObject obj )
    {
        RectTransform rt = obj.GetComponent<RectTransform>();
        float width = rt.rect.width;
        int col = Level.Col;
        int row = Level.Row;


        if ( col < DEFAULT_COL )
        {
            col = DEFAULT_COL;
        }
        if ( row < DEFAULT_ROW )
        {
            row = DEFAULT_ROW;
        }

        // The +2 leaves one cell of margin on each side. With size 500 by 600 and a 4-column,
        // 6-row board, col becomes 5 and row stays 6. That gives min(500/7, 600/8) = 71.43, so the
        // board is centred at x = (500 - 4 * 71.43) / 2 = 107.14 and y = (600 - 6 * 71.43) / 2 =
        // 85.71.
        CellWidth = Mathf.Min( size.x / (col+2), size.y / (row+2) );
        // Rounds to two decimals, for example 71.4286 becomes 71.43.
        CellWidth = Mathf.Round( CellWidth * 100f ) * 0.01f;
        Vector3 pos = new Vector3( (size.x - CellWidth * Level.Col) * 0.5f, (size.y - CellWidth * Level.Row) * 0.5f, 1f );

        return pos;
    }

    // 소스불록
    void CreateCells(Level.MedalType medal)
    {
        Vector3 pos = new Vector3(0f, 0f, 0f);
        bool isFirst = true;
        // Walks rows, then columns, but Cells is indexed [col, row]. Cells of type 0 or with
        // IsUseConnect false are skipped and leave gaps in the grid.
        for (int row = 0; row < Level.Row; ++row)
        {
            for (int col = 0; col < Level.Col; ++col)
            {
                Level.CellInfo info = Level.Cells[col, row];
                if (info.Type == 0 || info.IsUseConnect == false )
                {
                    continue;
                }

                int cellPrefabIndex;
                if ( info.Type < START_CELL )
                {
                    // 1 ~ START_CELL 까지는 보통 셀
                    cellPrefabIndex = info.Type-1;
                }
                else if ( info.Type == START_CELL )
                {
                    // START_CELL 자석셀
                    cellPrefabIndex = 5;
                }
                else
                {
                    // 회색셀
                    cellPrefabIndex = 6;
                }

                GameObject cell = Instantiate(CellPrefab[ cellPrefabIndex ]);
                CellImage ci = cell.GetComponent<CellImage>();
                ci.SetCellInfo(info, medal);

                if (isFirst)
                {
                    isFirst = false;
                    // The first drawn cell triggers CalcSize; when no cell qualifies, nothing is
                    // created.
                    pos = CalcSize(cell);
                }

                Vector3 p = pos;
                // With the example above, the cell at column 2, row 1 lands at (107.14 + 2 *
                // 71.43, 85.71 + 71.43) = (250, 157.14).
                p.x += col * CellWidth;
                p.y += row * CellWidth;
                // Passing false keeps the prefab's local values instead of preserving its world
                // position; the local position and size are set right after.
                cell.transform.SetParent(Cells, false);

				RectTransform rt = cell.GetComponent<RectTransform>();
                rt.localPosition = p;

                Vector2 sizeDelta;
                sizeDelta.x = CellWidth;
                sizeDelta.y = CellWidth;

                rt.sizeDelta = sizeDelta;
            }
        }
    }
}
