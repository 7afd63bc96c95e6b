using UnityEngine;

/// <summary>
/// Panel derivative that holds visual effect settings.
/// </summary>
public class UIFxPanel : UIPanel
{
    // Shadow effect to apply.
    public enum Effect
    {
        None,
        Shadow,
    }

    public Effect effect = Effect.None;
    /// <summary>
    /// Shadow offset and color; defaults are one unit and black.
    /// </summary>
    public Vector2 effectDistance = Vector2.one;
    public Color effectColor = Color.black;
}
