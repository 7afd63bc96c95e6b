// Stand-in for NGUI: widgets, panels, bars and the UI root (state only, nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    [SerializeField] float mAspect = 1f;

    // Free: the aspect follows the size; BasedOnWidth/Height: the other side follows the aspect.
    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(2, value); if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.Max(2, Mathf.RoundToInt(mWidth / mAspect)); mAspect = mWidth / (float)mHeight; }
    }
    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(2, value); if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(2, Mathf.RoundToInt(mHeight * mAspect)); mAspect = mWidth / (float)mHeight; }
    }

    // Native size of the content; a plain widget has none.
    public virtual void MakePixelPerfect() { }

    protected void SetSize(int w, int h)
    {
        var k = keepAspectRatio; keepAspectRatio = AspectRatioSource.Free;
        width = w; height = h; keepAspectRatio = k;
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture != null) SetSize(mainTexture.width, mainTexture.height);
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont bitmapFont;
    public int fontSize = 16;
}

public class UIAtlas : MonoBehaviour { }
public class UIFont : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
    public int depth;
    public float alpha = 1f;
    public Vector4 baseClipRegion; // centre x, y and size z, w of the clip area
    public Vector4 finalClipRegion { get { return baseClipRegion; } }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

// The active drag-and-drop root: dragged items are shown under it.
public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;
    void OnEnable() { root = transform; }
    void OnDisable() { if (root == transform) root = null; }
}
