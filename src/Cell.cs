/*
 * A grid tile that stores its open sides in Point as a table of side by turn, so IsOn only has to
 * look up the current Rotate. Each subclass constructor fills in turn 0, and SetRotatePoint
 * derives turns 1 to 3 from it. Set then places the tile and picks its sprite. The sprite on
 * screen depends on two flags: IsUsedConnect and the complete state set by SetComplete. CoRotate90
 * moves Rotate on by one clockwise quarter turn while it animates the transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cell : MonoBehaviour
{
    [HideInInspector] public int Type;
    [HideInInspector] public int SubType;
    public int Rotate;

    /// <summary>
    /// The sprite tables below are indexed first by SubType and then, through Sprites, by Rotate.
    /// </summary>
    [System.Serializable]
    public struct SpriteArray
    {
        public Sprite[] Sprites;
    }
    public SpriteArray[] SpritesComplete;
    public SpriteArray[] SpritesCompleteSilver;
    public SpriteArray[] SpritesCompleteBronze;
    public Sprite[] SpritesNormal;
    public Sprite[] SpritesConnected;
    
    [HideInInspector] public SpriteRenderer Renderer;
    [HideInInspector] public Collider2D Collider;
    public ParticleSystem PS;
    [HideInInspector] public bool IsSuccess;
    [HideInInspector] public int Col;
    [HideInInspector] public int Row;

    private bool isUsedConnect = false;
    public bool IsUsedConnect
    {
        get { return isUsedConnect; }
        set
        {
            // Returning early when the value is unchanged skips the sprite swap. The setter uses
            // Renderer, so Awake must have run first.
            if (isUsedConnect == value) return;

            isUsedConnect = value;
            if (!isUsedConnect)
                Renderer.sprite = SpritesNormal[SubType];
            else
                Renderer.sprite = SpritesConnected[SubType];
        }
    }

    private bool isComplete = false;
    public void SetComplete(bool _isComplete, Level.MedalType medal)
    {
        // A repeated call with the same state does nothing, so the transform and sprite are reset
        // only on a real change.
        if (isComplete == _isComplete) return;

        isComplete = _isComplete;
        if (isComplete)
        {
            // Complete sprites are chosen per Rotate, so the turn is carried by the sprite and the
            // transform goes back to 0 degrees. Any medal other than Gold or Silver uses the
            // bronze set.
            gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
            if (medal == Level.MedalType.Gold)
                Renderer.sprite = SpritesComplete[SubType].Sprites[Rotate];
            else if (medal == Level.MedalType.Silver)
                Renderer.sprite = SpritesCompleteSilver[SubType].Sprites[Rotate];
            else
                Renderer.sprite = SpritesCompleteBronze[SubType].Sprites[Rotate];
        }
        else
        {
            // Clearing completion restores the connected or normal sprite, whichever matches the
            // current state, and the turn for Rotate.
            gameObject.transform.eulerAngles = new Vector3(0, 0, Angle[Rotate]);
            if (isUsedConnect)
                Renderer.sprite = SpritesConnected[SubType];
            else
                Renderer.sprite = SpritesNormal[SubType];
        }
    }

    /// <summary>
    /// The order of sides matters: each value is the first index of Point, and (side + 2) % 4 gives
    /// the opposite side.
    /// </summary>
    public enum Direction : int { Top = 0, Right, Bottom, Left }
    /// <summary>
    /// Point[side, turn] is true when that side is open after that many clockwise quarter turns.
    /// </summary>
    protected bool[,] Point = new bool[4, 4];
    /// <summary>
    /// Z angle for each Rotate. Each step is 90 degrees clockwise, so Rotate 1 maps to 270, which
    /// is -90.
    /// </summary>
    protected float[] Angle = new float[] { 0, 270, 180, 90 };

    private void Awake()
    {
        Renderer = GetComponent<SpriteRenderer>();
        Collider = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Builds turns 1 to 3 from turn 0: after one more clockwise turn, side d+1 takes the state
    /// that side d had. Example: Cell3 opens Top and Right at turn 0, so at turn 1 it opens Right
    /// and Bottom. Column i is only read and column i+1 only written, so one pass fills the table.
    /// </summary>
    protected void SetRotatePoint()
    {
        for (int i = 0; i < 3; i++)
        {
            Point[1, i + 1] = Point[0, i];
            Point[2, i + 1] = Point[1, i];
            Point[3, i + 1] = Point[2, i];
            Point[0, i + 1] = Point[3, i];
        }
    }

    public void Set(int subType, int rotate, int c, int r)
    {
        SubType = subType;
        Rotate = rotate;
        Col = c;
        Row = r;
        // The sprite follows only the connect flag here; the complete state is not consulted.
        if (!IsUsedConnect)
            Renderer.sprite = SpritesNormal[SubType];
        else
            Renderer.sprite = SpritesConnected[SubType];
    
        gameObject.transform.eulerAngles = new Vector3(0, 0, Angle[rotate]);
    }

    public virtual bool IsOn(Direction dir)
    {
        // Rotate must stay in 0 to 3, which CoRotate90 keeps by wrapping.
        return Point[(int)dir, Rotate];
    }

    public bool IsTouch(Collider2D collider)
    {
        // This is a reference comparison, so only this cell's own collider matches.
        return Collider == collider;
    }

    public IEnumerator CoRotate90(AnimationCurve curveRotate)
    {
        // Rotate changes at once, before the animation, so any check made during or after the turn
        // sees the new value.
        Rotate += 1;
        if (Rotate > 3)
            Rotate = 0;

        float t = 0;
        float ani = 0.1f;
        float prevRotate = 0;

        do
        {
            t += Time.deltaTime;
            if (t > ani) t = ani;

            // Each frame turns by how much the total grew since the last frame. Because t is
            // clamped to 0.1 s, the turns add up to exactly 90 degrees. Example: frames of 0.04 s
            // turn 36, 36, then 18.
            float totalRotate = (t / ani) * 90;
            float rotate = totalRotate - prevRotate;

            prevRotate = totalRotate;
            // A negative z turn is clockwise, which matches the Angle table.
            gameObject.transform.Rotate(0, 0, -rotate * 1);

            yield return null;
        } while (t != ani);
    }
}

/// <summary>
/// No side is open at any turn. CellMngr ignores touches on Type 0, and its neighbor lookups treat
/// such a cell as absent.
/// </summary>
internal class Cell0 : Cell
{
    public Cell0()
    {
        Type = 0;
        //상하 좌우
        //top
        Point[0, 0] = false;
        //right
        Point[1, 0] = false;
        //bottom
        Point[2, 0] = false;
        //left
        Point[3, 0] = false;

        SetRotatePoint();
    }
}

internal class Cell1 : Cell
{
    public Cell1()
    {
        Type = 1;
        Point[0, 0] = true;
        Point[1, 0] = false;
        Point[2, 0] = false;
        Point[3, 0] = false;

        SetRotatePoint();
    }
}

/// <summary>
/// Same openings as Cell1. Type 10 is the value CellMngr treats as a start cell.
/// </summary>
internal class Cell10 : Cell
{
    public Cell10()
    {
        Type = 10;
        Point[0, 0] = true;
        Point[1, 0] = false;
        Point[2, 0] = false;
        Point[3, 0] = false;

        SetRotatePoint();
    }
}

/// <summary>
/// Opens Left and Right at turn 0, so turns 1 and 3 open Top and Bottom.
/// </summary>
internal class Cell2 : Cell
{
    public Cell2()
    {
        Type = 2;
        Point[0, 0] = false;
        Point[1, 0] = true;
        Point[2, 0] = false;
        Point[3, 0] = true;

        SetRotatePoint();
    }
}

/// <summary>
/// Same openings as Cell1. Type 20 is the value CellMngr treats as a finish cell.
/// </summary>
internal class Cell20 : Cell
{
    public Cell20()
    {
        Type = 20;
        Point[0, 0] = true;
        Point[1, 0] = false;
        Point[2, 0] = false;
        Point[3, 0] = false;

        SetRotatePoint();
    }
}

internal class Cell3 : Cell
{
    public Cell3()
    {
        Type = 3;
        Point[0, 0] = true;
        Point[1, 0] = true;
        Point[2, 0] = false;
        Point[3, 0] = false;

        SetRotatePoint();
    }
}

/// <summary>
/// All four sides are open, so every turn reads the same.
/// </summary>
internal class Cell4 : Cell
{
    public Cell4()
    {
        Type = 4;
        Point[0, 0] = true;
        Point[1, 0] = true;
        Point[2, 0] = true;
        Point[3, 0] = true;

        SetRotatePoint();
    }
}

/// <summary>
/// Three sides are open and Bottom is closed at turn 0.
/// </summary>
internal class Cell5 : Cell
{
    public Cell5()
    {
        Type = 5;

        Point[0, 0] = true;
        Point[1, 0] = true;
        Point[2, 0] = false;
        Point[3, 0] = true;

        SetRotatePoint();
    }
}
