// Stand-in for NGUI: UICamera's event state and touch simulation, buttons, UIEventListener, EventDelegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

// NGUI's event system. Nothing computes layout: the host names the object under the finger
// through the Simulate* calls, and events go out as messages to that object's components.
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos, delta;
        public GameObject pressed, dragged;
        public bool dragStarted;
    }

    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -100;
    public static GameObject hoveredObject;
    static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
    static List<int> held = new List<int>();   // the ids of the touches held, in press order

    void Awake()
    {
        currentTouch = null; currentTouchID = -100; hoveredObject = null; mTouches.Clear(); held.Clear();
    }

    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch t;
        if (!mTouches.TryGetValue(id, out t)) mTouches[id] = t = new MouseOrTouch();
        return t;
    }

    // Sends the message to the components of an active object (private methods too); obj is the argument, if any.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj);
    }

    // An object can be touched while it is active and its collider, if any, is enabled.
    static bool Hittable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        var col = go.GetComponent<Collider>();
        return col == null || col.enabled;
    }

    // A new touch takes the lowest id that no held touch has.
    static int FreeId() { int id = 0; while (held.Contains(id)) id++; return id; }

    // The touch whose events go out next; a held touch stays current between its events.
    static MouseOrTouch Use(int id) { currentTouchID = id; return currentTouch = GetTouch(id); }

    // The touch a drag or release names: its id, or for -1 the first held (0 when none is).
    static int Named(int touch) { return touch >= 0 ? touch : held.Count > 0 ? held[0] : 0; }

    static MouseOrTouch Begin(GameObject go, Vector2 pos)
    {
        if (!Hittable(go)) { Debug.Log("UICamera: " + (go == null ? "nothing" : go.name) + " cannot be touched"); go = null; }
        var t = Use(FreeId());
        t.delta = Vector2.zero; t.pos = pos; t.pressed = go; t.dragged = null; t.dragStarted = false;
        hoveredObject = go;
        Notify(go, "OnPress", true);
        return t;
    }

    static void End()
    {
        var t = currentTouch;
        if (t == null) return;
        Notify(t.pressed, "OnPress", false);
        if (t.dragStarted)
        {
            if (hoveredObject != t.dragged) Notify(hoveredObject, "OnDrop", t.dragged);
            Notify(t.dragged, "OnDragEnd", null);
        }
        else if (t.pressed != null && t.pressed == hoveredObject) Notify(t.pressed, "OnClick", null);
        t.pressed = t.dragged = null; t.dragStarted = false;
        held.Remove(currentTouchID);
        hoveredObject = null;
        if (held.Count > 0) Use(held[0]); else { currentTouch = null; currentTouchID = -100; }
    }

    // Press, release and click on go, all within one frame, by a touch of its own.
    public static void SimulateTap(GameObject go)
    {
        Begin(go, GetTouch(FreeId()).pos);
        End();
    }

    // A finger goes down on go at a screen point; a finger already held stays down.
    public static void SimulatePress(GameObject go, Vector2 screenPos)
    {
        Begin(go, screenPos);
        held.Add(currentTouchID);
        EngineHost.SetTouch(true, screenPos);
    }

    // A held finger moves (touch: its id, -1 the first held); the object under it stays the one named at the press.
    public static void SimulateDrag(Vector2 screenPos, int touch = -1)
    {
        touch = Named(touch);
        EngineHost.SetTouch(true, screenPos);
        if (!held.Contains(touch)) return;
        var t = Use(touch);
        t.delta = screenPos - t.pos; t.pos = screenPos;
        if (!t.dragStarted && t.pressed != null)
        {
            t.dragStarted = true;
            t.dragged = t.pressed;
            Notify(t.dragged, "OnDragStart", null);
        }
        Notify(t.dragged ?? t.pressed, "OnDrag", t.delta);
    }

    // A held finger lifts (touch: its id, -1 the first held): OnPress(false), then OnDrop/OnDragEnd after a drag or
    // OnClick otherwise.
    public static void SimulateRelease(int touch = -1)
    {
        touch = Named(touch);
        Vector2 pos = GetTouch(touch).pos;
        if (held.Contains(touch)) { Use(touch); End(); }
        EngineHost.SetTouch(held.Count > 0, pos);
    }
}

// A call of a named method (private too, no arguments) on a target script; prefabs bind "Type.method".
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        MethodInfo m = null;
        for (var type = target.GetType(); m == null && type != null; type = type.BaseType)
            m = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        if (m == null) throw new MissingMethodException(target.GetType().Name, methodName);
        try { m.Invoke(target, null); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray()) if (d != null) d.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Enabled means the script is enabled and its collider, if any, takes touches.
    public bool isEnabled { get { return IsOn(this); } set { SetOn(this, value); } }

    void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }

    internal static bool IsOn(Behaviour b)
    {
        var col = b.GetComponent<Collider>();
        return b.enabled && (col == null || col.enabled);
    }

    internal static void SetOn(Behaviour b, bool on)
    {
        var col = b.GetComponent<Collider>();
        if (col != null) col.enabled = on; else b.enabled = on;
    }
}

// The older sprite-swapping button; only its enabled state and disabled sprite name are used.
public class UIImageButton : MonoBehaviour
{
    public string disabledSprite;
    public bool isEnabled { get { return UIButton.IsOn(this); } set { UIButton.SetOn(this, value); } }
}

// Forwards clicks on its own object to a delegate.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }

    void OnClick() { if (onClick != null) onClick(gameObject); }
}
