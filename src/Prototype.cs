/*
 * Builds the stats of a tower from a prototype. Prototype holds a basis, an element, upgrades and
 * up to five module slots. GetLevel turns these into a TowerStats for one level: it scales the
 * basis stats by the upgrades and the per-level multipliers, sums the modules unlocked at that
 * level into hit, kill and extra-attack actions, then applies costs and element bonuses last.
 * PrototypeData is the serializable copy exchanged through Prototype.Data, with each module stored
 * as text. AddAttacksModule.SumEffects merges extra-attack modules; ChainAttack is one of them and
 * makes hits jump to further targets with reduced damage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
[Serializable]
public class PrototypeData
{
    public Basis MyBasis;

    public Element MyElement;

    public string PrototypeId;

    /// <summary>
    /// Five slots, matching Prototype.MAX_MODES. Each entry is string.Empty for an empty slot, or a
    /// sprite name and a level joined by "_". The parameterless constructor leaves all five null,
    /// and Prototype.Data's setter calls Split on every entry, so they must be filled before that.
    /// </summary>
    public string[] MyModes = new string[5];

    public float StartDamage, StartRange, StartAtkSpeed, StartAoe;

    public List<Upgrade> MyUpgrades = new List<Upgrade>();

    public PrototypeData()
    {
    }

    public PrototypeData(string id, Basis b = null)
    {
        MyBasis = b;
        PrototypeId = id;
        // Empty strings mark every slot as empty, and Prototype.Data's setter turns them into null
        // module slots.
        for (int i = 0; i < 5; i++)
        {
            MyModes[i] = string.Empty;
        }
        // Starts with the database's ElementType.None entry, so GetBaseCost and ApplyElement have
        // an element to read bonuses from.
        MyElement = ScriptableObjectDatabase.GetElementS(ElementType.None);
    }
    
}
[Serializable]
public class Prototype : MonoBehaviour
{
    public Basis MyBasis;

    public Element MyElement;

    public string PrototypeId;

    /// <summary>
    /// Data's getter reads indices 0 to 4, so this array needs at least MAX_MODES entries; a null
    /// entry is an empty slot.
    /// </summary>
    public ModulePrototype[] MyModes;

    private const int MAX_MODES = 5;

    /// <summary>
    /// Every Data get returns this same instance and overwrites its fields, so a PrototypeData
    /// taken earlier from this Prototype changes on the next get.
    /// </summary>
    private PrototypeData data = new PrototypeData();

    /// <summary>
    /// ApplyUpgrades overwrites these from the basis, and GetLevel calls it first, so values set by
    /// hand or through Data's setter are replaced on the next GetLevel.
    /// </summary>
    public float StartDamage, StartRange, StartAtkSpeed, StartAoe;

    public List<Upgrade> MyUpgrades = new List<Upgrade>();

    public PrototypeData Data
    {
        get
        {
            data.MyBasis = MyBasis;
            // The list reference is shared, not copied, so adding upgrades to the returned data
            // also changes this prototype.
            data.MyUpgrades = MyUpgrades;
            data.MyElement = MyElement;
            data.PrototypeId = PrototypeId;
            // A fresh array is made on every get, so mode strings handed out earlier are not
            // overwritten.
            data.MyModes = new string[MAX_MODES];
            for (int i = 0; i < data.MyModes.Length; i++)
            {
                // A module with sprite name S at level 2 is written as "S_2".
                data.MyModes[i] = MyModes[i] == null ? string.Empty : MyModes[i].SpriteName + "_" + MyModes[i].level;
            }
            data.StartDamage = StartDamage;
            data.StartRange = StartRange;
            data.StartAtkSpeed = StartAtkSpeed;
            data.StartAoe = StartAoe;
            return data;
        }
        set
        {
            MyBasis = value.MyBasis;
            MyUpgrades = value.MyUpgrades;
            MyElement = value.MyElement;
            PrototypeId = value.PrototypeId;
            // Slots past value.MyModes.Length stay null. value.MyModes must have no more than
            // MAX_MODES entries, or the loop indexes past this array.
            MyModes = new ModulePrototype[MAX_MODES];
            for (int i = 0; i < value.MyModes.Length; i++)
            {
                // A non-empty entry needs a sprite name, then "_", then an integer level after it,
                // or parts[1] or Convert.ToInt32 throws; the split is done before the empty check
                // and gives an empty array for string.Empty.
                string[] parts = value.MyModes[i].Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                // Looks each module up in the database by name and level, reading back the format
                // the getter writes.
                MyModes[i] = value.MyModes[i] == string.Empty ? null : ScriptableObjectDatabase.GetModuleS(parts[0], Convert.ToInt32(parts[1]));
            }
            StartDamage = value.StartDamage;
            StartRange = value.StartRange;
            StartAtkSpeed = value.StartAtkSpeed;
            StartAoe = value.StartAoe;
        }
    }

    /// <summary>
    /// total damage/range/as of all sinergies and upgrades
    /// </summary>
    public void ApplyUpgrades()
    {
        // Each call starts again from the basis values, so repeated calls do not compound.
        StartDamage = MyBasis.BaseDamage;
        StartRange = MyBasis.BaseRange;
        StartAtkSpeed = MyBasis.BaseAttackSpeed;
        StartAoe = MyBasis.BaseAOE;
        // Bonuses multiply rather than add: base damage 10 with upgrades of 0.2 and 0.5 gives 10 ×
        // 1.2 × 1.5 = 18, not 17. Upgrades change damage, range and attack speed only; StartAoe
        // keeps the basis value.
        foreach (Upgrade t in MyUpgrades)
        {
            StartDamage *= 1f + t.DamageBonus;
            StartRange *= 1f + t.RangeBonus;
            StartAtkSpeed *= 1f + t.AtkSpeedBonus;
        }
    }

    /// <summary>
    /// все статы при определённом левел-апе
    /// </summary>
    public TowerStats GetLevel(int level)
    {
        ApplyUpgrades();
        TowerStats result = new TowerStats();
        result.Damage = StartDamage;
        result.Range = StartRange;
        result.AtkSpeed = StartAtkSpeed;
        result.AOE = StartAoe;
        // level indexes the basis per-level arrays directly, so it must be within their bounds.
        // AOE has no per-level multiplier.
        result.Damage *= MyBasis.BaseDmgInc[level];
        result.Range *= MyBasis.BaseRangeInc[level];
        result.AtkSpeed *= MyBasis.BaseASInc[level];
        List<ModulePrototype> modes = new List<ModulePrototype>();
        // One slot unlocks every two levels: level 5 gives i < 2, so slots 0 and 1, while level 1
        // unlocks none. Null slots are skipped, so modes can be shorter than the unlock count.
        for (int i = 0; i < level / 2 && i < MyModes.Length; i++)
        {
            if (MyModes[i] == null)
            {
                continue;
            }
            modes.Add(MyModes[i]);
        }
        // modes is passed by ref, so whatever LevelUp.LevelUpModules leaves in the list is what
        // every later step uses.
        LevelUp.LevelUpModules(ref modes);
        result.OnHit = OnHitModule.SumEffects(modes.ToArray());
        result.OnHitBuff = OnHitBuffModule.SumEffects(modes.ToArray());
        result.BaseBonus = BaseBonusModule.SumEffects(modes.ToArray());
        result.OnKill = OnKillModule.SumEffects(modes.ToArray());
        result.AOEOnKill = AOEOnKillModule.SumEffects(modes.ToArray());
        // Runs after the other sums because it receives their results, so the extra attacks it
        // builds can trigger the same hit, buff and kill effects.
        result.AddAttacks = AddAttacksModule.SumEffects(modes.ToArray(), result.OnHit, result.OnHitBuff, result.OnKill, result.AOEOnKill);
        // When the basis has no cost for this level, Cost and BaseCost keep their default of 0.
        if (MyBasis.BaseLevelUpCost.Length > level)
        {
            result.Cost = MyBasis.BaseLevelUpCost[level];
            result.BaseCost = MyBasis.BaseLevelUpCost[level];
        }
        ModulePrototype.ApplyDefaultBonus(modes.ToArray(), result);
        // Gets the full slot array and the level, not the unlocked list.
        ModulePrototype.ApplyCostChange(MyModes, level, result);
        // Null when no static-bonus module contributes, hence the check.
        Action< TowerStats> tempAction = StaticBonusModule.SumEffects(modes.ToArray());
        if (tempAction != null)
        {
            tempAction(result);
        }
        // Kept last, as ApplyElement's note requires, so element bonuses scale values already
        // changed by modules. If no module changes damage: damage 10, one 0.2 upgrade,
        // BaseDmgInc[level] 1.5 and an element DamageBonus of 0.1 give 10 × 1.2 × 1.5 × 1.1 =
        // 19.8.
        ApplyElement(result);
        result.modules = modes.ToArray();
        return result;
    }

    public int GetBaseCost()
    {
        // Level-0 cost with the element's cost bonus, truncated by the int cast: 99 with a 0.1
        // bonus is 108.9, returned as 108.
        return (int)(MyBasis.BaseLevelUpCost[0] * (1f + MyElement.CostBonus));
    }

    /// <summary>
    /// результат должны применяться после всех остальных модификаторов статов
    /// </summary>
    private void ApplyElement(TowerStats result)
    {
        // The int cast truncates toward zero. Cost was set from the basis in GetLevel and may have
        // been changed by modules before this.
        result.Cost = (int)(result.Cost * (1f + MyElement.CostBonus));
        result.Damage *= 1f + MyElement.DamageBonus;
        result.AtkSpeed *= 1f + MyElement.AtkSpeedBonus;
        result.Range *= 1f + MyElement.RangeBonus;
        result.AOE *= 1f + MyElement.AOEBonus;
        result.MyElementType = MyElement.EType;
    }
}
public class TowerStats
{
    /// <summary>
    /// До бонусов от базы
    /// </summary>
    public int Cost;
    /// <summary>
    /// Уже с бонусами
    /// </summary>
    public int BaseCost;
    public float Damage;
    public float Range;
    public float AtkSpeed;
    public float AOE;
    /// <summary>
    /// 0-1
    /// </summary>
    public float CriticalChance;
    /// <summary>
    /// 0 and more where 0 = no bonus damage, 2 = 100% bonus damage, 3 = 200% bonus damage
    /// </summary>
    public float CriticalMultiler;
    public ElementType MyElementType;
    public Action<TowerBase, ITarget, float, float> OnHit;
    public Action<TowerBase, ITarget, float> OnHitBuff;
    public Action<TowerBase> BaseBonus;
    public Action<TowerBase, ITarget, float> OnKill;
    public Action<TowerBase, ITarget, float, float> AOEOnKill;
    /// <summary>
    /// Called with tower, target, damage, delay and modifier, as in ChainAttack's returned action.
    /// It is null when no AddAttacksModule is among the unlocked modules.
    /// </summary>
    public Action<TowerBase, ITarget, float, float, float> AddAttacks;
    /// <summary>
    /// The unlocked modules after LevelUp.LevelUpModules, in slot order.
    /// </summary>
    public ModulePrototype[] modules;
}
public abstract class AddAttacksModule : ModulePrototype
{
    /// <summary>
    /// desc returns description text and modRelationships returns pairs of module types; SumEffects
    /// discards both.
    /// </summary>
    public abstract Action<TowerBase, ITarget, float, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, Action<TowerBase, ITarget, float, float> onHit, Action<TowerBase, ITarget, float> onHitBuff, Action<TowerBase, ITarget, float> onKill, Action<TowerBase, ITarget, float, float> aOEOnKill, out List<MTrine<Type, Type, bool>> modRelationships);
    internal static Action<TowerBase, ITarget, float, float, float> SumEffects(ModulePrototype[] modules, Action<TowerBase, ITarget, float, float> onHit, Action<TowerBase, ITarget, float> onHitBuff, Action<TowerBase, ITarget, float> onKill, Action<TowerBase, ITarget, float, float> aOEOnKill)
    {
        Action<TowerBase, ITarget, float, float, float> result = null;
        // Only the first module of each concrete type is asked for its effect. It receives the
        // whole array so it can count later copies of its own type itself, so two ChainAttack
        // slots give one chain, not two.
        List<Type> affectedMods = new List<Type>();
        foreach (ModulePrototype mod in modules)
        {
            if (mod is AddAttacksModule)
            {
                if (affectedMods.Contains(mod.GetType()))
                {
                    continue;
                }
                List<string> desc;
                List<MTrine<Type, Type, bool>> modRelationships;
                // Delegates combine with +=, so every distinct extra-attack type fires on each
                // call; result stays null when there is none.
                result += (mod as AddAttacksModule).CalculateEffects(modules, out desc, onHit, onHitBuff, onKill, aOEOnKill, out modRelationships);
                affectedMods.Add(mod.GetType());
            }
        }
        return result;
    }
}
[CreateAssetMenu(fileName = "ChainAttack_1", menuName = "Mode/AddAttacks/ChainAttack", order = 1)]
public class ChainAttack : AddAttacksModule
{
    [Tooltip("Количество целей")]
    public int TargetsCount;
    [Tooltip("Сколько урона остаёться после каждого прыжка")]
    public float DamagePassed;
    [Tooltip("максимальное расстояние прыжка")]
    public float DistanceMax;
    [Tooltip("Бонус к максимальному расстоянию прыжка от RangeUp")]
    public float[] RangeUpBonus;
    [Tooltip("Бонус к максимальному расстоянию прыжка от AOEUp")]
    public float[] AoeUpBonus;
    /// <summary>
    /// These multiply the chain's modifier before it is passed to the matching hit, buff, kill and
    /// AOE-kill actions on each jumped target.
    /// </summary>
    public float OnHitModifier;
    public float OnHitBuffModifier;
    public float OnKillModifier;
    public float AoeOnKillModifier;

    /// <summary>
    /// Working state for one CalculateEffects run. All of it is reset at the start of each run, so
    /// the same asset can be evaluated again.
    /// </summary>
    bool skipedMyself;

    string targetsCountDesc = "";
    StringBuilder damagePassedDesc = new StringBuilder();
    StringBuilder distanceMaxDesc = new StringBuilder();
    int levelsToLevelUp;
    string levelUpDesc = "";
    string otherDesc = "";
    float actualDamagePassed;
    float actualDistanceMax;

    ModulePrototype mode;
    public override Action<TowerBase, ITarget, float, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, Action<TowerBase, ITarget, float, float> onHit, Action<TowerBase, ITarget, float> onHitBuff, Action<TowerBase, ITarget, float> onKill, Action<TowerBase, ITarget, float, float> aOEOnKill, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        skipedMyself = false;
        desc = new List<string>();
        desc.Add("ChainAttack\n");
        desc[0] += GetBasicStatsString(modules);
        targetsCountDesc = "TargetsCount:"+TargetsCount;
        damagePassedDesc = new StringBuilder("DamagePassed:" + DamagePassed);
        distanceMaxDesc = new StringBuilder("DistanceMax:" + DistanceMax);
        levelUpDesc = "";
        levelsToLevelUp = 0;
        otherDesc = "";
        actualDamagePassed = DamagePassed;
        actualDistanceMax = DistanceMax;
        mode = null;
        // The first module of this type counts as this one and is skipped. Every other module,
        // including further ChainAttacks, is checked for what it adds.
        for (int i = 0; i < modules.Length; i++)
        {
            if (!skipedMyself && modules[i].GetType() == GetType())
            {
                skipedMyself = true;
                continue;
            }
            mode = modules[i];
            // A Mirror that returns an index other than -1 stands in for the module at that index,
            // so a mirrored RangeUp counts as a RangeUp. Descriptions still name the Mirror's own
            // type.
            if (modules[i] is Mirror)
            {
                int mirrorModVal = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (mirrorModVal != -1)
                {
                    mode = modules[mirrorModVal];
                }
            }
            if (mode is ChainAttack)
            {
                // Stacks like independent chances: the new share is 1 − (1 − a)(1 −
                // d·SelfStackPercent), and t is the increase. With a = 0.5, d = 0.5 and
                // SelfStackPercent 0.5, this gives 1 − 0.5 × 0.75 = 0.625, so t = 0.125.
                float t = 1 - ((1 - actualDamagePassed) * (1 - (mode as ChainAttack).DamagePassed * SelfStackPercent)) - actualDamagePassed;
                damagePassedDesc.Append(":" + t + "|" + modules[i].GetType());
                actualDamagePassed += t;
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(ChainAttack), false));
            }
            if (mode is RangeUp)
            {
                // Bonus arrays are indexed by level − 1, so a level-1 RangeUp reads element 0 and
                // each array needs one entry per level.
                distanceMaxDesc.Append(":" + RangeUpBonus[mode.level - 1] + "|" + modules[i].GetType());
                actualDistanceMax += RangeUpBonus[mode.level - 1];
            }
            if (mode is AOEUp)
            {
                distanceMaxDesc.Append(":" + AoeUpBonus[mode.level - 1] + "|" + modules[i].GetType());
                actualDistanceMax += AoeUpBonus[mode.level - 1];
            }
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }
        // The count suffix is added only above one, e.g. ":x3".
        if (levelsToLevelUp > 1)
        {
            levelUpDesc = levelUpDesc + ":x" + levelsToLevelUp;
        }
        desc[0] += targetsCountDesc + "\n"
            + damagePassedDesc + "\n"
            + distanceMaxDesc + "\n"
            + levelUpDesc + "\n"
            + otherDesc + "\n"
            + GetCostString(modules);
        // Copied, so a later CalculateEffects on this same asset leaves closures returned earlier
        // as they were.
        float damagePassed = actualDamagePassed, distanceMax = actualDistanceMax;
        // The returned action reads TargetsCount from the asset each time it runs, while the
        // damage share and jump distance are the values computed here.
        return (TowerBase tB, ITarget target, float damage, float delay, float modifier)
            =>
            {
                DoChainAttack(tB, target, damage, delay, modifier, onHit, onHitBuff, onKill, aOEOnKill, damagePassed, distanceMax, TargetsCount);
            };
    }

    void DoChainAttack(TowerBase tB, ITarget target, float damage, float delay, float modifier, Action<TowerBase, ITarget, float, float> onHit, Action<TowerBase, ITarget, float> onHitBuff, Action<TowerBase, ITarget, float> onKill, Action<TowerBase, ITarget, float, float> aOEOnKill, float damageDecrease, float actualDistMax, int count, List<ITarget> affectedTargets = null)
    {
        // count is the number of jumps left. With TargetsCount 3, the chain hits up to three
        // targets beyond the first (count 3, 2, 1) and stops at 0.
        if (count == 0)
        {
            return;
        }
        if (affectedTargets == null)
        {
            affectedTargets = new List<ITarget>();
        }
        // One list is passed through every jump, starting with the first target, so no target is
        // hit twice in one chain.
        affectedTargets.Add(target);
        Collider[] tempColliders = Physics.OverlapSphere(target.GlobalPosition, actualDistMax, 512, QueryTriggerInteraction.Ignore);
        float bestDistance = float.MaxValue;
        ITarget BestTarget = null;
        foreach (var col in tempColliders)
        {
            var t = col.GetComponent<ITarget>();
            if (t != null && t.HP > 0 && !affectedTargets.Contains(t))
            {
                // Prefers the target nearest half the jump distance, not the closest. With
                // actualDistMax 6, targets 2 and 5 away score 1 and 2, so the one at 2 wins.
                float tDistance = Mathf.Abs(Vector3.Distance(target.GlobalPosition, t.GlobalPosition) - actualDistMax / 2);
                if (bestDistance > tDistance)
                {
                    bestDistance = tDistance;
                    BestTarget = t;
                }
            }
        }
        if (BestTarget != null)
        {
            // Damage and modifier shrink on every jump: 100 damage with a 0.625 share becomes
            // 62.5, then about 39.1.
            damage = damage * damageDecrease;
            modifier = modifier * damageDecrease;
            // Passed to DrawAdditionalAttack instead of run here, so the hit and the next jump
            // happen whenever that call invokes it.
            Action OnHit = delegate
            {
                // The target may have died before this runs; the chain then stops.
                if (BestTarget.HP <= 0)
                {
                    return;
                }
                if (onHitBuff != null)
                {
                    onHitBuff(tB, BestTarget, modifier * OnHitBuffModifier);
                }
                if (onHit != null)
                {
                    onHit(tB, BestTarget, damage, modifier * OnHitModifier);
                }
                (BestTarget as UnitTarget).TakeDamage(damage, DamageType.NORMAL, tB.MyElement,null);
                if (BestTarget.HP <= 0)
                {
                    if (onKill != null)
                    {
                        onKill(tB, BestTarget, modifier * OnKillModifier);
                    }
                    if (aOEOnKill != null)
                    {
                        aOEOnKill(tB, BestTarget, 1, modifier * AoeOnKillModifier);
                    }
                }
                // --count lowers the captured parameter before it is passed on.
                DoChainAttack(tB, BestTarget, damage, delay, modifier, onHit,onHitBuff,onKill,aOEOnKill, damageDecrease, actualDistMax, --count, affectedTargets);
            };
            EffectsVisualManager.Link.DrawAdditionalAttack(tB.MyElement, tB.MyPrototype.MyBasis, OnHit, target, 0, BestTarget);
        }
    }
}

public abstract class SplitShot : AddAttacksModule
{
}
