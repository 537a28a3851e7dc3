// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas by name. Kept, not drawn.
public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = string.Empty;
    public bool invert;
}
