// Stand-in for NGUI's UIAtlas: the sprite sheet a UISprite draws from. Nothing reads into it here.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
