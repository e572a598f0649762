// The host's commands: what a player's taps, drags and waits do, one command a line.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// How `wait` lets the game run: the tests step frames at once, the program in real time.
    /// </summary>
    public static Action<float> Wait = Scene.Frames;

    /// <summary>
    /// Instance members of any visibility, so private handlers and private Unity messages such as
    /// OnMouseDown are found too.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static string Run(string line)
    {
        // The line splits into at most four words, and the fourth keeps the rest of the line with
        // its spaces. So "call Books/Book SetName hello there" passes "hello there" as one
        // argument. Runs of spaces or tabs between words are dropped.
        var words = line.Trim().Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return string.Empty;
        // A missing word, an unreadable number or an unknown object path throws inside this block.
        // The catch turns each of these into the returned text, so one bad line never stops the
        // host.
        try
        {
            switch (words[0])
            {
                case "call":
                    return Call(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                case "drag":
                    return Drag(Find(words[1]), Find(words[2]));
                case "mouse":
                    // "mouse Card3 down" becomes OnMouseDown. Every component with a parameterless
                    // method of that name gets the call. The command returns nothing even when no
                    // component matched.
                    var message = "OnMouse" + char.ToUpper(words[2][0]) + words[2].Substring(1);
                    foreach (var component in Find(words[1]).GetComponents<Component>())
                        component.GetType().GetMethod(message, Members, null, Type.EmptyTypes, null)?.Invoke(component, null);
                    return string.Empty;
                case "wait":
                    // Invariant culture, so "wait 0.5" reads the same under a locale that writes a
                    // decimal comma.
                    Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    return string.Empty;
                case "show":
                    return Show(Find(words[1]), words[1]);
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e)
        {
            // Reflection wraps an exception thrown by the invoked game method in
            // TargetInvocationException. Reporting the inner one shows the game's own type,
            // message and stack.
            var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            return inner.GetType().Name + ": " + inner.Message + Environment.NewLine + inner.StackTrace;
        }
    }

    /// <summary>
    /// Names from a root object joined by '/', active or not; "#n" is the n-th child.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        // When several roots share the first name, the last one in Engine.Roots wins.
        var current = Engine.Roots.LastOrDefault(r => r != null && r.name == names[0])?.transform;
        foreach (var name in names.Skip(1))
        {
            if (current == null)
                break;
            // "#n" picks by index with GetChild, counting from 0, so "Shop/BasketPage/Slots/#2" is
            // the third slot. A plain name takes the first direct child with that name. After a
            // step that matches nothing, the rest of the path is skipped and the throw below names
            // the whole path.
            current = name.StartsWith("#") ? current.GetChild(int.Parse(name.Substring(1)))
                : current.Cast<Transform>().FirstOrDefault(t => t.gameObject.name == name);
        }
        return current != null ? current.gameObject : throw new ArgumentException("no object at " + path);
    }

    /// <summary>
    /// What a button's OnClick does: the method (or property setter) of the first component that
    /// has it ("Type.Method": of that component), with an int, float, "x,y[,z]", string or
    /// object-path argument; else the game's extension method of that name on the object.
    /// </summary>
    static string Call(GameObject target, string name, string argument)
    {
        // "ShopCard.Buy" tries only components whose type name is exactly ShopCard. A plain "Buy"
        // tries every component in order.
        var parts = name.Split('.');
        foreach (var component in target.GetComponents<Component>())
        {
            if (parts.Length > 1 && component.GetType().Name != parts[0])
                continue;
            // This takes the first method of that name with at most one parameter. With an
            // argument, only one-parameter methods qualify. Without one, a one-parameter method
            // can still match and gets Convert's value for a missing argument.
            var method = component.GetType().GetMethods(Members)
                .FirstOrDefault(m => m.Name == parts[parts.Length - 1] && m.GetParameters().Length <= 1 && (argument == null || m.GetParameters().Length == 1));
            if (method == null)
                continue;
            var parameters = method.GetParameters();
            var args = parameters.Length == 0 ? null : new[] { Convert(argument, parameters[0].ParameterType) };
            var result = method.Invoke(component, args);
            // A coroutine's IEnumerator prints nothing, and it is not run here.
            return result == null || result is System.Collections.IEnumerator ? string.Empty : result.ToString();
        }
        // Static classes appear in reflection as abstract and sealed. The lookup matches the whole
        // name, so a "Type.Method" form never finds an extension.
        var extension = typeof(GameData).Assembly.GetTypes().Where(t => t.IsAbstract && t.IsSealed).SelectMany(t => t.GetMethods())
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 1 && m.IsDefined(typeof(System.Runtime.CompilerServices.ExtensionAttribute)));
        if (extension == null)
            return "no method " + name + " on " + target.name;
        var type = extension.GetParameters()[0].ParameterType;
        // A parameter that takes a GameObject gets the object itself; any other type gets the
        // object's component of that type.
        extension.Invoke(null, new[] { type.IsInstanceOfType(target) ? target : (object)target.GetComponent(type) });
        return string.Empty;
    }

    static object Convert(string argument, Type type)
    {
        if (type == typeof(PointerEventData))
            return new PointerEventData();
        // For a component parameter, the argument is an object path, and the value is that
        // object's component of the parameter's type.
        if (typeof(Component).IsAssignableFrom(type))
            return Find(argument).GetComponent(type);
        if (type == typeof(object[]))
            return new object[] { Find(argument).GetComponents<MonoBehaviour>().First(c => c.GetType().Assembly != typeof(GameObject).Assembly) };
        // With no argument, value types get their default (0, false, a zero vector) and reference
        // types get null.
        if (argument == null)
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            // The appended 0 lets two numbers fill a Vector3: "1.5,2" gives [1.5, 2, 0], so the
            // result is (1.5, 2, 0).
            var v = argument.Split(',').Select(f => float.Parse(f, System.Globalization.CultureInfo.InvariantCulture)).Concat(new[] { 0f }).ToArray();
            return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
        }
        // Numbers, bools and strings go through ChangeType; text that can't be read throws, and
        // Run reports it.
        return System.Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Begin drag, a vertical drag, the target's pointer enter, then end drag over the target.
    /// </summary>
    static string Drag(GameObject source, GameObject target)
    {
        // Input.mousePosition follows every move, so handlers that read the mouse instead of the
        // event see the same point.
        var data = new PointerEventData { position = ToScreen(source.transform.position) };
        Input.mousePosition = data.position;
        foreach (var handler in source.GetComponents<IBeginDragHandler>())
            handler.OnBeginDrag(data);
        // The drag takes two steps of 40 pixels up: a source at (640, 360) passes (640, 400) and
        // then (640, 440).
        for (int i = 0; i < 2; i++)
        {
            data.delta = new Vector2(0, 40);
            data.position += data.delta;
            Input.mousePosition = data.position;
            foreach (var handler in source.GetComponents<IDragHandler>())
                handler.OnDrag(data);
        }
        // pointerEnter is set before the target's enter handlers run, so they and the final OnDrag
        // and OnEndDrag all see the target.
        data.pointerEnter = target;
        foreach (var handler in target.GetComponents<IPointerEnterHandler>())
            handler.OnPointerEnter(data);
        // The last step covers the remaining distance in one delta, so OnEndDrag finds the pointer
        // on the target.
        data.delta = ToScreen(target.transform.position) - data.position;
        data.position += data.delta;
        Input.mousePosition = data.position;
        foreach (var handler in source.GetComponents<IDragHandler>())
            handler.OnDrag(data);
        foreach (var handler in source.GetComponents<IEndDragHandler>())
            handler.OnEndDrag(data);
        return string.Empty;
    }

    static Vector2 ToScreen(Vector3 world)
    {
        var camera = Camera.main;
        // Here 2 × orthographicSize world units span the screen's height. With size 5 on a
        // 1280×720 screen the scale is 72, so world (1, 0) under a camera at the origin lands on
        // (712, 360).
        float scale = Screen.height / (2 * camera.orthographicSize);
        return new Vector2((world.x - camera.transform.position.x) * scale + Screen.width / 2f,
            (world.y - camera.transform.position.y) * scale + Screen.height / 2f);
    }

    /// <summary>
    /// Whether the object is active, then the texts and pictures of its active parts.
    /// </summary>
    static string Show(GameObject target, string path)
    {
        var text = new StringBuilder(path + (target.activeInHierarchy ? " (active)" : target.activeSelf ? " (parent inactive)" : " (inactive)"));
        // An object that is off itself lists nothing. One hidden only by a parent still lists its
        // parts.
        if (!target.activeSelf)
            return text.ToString();
        foreach (var graphic in target.GetComponentsInChildren<Graphic>())
        {
            // A part counts only when it and every parent up to the target are on, so texts inside
            // a hidden child panel are left out.
            if (!graphic.gameObject.activeSelf || !IsShown(graphic.transform, target.transform))
                continue;
            // Images without a sprite and other kinds of graphic add no line.
            var value = graphic is Text label ? "\"" + label.text + "\"" : graphic is Image image && image.sprite != null ? "[" + image.sprite.name + "]" : null;
            if (value != null)
                text.Append(Environment.NewLine + "  " + Relative(graphic.transform, target.transform) + ": " + value);
        }
        // The world-space pictures: the memory cards and the connect plates.
        foreach (var sprite in target.GetComponentsInChildren<SpriteRenderer>())
        {
            if (sprite.enabled && sprite.sprite != null && IsShown(sprite.transform, target.transform))
                text.Append(Environment.NewLine + "  " + Relative(sprite.transform, target.transform) + ": [" + sprite.sprite.name + "]");
        }
        return text.ToString();
    }

    static bool IsShown(Transform part, Transform root)
    {
        // This checks the part itself but not the root, whose state Show has already printed.
        for (; part != root; part = part.parent)
            if (!part.gameObject.activeSelf)
                return false;
        return true;
    }

    static string Relative(Transform part, Transform root)
    {
        // For example, "Slot0/Price" for a text two levels down.
        return part == root ? "." : part.parent == root ? part.name : Relative(part.parent, root) + "/" + part.name;
    }
}
