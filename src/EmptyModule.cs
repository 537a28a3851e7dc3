/*
 * Module asset that adds nothing to the fields ModulePrototype provides.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EmptyModule", menuName = "Mode/EmptyModule", order = 1)]
public class EmptyModule : ModulePrototype
{
	
}
