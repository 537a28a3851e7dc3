using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tower in battle, set up from a Prototype at a level; its FSMAI (on the same GameObject)
/// chooses what it attacks.
/// </summary>
public class TowerBase : MonoBehaviour, ITarget
{
    public Prototype MyPrototype;
    public int Level;
    public TowerStats Stats;
    public List<ModuleAttacker> MyAttackers = new List<ModuleAttacker>();
    public FSMAI MyAI;
    public float BaseDamage;
    public int BaseLevelUpCost;
    public ElementType MyElement;
    /// <summary>
    /// Told of energy changes a module reports, as whole numbers.
    /// </summary>
    public Action<int> AddEnergy;

    public event Action<TowerBase, ITarget> OnAttackTower;
    public event Action<TowerBase> OnUpdateTower;
    public event Action<TowerBase> OnLevelUpEvent;

    private float energy;
    private float spendEnergy;

    // Towers are buffed but never damaged.
    public float HP { get { return 1f; } }
    public float MaxHP { get { return 1f; } }
    public float Armor { get; set; }
    public Vector3 GlobalPosition { get { return transform.position; } }

    /// <summary>
    /// What the tower has earned; whatever is added also goes into EnergyGenerator's pool.
    /// </summary>
    public float Energy
    {
        get { return energy; }
        set
        {
            EnergyGenerator.Link.Energy += value - energy;
            energy = value;
        }
    }

    /// <summary>
    /// The costs of every level the tower has been given.
    /// </summary>
    public float GetSpendEnergy { get { return spendEnergy; } }

    public void Init(Prototype prototype, int level)
    {
        MyPrototype = prototype;
        Level = level;
        MyAI = GetComponent<FSMAI>();
        MyAttackers.Add(new ModuleAttacker());
        ApplyLevel();
        Stats.BaseBonus?.Invoke(this);
    }

    public void LevelUp()
    {
        Level++;
        ApplyLevel();
        OnLevelUpEvent?.Invoke(this);
    }

    private void ApplyLevel()
    {
        Stats = MyPrototype.GetLevel(Level);
        MyAttackers[0].Damage = Stats.Damage;
        MyAttackers[0].AttackDelay = 1f / Stats.AtkSpeed;
        MyAttackers[0].MaxRange = Stats.Range;
        BaseDamage = Stats.Damage;
        BaseLevelUpCost = Stats.BaseCost;
        MyElement = Stats.MyElementType;
        spendEnergy += Stats.Cost;
    }

    public void Attack(UnitTarget target)
    {
        // The shot's damage is taken before OnAttackTower, whose handlers (Charge,
        // DamageFromEnergy) clear or pay for the bonus it carries.
        float damage = MyAttackers[0].Damage;
        if (UnityEngine.Random.value < Stats.CriticalChance)
        {
            damage *= Stats.CriticalMultiler;
        }
        OnAttackTower?.Invoke(this, target);
        // Buffs and on-hit effects before the damage, as ChainAttack hits: they see the HP left.
        Stats.OnHitBuff?.Invoke(this, target, 1f);
        Stats.OnHit?.Invoke(this, target, damage, 1f);
        target.TakeDamage(damage, DamageType.NORMAL, MyElement, this);
        if (Stats.AOE > 0)
        {
            foreach (Collider col in Physics.OverlapSphere(target.GlobalPosition, Stats.AOE, 512, QueryTriggerInteraction.Ignore))
            {
                UnitTarget other = col.GetComponent<UnitTarget>();
                if (other != null && other != target && other.HP > 0)
                {
                    other.TakeDamage(damage, DamageType.NORMAL, MyElement, this);
                }
            }
        }
        Stats.AddAttacks?.Invoke(this, target, damage, 0f, 1f);
    }

    void Update()
    {
        OnUpdateTower?.Invoke(this);
    }
}
