using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One prototype slot of the prototype panel: the basis name and a sprite per module slot.
/// </summary>
public class PrototypeItemView : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private List<UISprite> moduleSprites = new List<UISprite>();

    private const string emptySlotSprite = "stw_empty_mod_frame";

    /// <summary>
    /// Modules are saved as "SpriteName_level"; an empty entry shows the empty frame.
    /// </summary>
    public void Init(PrototypeScene scene, int index, PrototypeData data)
    {
        nameLabel.text = data.MyBasis.Name;
        for (int i = 0; i < moduleSprites.Count; i++)
        {
            moduleSprites[i].spriteName = data.MyModes[i] == string.Empty ? emptySlotSprite : data.MyModes[i].Split('_')[0];
        }
    }
}
