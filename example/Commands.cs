// The player's input, one command a line:
//   click Button                  press the shown button of that name
//   type Object.Field text        type into an InputField
//   tap col row                   touch tile (col, row) on GameScene
//   key escape                    the back key
//   wait seconds                  let game time pass
//   ad click                      the viewer clicks the next rewarded video
//   show, quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs one line of player input against the running game and returns the text to print. Every path
/// returns a string, errors included, so the input loop can print whatever comes back and go on.
/// </summary>
public static class Commands
{
    // Game time run after an input so popups and animations settle.
    const float Settle = 0.5f;

    /// <summary>
    /// The line is split at its first space into verb and rest. For example, "type
    /// PopupEmailLogin.Email  a b" gives verb "type" and rest "PopupEmailLogin.Email  a b": outer
    /// spaces are trimmed and inner ones kept. An empty line shows the screen, and "quit" gives an
    /// empty string.
    /// </summary>
    public static string Execute(string line)
    {
        // A null line becomes empty, so it reaches the same case as "show".
        line = (line ?? string.Empty).Trim();
        string verb = line, rest = string.Empty;
        int space = line.IndexOf(' ');
        // After Trim the line cannot start with a space, so a space at index 0 is impossible. A
        // one-word line keeps rest empty, and verbs that need an argument then reject it.
        if (space > 0)
        {
            verb = line.Substring(0, space);
            rest = line.Substring(space + 1).Trim();
        }
        try
        {
            switch (verb)
            {
                case "":
                case "show":
                    return ScreenText.Render();
                case "quit":
                    return string.Empty;
                case "wait":
                    float sec;
                    // Invariant culture makes "2.5" parse the same on every machine. Text that is
                    // not a number is rejected, and so is a value below 0 or above 3600.
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out sec) || sec < 0 || sec > 3600)
                        return "error: wait needs a number of seconds (at most 3600), e.g. wait 2.5";
                    return RunAndRender(sec);
                case "key":
                    if (rest != "escape")
                        return "error: the only key is escape (the back key)";
                    // The press is followed by Settle seconds of game time, so the popup or scene
                    // the back key brings up is on the returned screen.
                    Host.PressKey(KeyCode.Escape);
                    return RunAndRender(Settle);
                case "ad":
                    if (rest != "click")
                        return "error: ad click";
                    // Only the flag is set and no game time runs. The screen rendered after the
                    // notice is therefore the one from before any video plays.
                    GoogleMobileAds.Api.RewardBasedVideoAd.ClickNext = true;
                    return "(the viewer will click the next rewarded video)" + Environment.NewLine + ScreenText.Render();
                case "tap":
                    return Tap(rest);
                case "type":
                    return Type(rest);
                case "click":
                    return Click(rest);
                default:
                    return "error: unknown command '" + verb + "' (click, type, tap, key, wait, ad, show, quit)";
            }
        }
        catch (Exception e)
        {
            // Any exception from a command becomes one line with its type name and message, and
            // the input loop keeps going.
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    /// <summary>
    /// Game time runs before the render, so coroutines, server answers and popups caused by the
    /// input have settled into the returned text.
    /// </summary>
    static string RunAndRender(float seconds)
    {
        Game.Run(seconds);
        return ScreenText.Render();
    }

    // Scene objects (inactive ones too) by name; an active one is preferred.
    internal static GameObject Find(string name)
    {
        // The first inactive match is kept as a fallback, and the first active match returns at
        // once. For example, if a hidden "Email" comes before a shown one, the shown one is
        // returned.
        GameObject inactive = null;
        foreach (var go in Host.Objects)
        {
            // Destroyed Unity objects compare equal to null, so they are skipped along with real
            // nulls.
            if (go == null || go.name != name)
                continue;
            if (go.activeInHierarchy)
                return go;
            if (inactive == null)
                inactive = go;
        }
        return inactive;
    }

    /// <summary>
    /// Returns the first component of type T in Host.Objects order, on an active or an inactive
    /// object, or null if none has one.
    /// </summary>
    internal static T FindComponent<T>() where T : Component
    {
        foreach (var go in Host.Objects)
        {
            if (go == null)
                continue;
            var c = go.GetComponent<T>();
            if (c != null)
                return c;
        }
        return null;
    }

    static string Tap(string rest)
    {
        // RemoveEmptyEntries lets extra spaces pass, so "tap  1   0" gives col 1 and row 0, while
        // "tap 1" or "tap 1 0 2" is rejected.
        var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int col, row;
        if (parts.Length != 2 || !int.TryParse(parts[0], out col) || !int.TryParse(parts[1], out row))
            return "error: tap col row, e.g. tap 1 0";
        var gc = FindComponent<GameController>();
        // A missing GameController, a controller without a CellMngr and a CellMngr without Cells
        // all count as no board.
        var cells = gc == null || gc.CellMngr == null ? null : gc.CellMngr.Cells;
        if (cells == null)
            return "error: there are no tiles on this screen";
        // Columns are the first dimension of Cells and rows the second. On a 5 x 7 board "tap 4 6"
        // is accepted, while "tap 5 0" reports the board size.
        if (col < 0 || row < 0 || col >= cells.GetLength(0) || row >= cells.GetLength(1))
            return string.Format("error: no tile ({0}, {1}); the board is {2} x {3}", col, row, cells.GetLength(0), cells.GetLength(1));
        // The tile's world position goes through the main camera to screen pixels, and the tap
        // lands there like a touch. This needs a Camera.main on the scene.
        Host.Tap(Camera.main.WorldToScreenPoint(cells[col, row].transform.position));
        return RunAndRender(Settle);
    }

    static string Type(string rest)
    {
        // The target runs up to the first space and the text is everything after it. So "type
        // X.Name a b" types "a b", and a line with no text sets the field to empty.
        int space = rest.IndexOf(' ');
        string target = space < 0 ? rest : rest.Substring(0, space);
        string text = space < 0 ? string.Empty : rest.Substring(space + 1);
        int dot = target.IndexOf('.');
        // A dot at the start or end, or no dot, is rejected. The split is at the first dot, so
        // "A.B.C" looks for field "B.C" on object "A".
        if (dot <= 0 || dot == target.Length - 1)
            return "error: type Object.Field text, e.g. type PopupEmailLogin.Email me@example.com";
        string objName = target.Substring(0, dot), fieldName = target.Substring(dot + 1);
        var go = Find(objName);
        if (go == null)
            return "error: no object named " + objName;
        InputField input = null;
        // Every component is checked for a public instance field of type InputField with that
        // name. If several components have one, the last component's value is used.
        foreach (var comp in go.GetComponents<Component>())
        {
            var f = comp.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
            if (f != null && f.FieldType == typeof(InputField))
                input = (InputField)f.GetValue(comp);
        }
        // If no such field exists, or the field holds null, the search falls back to a descendant
        // of that name that carries an InputField.
        if (input == null)
        {
            var child = FindChild(go.transform, fieldName);
            input = child == null ? null : child.GetComponent<InputField>();
        }
        if (input == null)
            return "error: " + objName + " has no input field " + fieldName;
        // A field that is not interactable refuses the text, as it would on screen.
        if (!input.interactable)
            return "error: " + target + " does not take input now";
        // The text is set directly and no game time runs, so the screen is rendered straight away.
        input.text = text;
        return ScreenText.Render();
    }

    /// <summary>
    /// The search is depth first: a child's whole subtree is searched before its next sibling, and
    /// the first name match wins.
    /// </summary>
    static Transform FindChild(Transform t, string name)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            var c = t.GetChild(i);
            if (c.name == name)
                return c;
            var d = FindChild(c, name);
            if (d != null)
                return d;
        }
        return null;
    }

    /// <summary>
    /// True when parent is t itself or any of its ancestors, and false once the root is passed.
    /// </summary>
    static bool Under(Transform t, Transform parent)
    {
        for (; t != null; t = t.parent)
            if (t == parent)
                return true;
        return false;
    }

    // The shown button of that name, unless the popup mask lies over it; its OnClick runs on the frame
    // thread at the start of the next frame, like the event system's (an exception in a handler is
    // logged and the game goes on).
    static string Click(string name)
    {
        // One pass over the objects collects the names of shown buttons for the error message and
        // picks the button to press.
        Button button = null;
        var shown = new List<string>();
        foreach (var go in Host.Objects)
        {
            var b = go == null ? null : go.GetComponent<Button>();
            if (b == null)
                continue;
            if (go.activeInHierarchy)
                shown.Add(go.name);
            // The last active match wins. An inactive match is taken only while nothing has been
            // picked, so it serves only when no active button has the name.
            if (go.name == name && (button == null || go.activeInHierarchy))
                button = b;
        }
        if (button == null)
            return "error: no button " + name + " (buttons shown: " + string.Join(", ", shown) + ")";
        // The checks run in this order: not shown, behind the popup, then off. Each refusal
        // returns without running game time.
        if (!button.gameObject.activeInHierarchy)
            return "nothing happens: " + name + " is not shown";
        var pm = FindComponent<PopupManager>();
        // While the mask is shown, only buttons under PopupedParent, the top popup's holder, take
        // a press. The screen and earlier popups under PopupParent lie behind the mask.
        if (pm != null && pm.Mask.activeInHierarchy && !Under(button.transform, pm.PopupedParent.transform))
            return "nothing happens: " + name + " is behind the popup";
        Action handler;
        // A button with no handler registered in Ui.OnClick is reported as off, the same as a
        // non-interactable one.
        if (!button.interactable || !Ui.OnClick.TryGetValue(button, out handler))
            return "nothing happens: " + name + " is off";
        // The handler is queued on Host.Scheduler rather than called here. It runs on the frame
        // thread during the RunAndRender that follows.
        Task.Factory.StartNew(handler, CancellationToken.None, TaskCreationOptions.None, Host.Scheduler);
        return RunAndRender(Settle);
    }
}
