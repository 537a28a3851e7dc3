/*
 * Element assets hold per-element stat bonuses and an incoming-damage multiplier table. They are
 * looked up by ElementType through a static cache. The cache is built once, on the first
 * GetElement call, from every Element asset Unity reports as loaded. After that it is never
 * rebuilt, so assets loaded later are not seen. Opposite elements form fixed pairs: Air with Earth
 * and Fire with Water, while None maps to itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "NewElement", menuName = "Create Element", order = 3)]
public class Element : ScriptableObject 
{
    /// <summary>
    /// Maps each element type to one asset. It stays null until the first GetElement call fills it.
    /// </summary>
    private static Dictionary<ElementType, Element> _allElements;

    public ElementType EType;
    public float DamageBonus;
    public float AtkSpeedBonus;
    public float [] DamageK;
    public float RangeBonus;
    public float AOEBonus;
    public float CostBonus;
 
    
    public static Element GetElement(ElementType type)
    {
        // The cache is filled in enum order. For each type, only the first matching asset is kept,
        // and later duplicates are ignored. A type with no loaded asset gets no entry, so looking
        // it up later throws KeyNotFoundException.
        if (_allElements == null)
        {
            var elements = Resources.FindObjectsOfTypeAll<Element>();
            _allElements = new Dictionary<ElementType, Element>();
            foreach (var et in (ElementType[])Enum.GetValues(typeof(ElementType)))
            {
                foreach (var e in elements)
                {
                    if (e.EType == et)
                    {
                        _allElements.Add(et, e);
                        break;
                    }
                }
            }
        }
        return _allElements[type];
    }
	
	/// <summary>
	/// Scales damage by the row of DamageK at the attacker element's integer value. For example,
	/// damage 10 with DamageK[2] = 1.5 gives 15. DamageK must be longer than the largest enum value
	/// used.
	/// </summary>
	public float CalculateIncomingDamage(float damage, ElementType atkElement)
	{
		return damage * DamageK[(int)atkElement];
	}

    /// <summary>
    /// Unknown values fall through to None, the same as None itself.
    /// </summary>
    public static ElementType GetOppositeElement(ElementType et)
    {
        switch (et)
        {
            case ElementType.Air:
                return ElementType.Earth;
            case ElementType.Earth:
                return ElementType.Air;
            case ElementType.Fire:
                return ElementType.Water;
            case ElementType.Water:
                return ElementType.Fire;
            case ElementType.None:
                return ElementType.None;
            default:
                return ElementType.None;
        }
    }
}
