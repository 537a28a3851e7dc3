using System;

/// <summary>
/// The unit's control as the level sees it: its target part and its death.
/// </summary>
public interface IBaseControl
{
    UnitTarget myTarget { get; }
    event Action<IBaseControl> DieStartEvent;
}
