// Stand-in for NGUI: BetterList, NGUITools and the tweens.
using System;
using UnityEngine;

// A growable list whose indexer reads and writes elements in place (structs are copied out and back).
public class BetterList<T>
{
    T[] mBuf = new T[8];
    public int size;

    public T this[int i] { get { return mBuf[i]; } set { mBuf[i] = value; } }

    public void Add(T item)
    {
        if (size == mBuf.Length) Array.Resize(ref mBuf, size * 2);
        mBuf[size++] = item;
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) return;
        Array.Copy(mBuf, index + 1, mBuf, index, size - index - 1);
        mBuf[--size] = default(T);
    }

    public void Clear() { size = 0; }

    public T[] ToArray()
    {
        var a = new T[size];
        Array.Copy(mBuf, a, size);
        return a;
    }
}

public static class NGUITools
{
    // Instantiates the prefab under the parent with a reset local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            var t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A new child object holding a fresh widget of type T.
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        var child = new GameObject(typeof(T).Name);
        child.transform.SetParent(go.transform, false);
        child.layer = go.layer;
        return child.AddComponent<T>();
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

// Moves a factor between 0 and 1 over `duration` seconds and applies it; disables itself at the end (Once).
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, PingPong }
    public Style style = Style.Once;
    public float duration = 1f;
    float mFactor;
    int mDir = 1;

    void Update()
    {
        mFactor += mDir * Time.deltaTime / Mathf.Max(duration, 0.0001f);
        if (mFactor >= 1f || mFactor <= 0f)
        {
            if (style == Style.PingPong) { mFactor = Mathf.Clamp01(mFactor); mDir = -mDir; }
            else { mFactor = Mathf.Clamp01(mFactor); enabled = false; }
        }
        Apply(mFactor);
    }

    // Plays toward the other end.
    public void Toggle()
    {
        mDir = mFactor >= 1f || (mDir > 0 && mFactor > 0f) ? -1 : 1;
        enabled = true;
    }

    protected abstract void Apply(float f);
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void Apply(float f)
    {
        var w = GetComponent<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, f);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}
