/*
 * Abstract on-hit module type that adds no members to OnHitModule.
 */
using UnityEngine;

public abstract class KnockBackOnHit : OnHitModule
{
}
