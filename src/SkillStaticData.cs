/*
 * Keeps skill progress in PlayerPrefs and reads per-level skill values. The active skill is stored
 * under "activ_skill", and each level under "Level_const_" plus the enum name. Duration, Factor
 * and GetCost index DataItems by the saved level, clamped to the last item, and the Next variants
 * use level + 1. The Duration pair reads skills from ScriptableObjectDatabase, the rest from
 * MyAssetStaticManager.Link.
 */
using I2.Loc;
using MergeCitySupport;
using UnityEngine;

public static class SkillStaticData
{
    public static string ActivSkill = "activ_skill";

    private static string Duration_const = "Duration_const_";
    private static string Level_const = "Level_const_";

    private static float minDuration = 7f;
    /// <summary>
    /// NextFactor returns this when no asset manager exists.
    /// </summary>
    private static float minFactor = 1f;

    public static SkillType GetActivSkill()
    {
        // With nothing saved, this returns the SkillType whose value is 0.
        return (SkillType)PlayerPrefs.GetInt(ActivSkill, 0);
    }

    public static void SetActivSkill(SkillType type)
    {
        PlayerPrefs.SetInt(ActivSkill, (int)type);
        PlayerPrefs.Save();
    }

    public static bool IsBlock(SkillType type)
    {
        var level = MissionManager.Link.GetCountMissionComplite();
        // A skill stays blocked while its missionToOpen is greater than the completed count. For
        // example, missionToOpen 5 with 5 missions done is open.
        return MyAssetStaticManager.Link.GetSkill(type).missionToOpen > level;
    }

    public static void LevelUp(SkillType type)
    {
        // No upper limit is stored; the getters clamp levels past the data to the last item.
        PlayerPrefs.SetInt(Level_const + type.ToString(), SkillStaticData.GetLevel(type) + 1);
        PlayerPrefs.Save();
    }

    public static string GetSpriteName(SkillType type)
    {
        // Every case, including default, returns an empty string.
        switch (type)
        {
            case SkillType.DubleDame:
                return string.Empty;
            case SkillType.Energy:
                return string.Empty;
            case SkillType.Stun:
                return string.Empty;
            default:
                return string.Empty;
        }
    }

    public static int GetLevel(SkillType type)
    {
        return PlayerPrefs.GetInt(Level_const + type.ToString(), 0);
    }

    public static float Duration(SkillType type)
    {
        var level = GetLevel(type);
        var skill = ScriptableObjectDatabase.GetSkillByTypeS(type);

        if (skill.DataItems.Count == 0)
        {
            return 0;
        }

        // Level 0 uses the first item. With 3 items, level 1 gives item 1, and level 5 is clamped
        // to item 2.
        return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Duration : skill.DataItems[level].Duration;
    }

    public static float NextDuration(SkillType type)
    {
        var level = GetLevel(type)+1;
        var skill = ScriptableObjectDatabase.GetSkillByTypeS(type);

        if (skill.DataItems.Count == 0)
        {
            return 0;
        }

        // At or past the last level, this equals Duration. For example, level 2 with 3 items gives
        // 3, which is clamped to item 2.
        return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Duration : skill.DataItems[level].Duration;
    }

    public static float Factor(SkillType type)
    {
        var level = GetLevel(type);
        var skill = ScriptableObjectDatabase.GetSkillByTypeS(type);

        if (skill.DataItems.Count == 0)
        {
            return 0;
        }

        return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Factor : skill.DataItems[level].Factor;
    }

    public static int GetCost(SkillType type)
    {
        var level = GetLevel(type);

        // When the manager is missing, this returns 0 before any data is read.
        if (!MyAssetStaticManager.Link)
        {
            return 0;
        }

        var skill = MyAssetStaticManager.Link.GetSkill(type);

        if (skill.DataItems.Count == 0)
        {
            return 0;
        }

        return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Cost : skill.DataItems[level].Cost;
    }

    public static float NextFactor(SkillType type)
    {
        var level = GetLevel(type) + 1;

        if (!MyAssetStaticManager.Link)
        {
            // Two different fallbacks apply: minFactor (1) without a manager, and 0 when the skill
            // has no data items.
            return minFactor;
        }

        var skill = MyAssetStaticManager.Link.GetSkill(type);

        if (skill.DataItems.Count == 0)
        {
            return 0;
        }

        return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Factor : skill.DataItems[level].Factor;
    }
}
