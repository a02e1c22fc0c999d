// The player's input, one command a line:
//   click [Object.]Method [arg]   press a button: Method of a component on Object (or of its parents,
//                                 or of the scene's controller), arg an int or a scene object's name
//   type Object.Field text        type into an InputField
//   tap col row                   touch tile (col, row) on GameScene
//   key escape                    the back key
//   wait seconds                  let game time pass
//   ad click                      the viewer clicks the next rewarded video
//   show, quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    // Game time run after an input so popups and animations settle.
    const float Settle = 0.5f;

    public static string Execute(string line)
    {
        line = (line ?? string.Empty).Trim();
        string verb = line, rest = string.Empty;
        int space = line.IndexOf(' ');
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
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out sec) || sec < 0 || sec > 3600)
                        return "error: wait needs a number of seconds (at most 3600), e.g. wait 2.5";
                    return RunAndRender(sec);
                case "key":
                    if (rest != "escape")
                        return "error: the only key is escape (the back key)";
                    Host.PressKey(KeyCode.Escape);
                    return RunAndRender(Settle);
                case "ad":
                    if (rest != "click")
                        return "error: ad click";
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
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    static string RunAndRender(float seconds)
    {
        Game.Run(seconds);
        return ScreenText.Render();
    }

    // Scene objects (inactive ones too) by name; an active one is preferred.
    internal static GameObject Find(string name)
    {
        GameObject inactive = null;
        foreach (var go in Host.Objects)
        {
            if (go == null || go.name != name)
                continue;
            if (go.activeInHierarchy)
                return go;
            if (inactive == null)
                inactive = go;
        }
        return inactive;
    }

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

    internal static MonoBehaviour Controller()
    {
        return (MonoBehaviour)FindComponent<HomeController>() ?? (MonoBehaviour)FindComponent<LevelController>() ?? FindComponent<GameController>();
    }

    static string Tap(string rest)
    {
        var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int col, row;
        if (parts.Length != 2 || !int.TryParse(parts[0], out col) || !int.TryParse(parts[1], out row))
            return "error: tap col row, e.g. tap 1 0";
        var gc = FindComponent<GameController>();
        var cells = gc == null || gc.CellMngr == null ? null : gc.CellMngr.Cells;
        if (cells == null)
            return "error: there are no tiles on this screen";
        if (col < 0 || row < 0 || col >= cells.GetLength(0) || row >= cells.GetLength(1))
            return string.Format("error: no tile ({0}, {1}); the board is {2} x {3}", col, row, cells.GetLength(0), cells.GetLength(1));
        Host.Tap(Camera.main.WorldToScreenPoint(cells[col, row].transform.position));
        return RunAndRender(Settle);
    }

    static string Type(string rest)
    {
        int space = rest.IndexOf(' ');
        string target = space < 0 ? rest : rest.Substring(0, space);
        string text = space < 0 ? string.Empty : rest.Substring(space + 1);
        int dot = target.IndexOf('.');
        if (dot <= 0 || dot == target.Length - 1)
            return "error: type Object.Field text, e.g. type PopupEmailLogin.Email me@example.com";
        string objName = target.Substring(0, dot), fieldName = target.Substring(dot + 1);
        var go = Find(objName);
        if (go == null)
            return "error: no object named " + objName;
        InputField input = null;
        foreach (var comp in go.GetComponents<Component>())
        {
            var f = comp.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
            if (f != null && f.FieldType == typeof(InputField))
                input = (InputField)f.GetValue(comp);
        }
        if (input == null)
        {
            var child = FindChild(go.transform, fieldName);
            input = child == null ? null : child.GetComponent<InputField>();
        }
        if (input == null)
            return "error: " + objName + " has no input field " + fieldName;
        if (!input.interactable)
            return "error: " + target + " does not take input now";
        input.text = text;
        return ScreenText.Render();
    }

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

    static string Click(string rest)
    {
        var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 1 || parts.Length > 2)
            return "error: click [Object.]Method [arg], e.g. click OnUIStartClick or click PopupManager.HidePopup PopupLogin";
        string target = parts[0], arg = parts.Length == 2 ? parts[1] : null;
        string method = target;
        var owners = new List<Component>();
        int dot = target.IndexOf('.');
        if (dot >= 0)
        {
            string objName = target.Substring(0, dot);
            method = target.Substring(dot + 1);
            var go = Find(objName);
            if (go == null)
                return "error: no object named " + objName;
            var button = go.GetComponent<Selectable>();
            if (button != null && !button.interactable)
                return "nothing happens: " + objName + " is not interactable";
            // The pressed object, then the popup or panel holding it, then the scene's controller.
            for (var t = go.transform; t != null; t = t.parent)
                owners.AddRange(t.GetComponents<Component>());
            owners.Add(Controller());
        }
        else
        {
            owners.Add(Controller());
            foreach (var go in Host.Objects)
            {
                if (go != null && go.activeInHierarchy)
                    owners.AddRange(go.GetComponents<Component>());
            }
        }

        foreach (var owner in owners)
        {
            if (owner == null || owner.GetType().Namespace != null && owner.GetType().Namespace.StartsWith("UnityEngine"))
                continue;
            MethodInfo m;
            object[] args;
            string error = Bind(owner.GetType(), method, arg, out m, out args);
            if (error != null)
                return "error: " + error;
            if (m == null)
                continue;
            // The press is handled on the frame thread at the start of the next frame, like the
            // event system's; an exception in the handler is logged and the game goes on.
            var receiver = owner;
            Task.Factory.StartNew(() => m.Invoke(receiver, args), CancellationToken.None, TaskCreationOptions.None, Host.Scheduler);
            return RunAndRender(Settle);
        }
        return "error: no method " + method + " here";
    }

    // Finds the public method that takes the argument given (optional parameters take their
    // defaults). m is null when the type has no such method; an error is returned for a bad argument.
    static string Bind(System.Type type, string name, string arg, out MethodInfo m, out object[] args)
    {
        m = null;
        args = null;
        var candidates = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.Name == name && !x.IsGenericMethod && x.DeclaringType.Namespace == null)
            .OrderBy(x => x.GetParameters().Length);
        string error = null;
        foreach (var c in candidates)
        {
            var ps = c.GetParameters();
            int given = arg == null ? 0 : 1;
            if (ps.Length < given || ps.Skip(given).Any(p => !p.HasDefaultValue))
            {
                error = string.Format("{0}.{1} takes {2} argument(s)", type.Name, name, ps.Count(p => !p.HasDefaultValue));
                continue;
            }
            var values = ps.Select(p => p.DefaultValue).ToArray();
            if (given == 1)
            {
                object v;
                error = Convert(arg, ps[0].ParameterType, out v);
                if (error != null)
                    continue;
                values[0] = v;
            }
            m = c;
            args = values;
            return null;
        }
        return error;
    }

    static string Convert(string arg, System.Type type, out object value)
    {
        value = null;
        if (type == typeof(int))
        {
            int i;
            if (!int.TryParse(arg, out i))
                return "'" + arg + "' is not a whole number";
            value = i;
        }
        else if (type == typeof(string))
        {
            value = arg;
        }
        else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var go = Find(arg);
            if (go == null)
                return "no object named " + arg;
            value = type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            if (value == null)
                return arg + " has no " + type.Name;
        }
        else if (type.IsEnum && Enum.IsDefined(type, arg))
        {
            value = Enum.Parse(type, arg);
        }
        else
        {
            return "cannot pass '" + arg + "' as " + type.Name;
        }
        return null;
    }
}
