/*
 * Kinds of skill a SkillData asset is for, as ScriptableObjectDatabase.GetSkillByTypeS matches
 * them.
 */
namespace MergeCitySupport
{
    public enum SkillType
    {
        DubleDame,
        Energy,
        Stun
    }
}
