using System;
using UnityEngine;

/// <summary>
/// One encyclopedia entry: list order, the completed mission count that unlocks it, its
/// localization keys and its picture (an atlas sprite or a texture).
/// </summary>
[Serializable]
public class encyclopediaData
{
    public int position;
    public int level;
    public string encyclopediaKey;
    public string encyclopediaMessage;
    public Texture encyclopediaTexture;
    public UIAtlas atlas;
    public string sprite_name;
    public Vector3 scale = Vector3.one;
    public Vector3 vector3;
}
