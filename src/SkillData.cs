using System.Collections.Generic;
using MergeCitySupport;
using UnityEngine;

/// <summary>
/// Designer asset for one skill: the mission that opens it and its values per level.
/// </summary>
[CreateAssetMenu(fileName = "NewSkill", menuName = "Create Skill", order = 5)]
public class SkillData : ScriptableObject
{
    public SkillType type;
    public int missionToOpen;
    public List<SkillDataItem> DataItems = new List<SkillDataItem>();
}
