/*
 * One tile in a module shop grid. Init sizes the border and shows the module's sprite, or a lock
 * sprite if the module is not activated. Select swaps the border frame. OnClick plays a sound and
 * passes the prototype to ModuleClick, or plays a different sound when there is no callback or
 * prototype.
 */
using System;
using UnityEngine;

public class ShopModuleItem : MonoBehaviour
{
    [SerializeField]
    private UISprite mainSprite;

    [SerializeField]
    private UISprite borderSprite;

    public Action<ModulePrototype> ModuleClick;
    public ModulePrototype modulePrototype;

    public void Init(ModulePrototype modulePrototype, float width, float height)
    {
        borderSprite.width = (int)width;
        borderSprite.height = (int)height;
        // The prototype is stored even when locked, so clicks on a locked tile still reach
        // ModuleClick.
        this.modulePrototype = modulePrototype;

        if (MyAssetStaticManager.CheckModuleActivation(modulePrototype))
        {
            mainSprite.spriteName = modulePrototype.SpriteName;
        }
        else
        {
            mainSprite.spriteName = "lock_module";
        }
    }

    public void Select(bool select)
    {
        borderSprite.spriteName = select ? "stw_active_mod_frame" : "stw_empty_mod_frame";
    }

    private void OnClick()
    {
        if (ModuleClick != null && modulePrototype != null)
        {
            Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
            ModuleClick(modulePrototype);
        }
        else
        {
            Messenger<string, float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

}
