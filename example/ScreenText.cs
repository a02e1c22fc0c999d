// What the player sees, as text: the scene, the open popups (top first) with their texts, inputs
// and buttons, then the rest of the screen; city buttons, level buttons and tiles drawn compactly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenText
{
    public static string Render()
    {
        var sb = new StringBuilder();
        // Header line: the scene name, the game time to one decimal, and a note once the
        // application has been asked to quit, e.g. "=== Home (t=12.3s) ===".
        sb.AppendFormat("=== {0} (t={1:0.0}s){2} ===", Host.SceneName, Time.time, Host.QuitRequested ? ", the application has quit" : "").AppendLine();

        // Popups: the PopupManager's stack, top first.
        var pm = Commands.FindComponent<PopupManager>();
        var open = new List<GameObject>();
        // Every child of both popup parents goes in this set, so the screen walk below skips them
        // and no popup is printed twice.
        var popupRoots = new HashSet<Transform>();
        if (pm != null)
        {
            // PopupList is a non-public field, so it is read through reflection. Its last entry is
            // taken as the top popup, hence the Reverse, and destroyed or inactive popups are
            // dropped.
            var list = typeof(PopupManager).GetField("PopupList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pm) as List<GameObject>;
            if (list != null)
                open.AddRange(list.Where(p => p != null && p.activeInHierarchy).Reverse());
            foreach (var parent in new[] { pm.PopupParent, pm.PopupedParent })
            {
                // A missing parent is skipped by the loop condition instead of being dereferenced.
                for (int i = 0; parent != null && i < parent.transform.childCount; i++)
                    popupRoots.Add(parent.transform.GetChild(i));
            }
        }
        // Popup names are joined top first, e.g. "popups: Login > Settings", or "none".
        sb.AppendLine("popups: " + (open.Count == 0 ? "none" : string.Join(" > ", open.Select(p => p.name))));
        foreach (var popup in open)
        {
            var lines = new Lines();
            // The skip set is null here so the popup's whole subtree is listed, even though its
            // root is in popupRoots.
            Walk(popup.transform, lines, null);
            sb.AppendLine("[" + popup.name + "]");
            lines.Write(sb);
        }

        var screen = new Lines();
        foreach (var go in Host.Objects)
        {
            // Only root objects start a walk, so each object is reached once, through its root.
            if (go != null && go.transform.parent == null)
                Walk(go.transform, screen, popupRoots);
        }
        sb.AppendLine("[screen]");
        screen.Write(sb);
        // Level buttons were collected by the screen walk and are drawn here as a grid instead of
        // among the buttons.
        Levels(sb, screen.Levels);
        Board(sb);
        // TrimEnd drops the newline that the last AppendLine leaves.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Buckets filled by Walk. Write prints them in a fixed order: texts, city lines, shown
    /// markers, buttons. Levels is never printed by Write; it is handed to the Levels method.
    /// </summary>
    class Lines
    {
        public List<string> Texts = new List<string>();
        public List<string> Cities = new List<string>();
        public List<string> Buttons = new List<string>();
        public List<string> Shown = new List<string>();
        public List<LevelButton> Levels = new List<LevelButton>();

        public void Write(StringBuilder sb)
        {
            foreach (var t in Texts)
                sb.AppendLine("  " + t);
            foreach (var c in Cities)
                sb.AppendLine("  " + c);
            if (Shown.Count > 0)
                sb.AppendLine("  shown: " + string.Join(", ", Shown));
            if (Buttons.Count > 0)
                sb.AppendLine("  buttons: " + string.Join(", ", Buttons));
        }
    }

    static void Walk(Transform t, Lines lines, HashSet<Transform> skip)
    {
        var go = t.gameObject;
        // activeSelf is enough because the walk stops at any inactive object, so nothing below it
        // is reached. The skip set stops the walk at popup roots.
        if (!go.activeSelf || (skip != null && skip.Contains(t)))
            return;
        var city = go.GetComponent<CityBtn>();
        if (city != null)
        {
            var bar = city.ProgressBar.GetComponent<RectTransform>();
            // Bar width as a share of the full width, scaled to 50 levels and rounded. A bar at
            // 0.4 of CityBarWidth gives 20, shown as "20/50".
            int done = Mathf.RoundToInt(bar.sizeDelta.x / Scenes.CityBarWidth * 50);
            bool open = go.GetComponent<Button>().interactable;
            lines.Cities.Add(string.Format("{0}: {1,-10} {2,2}/50 {3}", go.name, city.Title.text, done, open ? "open" : "locked"));
            // Returning here keeps the city button's own title text and children out of the text
            // list.
            return;
        }
        var level = go.GetComponent<LevelButton>();
        if (level != null)
        {
            lines.Levels.Add(level);
            // Level buttons are not walked further; Levels reads their parts directly.
            return;
        }
        var text = go.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
            lines.Texts.Add(go.name + ": " + text.text.Replace(Environment.NewLine, " / ").Replace("\n", " / ") + (text.color.a < 0.05f ? " (faded)" : ""));
        var input = go.GetComponent<InputField>();
        if (input != null)
        {
            // The password field shows one asterisk per character, e.g. "abc" becomes "[***]".
            string value = go.name == "Passwd" ? new string('*', input.text.Length) : input.text;
            lines.Texts.Add(go.name + ": [" + value + "]" + (input.interactable ? "" : " (off)"));
        }
        else
        {
            // An object with an InputField is never also listed as a button.
            var button = go.GetComponent<Button>();
            if (button != null)
                lines.Buttons.Add(go.name + (button.interactable ? "" : " (off)"));
        }
        // Marker names come from Ui.Toggle, so whichever toggle image is active appears under
        // "shown".
        if (Scenes.Markers.Contains(go.name))
            lines.Shown.Add(go.name);
        // Children are walked after their parent, depth first in sibling order.
        for (int i = 0; i < t.childCount; i++)
            Walk(t.GetChild(i), lines, skip);
    }

    // The level buttons in the grid's two columns; only the rows inside the scroll view.
    static void Levels(StringBuilder sb, List<LevelButton> buttons)
    {
        var lc = Commands.FindComponent<LevelController>();
        // Nothing is printed when there are no level buttons or no LevelController.
        if (buttons.Count == 0 || lc == null)
            return;
        var grid = lc.ViewParent.GetComponent<GridLayoutGroup>();
        var scroll = lc.ScrollRect.GetComponent<RectTransform>();
        // The grid parent's anchored y is the scroll offset. A row counts as in view when it
        // overlaps the band from y to y + viewH.
        float y = lc.ViewParent.GetComponent<RectTransform>().anchoredPosition.y;
        // Viewport height from the scroll rect's insets: with Screen.height 1920, offsetMin.y 200
        // and offsetMax.y -300 it is 1420.
        float viewH = Screen.height - scroll.offsetMin.y + scroll.offsetMax.y;
        float pitch = grid.cellSize.y + grid.spacing.y;
        // Two columns, rounded up: 7 buttons make 4 rows.
        int rows = (buttons.Count + 1) / 2;
        // first and last stay -1 when no row is in view; the header then reads rows 0-0 and no row
        // is printed.
        int first = -1, last = -1, solved = 0, locked = 0;
        string current = "none";
        for (int r = 0; r < rows; r++)
        {
            float top = grid.padding.top + r * pitch;
            // With padding.top 20, cell height 200, spacing 20 (pitch 220), y 500 and viewH 1420:
            // row 0 ends at 220 and is out of view, row 2 (460 to 660) is in view, row 9 starts at
            // 2000, which is not below 1920, so it is out.
            if (top + grid.cellSize.y > y && top < y + viewH)
            {
                if (first < 0)
                    first = r;
                last = r;
            }
        }
        var cells = new List<string>();
        foreach (var b in buttons)
        {
            string state;
            // Lock wins over Unlock, and a button with neither counts as solved.
            if (b.Lock.activeSelf)
            {
                state = "locked";
                locked++;
            }
            else if (b.Unlock.activeSelf)
            {
                // Either alpha below full opacity is read as the button caught mid-blink.
                state = "current" + (b.LevelNoText.color.a < 0.999f || b.Unlock.GetComponent<Image>().color.a < 0.999f ? " (blinking)" : "");
                // If more than one button is unlocked, the last one in the list is reported as
                // current.
                current = b.SmallLevelNoText.text;
            }
            else
            {
                // The medal is the sprite name of the first tile image; "?" when the button has no
                // tiles.
                var medal = b.Cells.childCount > 0 ? b.Cells.GetChild(0).GetComponent<Image>().sprite.name : "?";
                state = string.Format("solved {0} ({1} tiles)", medal, b.Cells.childCount);
                solved++;
            }
            // Fixed-width cells keep the two columns aligned from row to row.
            cells.Add(string.Format("{0,3} {1,-22}", b.SmallLevelNoText.text, state));
        }
        sb.AppendFormat("  levels: {0} solved, current {1}, {2} locked; scrolled {3:0}, rows {4}-{5} of {6} in view",
            solved, current, locked, y, first + 1, last + 1, rows).AppendLine();
        // Row r shows buttons 2r and 2r+1. The Max guards first = -1, though last is then -1 too
        // and nothing prints.
        for (int r = Math.Max(first, 0); r <= last; r++)
            sb.AppendLine("  " + string.Join(" ", cells.Skip(r * 2).Take(2)).TrimEnd());
    }

    // The tiles, top row first: each tile's open sides as a line-drawing character, S/F for the
    // start and finish cells, ( ) connected, [ ] completed.
    static void Board(StringBuilder sb)
    {
        var gc = Commands.FindComponent<GameController>();
        // Without a GameController or its cell manager there is no board, and nothing is printed.
        var cells = gc == null || gc.CellMngr == null ? null : gc.CellMngr.Cells;
        if (cells == null)
            return;
        // Indexed by a bitmask of open sides: top 1, right 2, bottom 4, left 8. Top and bottom
        // give 5, "│"; right and bottom give 6, "┌"; all four give 15, "┼".
        const string glyphs = "·╵╶└╷│┌├╴┘─┴┐┤┬┼";
        int cols = cells.GetLength(0), rows = cells.GetLength(1);
        sb.AppendLine("  tiles (tap col row):  ( ) connected  [ ] completed  S start  F finish");
        var header = new StringBuilder("      ");
        // Each header number sits at the glyph column: the row label takes 5 characters and each
        // cell takes 4, with the glyph second.
        for (int c = 0; c < cols; c++)
            header.AppendFormat("{0,-4}", c);
        sb.AppendLine(header.ToString().TrimEnd());
        // Row 0 is the bottom, so rows are printed from the highest index down.
        for (int r = rows - 1; r >= 0; r--)
        {
            var line = new StringBuilder();
            line.AppendFormat("  {0,2} ", r);
            for (int c = 0; c < cols; c++)
            {
                var cell = cells[c, r];
                // A missing cell or a cell of Type 0 is drawn as a plain dot.
                if (cell == null || cell.Type == 0)
                {
                    line.Append(" ·  ");
                    continue;
                }
                int bits = (cell.IsOn(Cell.Direction.Top) ? 1 : 0) | (cell.IsOn(Cell.Direction.Right) ? 2 : 0)
                    | (cell.IsOn(Cell.Direction.Bottom) ? 4 : 0) | (cell.IsOn(Cell.Direction.Left) ? 8 : 0);
                char glyph = glyphs[bits];
                // 10 and 20 are the types LevelUtil gives the 'S' and 'F' cells.
                char tag = cell.Type == 10 ? 'S' : cell.Type == 20 ? 'F' : ' ';
                // A completed cell shows brackets even when it is also connected.
                string open = cell.IsSuccess ? "[" : cell.IsUsedConnect ? "(" : " ";
                string close = cell.IsSuccess ? "]" : cell.IsUsedConnect ? ")" : " ";
                line.Append(open).Append(glyph).Append(tag).Append(close);
            }
            sb.AppendLine(line.ToString().TrimEnd());
        }
    }
}
