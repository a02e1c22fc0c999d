// Small helpers that build UI objects the way the editor would have laid them out.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

internal static class Ui
{
    // Blank placeholder sprites, one per name and size, made again for every scene build.
    static Dictionary<string, Sprite> _sprites;

    /// <summary>
    /// Replacing the dictionary drops every sprite from the previous scene build. Sprite creates
    /// one itself if Begin was never called.
    /// </summary>
    public static void Begin()
    {
        _sprites = new Dictionary<string, Sprite>();
    }

    public static Sprite Sprite(string name, int w = 128, int h = 128)
    {
        if (_sprites == null)
            _sprites = new Dictionary<string, Sprite>();
        // The size is part of the key, so one name at two sizes gives two sprites, e.g.
        // "ui:300x120" and "ui:100x100".
        string key = name + ":" + w + "x" + h;
        Sprite s;
        if (!_sprites.TryGetValue(key, out s))
        {
            // The sprite covers the whole new texture, with a centred pivot and 100 pixels per
            // unit.
            s = UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
            s.name = name;
            _sprites[key] = s;
        }
        return s;
    }

    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local position and scale instead of its world ones.
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    public static RectTransform Rect(string name, Transform parent, float w, float h, float x = 0, float y = 0, bool active = true)
    {
        // The RectTransform is given at construction, so the object has no plain Transform to
        // replace.
        var go = new GameObject(name, typeof(RectTransform));
        var rt = go.GetComponent<RectTransform>();
        if (parent != null)
            rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        if (!active)
            go.SetActive(false);
        return rt;
    }

    public static Text Text(string name, Transform parent, string text = "", float y = 0, bool active = true)
    {
        var t = Rect(name, parent, 800, 80, 0, y, active).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, float w = 100, float h = 100, bool active = true, string sprite = "ui")
    {
        var img = Rect(name, parent, w, h, 0, 0, active).gameObject.AddComponent<Image>();
        // The size is cast to int for the sprite key, so a 300 by 120 button uses "ui:300x120".
        img.sprite = Sprite(sprite, (int)w, (int)h);
        return img;
    }

    public static Button Button(string name, Transform parent, bool active = true)
    {
        return Image(name, parent, 300, 120, active).gameObject.AddComponent<Button>();
    }

    // The buttons' OnClick as the editor sets it: the calls a press makes, in order.
    public static readonly ConditionalWeakTable<Button, Action> OnClick = new ConditionalWeakTable<Button, Action>();

    // A button whose press calls target's public method (with arg where it takes one).
    public static Button Button(string name, Transform parent, Component target, string method, object arg = null, bool active = true)
    {
        var b = Button(name, parent, active);
        Listen(b, target, method, arg);
        return b;
    }

    // Adds a call to the button's OnClick; a method the target lacks fails the scene build.
    public static void Listen(Button button, Component target, string method, object arg = null)
    {
        // The method is matched on the runtime type of arg: no arg finds the parameterless
        // overload, and a boxed int finds one taking int.
        var m = target.GetType().GetMethod(method, arg == null ? Type.EmptyTypes : new[] { arg.GetType() });
        if (m == null)
            throw new MissingMethodException(target.GetType().Name, method);
        object[] args = arg == null ? null : new[] { arg };
        Action call = () => m.Invoke(target, args), before;
        // Calls are combined into one delegate, so repeated Listen calls on one button run in the
        // order they were added. The table holds its buttons weakly, so an entry does not keep a
        // button alive.
        OnClick.AddOrUpdate(button, OnClick.TryGetValue(button, out before) ? before + call : call);
    }

    public static InputField Input(string name, Transform parent)
    {
        return Image(name, parent, 700, 100).gameObject.AddComponent<InputField>();
    }

    // A toggle button (ButtonEx): image 0 shows "on", image 1 "off".
    public static ButtonEx Toggle(string name, string on, string off, Transform parent, Component target, string method)
    {
        var b = Button(name, parent, target, method);
        var ex = b.gameObject.AddComponent<ButtonEx>();
        // The "on" image starts active and the "off" image inactive.
        ex.Images = new GameObject[] { Image(on, b.transform).gameObject, Image(off, b.transform, active: false).gameObject };
        Scenes.Markers.Add(on);
        Scenes.Markers.Add(off);
        return ex;
    }

    public static AudioSource Audio(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<AudioSource>();
    }

    public static AudioClip Clip(string name)
    {
        // 4410 mono samples at 44100 Hz make a 0.1 second clip that is not streamed.
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }

    public static AnimationCurve Curve(float from, float to)
    {
        // Two keys give a curve running from "from" at time 0 to "to" at time 1.
        return new AnimationCurve(new Keyframe(0f, from), new Keyframe(1f, to));
    }

    // The point display: PointText and AddPointText, and the "PointChange" clip whose event
    // shows the new value.
    public static PointBar PointBar(string name, Transform parent, bool active = true)
    {
        // Fixed 400 by 100 at (300, 880); AddPointText sits 60 units above PointText.
        var rt = Rect(name, parent, 400, 100, 300, 880, active);
        var pb = rt.gameObject.AddComponent<PointBar>();
        Image(name + "Icon", rt, 80, 80);
        pb.PointText = Text("PointText", rt);
        pb.AddPointText = Text("AddPointText", rt, "", 60);
        rt.gameObject.AddComponent<Animator>().AddClip("PointChange", 0.5f, "OnChangePoint");
        return pb;
    }

    /// <summary>
    /// Adds the popup component of type T and hands it the buttons and input fields; inputs may be
    /// empty.
    /// </summary>
    public static T Async<T>(GameObject popup, Button[] buttons, params InputField[] inputs) where T : PopupAsyncAction
    {
        var p = popup.AddComponent<T>();
        p.Buttons = buttons;
        p.InputFields = inputs;
        return p;
    }
}
