using MergeCitySupport;
using UnityEngine;

/// <summary>
/// Scene access to the game's assets and to which modules the player has unlocked.
/// </summary>
public class MyAssetStaticManager : MonoBehaviour
{
    public static MyAssetStaticManager Link;

    private const string ModuleOpenKey = "module_open_";

    private void Awake()
    {
        Link = this;
    }

    public SkillData GetSkill(SkillType type)
    {
        return ScriptableObjectDatabase.GetSkillByTypeS(type);
    }

    /// <summary>
    /// A module is unlocked once a PlayerPrefs flag "module_open_SpriteName_level" is saved as 1.
    /// </summary>
    public static bool CheckModuleActivation(ModulePrototype module)
    {
        return PlayerPrefs.GetInt(ModuleOpenKey + module.SpriteName + "_" + module.level, 0) == 1;
    }
}
