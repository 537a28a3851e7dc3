// Stand-in for NGUI's UILabel: a text widget. The text and its effect settings are kept, not drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline,
    }

    public string text = string.Empty;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
}
