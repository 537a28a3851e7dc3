using MergeCitySupport;
using UnityEngine;

/// <summary>
/// Finds assets among the loaded ones; modules and skills are searched anew on every call.
/// </summary>
public static class ScriptableObjectDatabase
{
    /// <summary>
    /// The first loaded module with this sprite name and level, or null.
    /// </summary>
    public static ModulePrototype GetModuleS(string spriteName, int level)
    {
        foreach (ModulePrototype module in Resources.FindObjectsOfTypeAll<ModulePrototype>())
        {
            if (module.SpriteName == spriteName && module.level == level)
            {
                return module;
            }
        }
        return null;
    }

    public static Element GetElementS(ElementType type)
    {
        return Element.GetElement(type);
    }

    /// <summary>
    /// The first loaded skill asset of this type, or null.
    /// </summary>
    public static SkillData GetSkillByTypeS(SkillType type)
    {
        foreach (SkillData skill in Resources.FindObjectsOfTypeAll<SkillData>())
        {
            if (skill.type == type)
            {
                return skill;
            }
        }
        return null;
    }
}
