/*
 * Base class for modules whose effect on tower stats is worked out from the whole set of installed
 * modules. SumEffects calls CalculateEffects once per distinct subclass and joins the results into
 * one multicast delegate, in module order.
 */
using System;
using System.Collections.Generic;

public abstract class StaticBonusModule : ModulePrototype
{
  /// <summary>
  /// Scratch state used by the subclasses' CalculateEffects and reset at the start of each call.
  /// </summary>
  protected bool skipedMyself;
  protected int levelsToLevelUp;
  protected ModulePrototype mode;

  internal abstract Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
  protected string levelUpDesc = string.Empty;
  protected string otherDesc = string.Empty;

  public static Action<TowerStats> SumEffects(ModulePrototype[] modules)
  {
    Action<TowerStats> effects = null;
    List<Type> CheckDoubled = new List<Type>();
    List<string> blank;
    List<MTrine<Type, Type, bool>> blank2;
    foreach (var modulePrototype in modules)
    {
      if (modulePrototype is StaticBonusModule)
      {
        // Each type is evaluated only once, because its CalculateEffects already folds in further
        // copies. The result is null when no static bonus module is present.
        if (CheckDoubled.Contains(modulePrototype.GetType())) { continue; }
        effects += (modulePrototype as StaticBonusModule).CalculateEffects(modules, out blank, out blank2);
        CheckDoubled.Add(modulePrototype.GetType());
      }
    }
    return effects;
  }

}
