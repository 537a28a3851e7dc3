/*
 * Editable asset holding one mission's settings: level identity, reward amounts, starting energy,
 * soul count and scaling factors, with separate values for the challenge variant.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Mission_", menuName = "Create Mission", order = 4)]
public class Mission : ScriptableObject {

	public bool HaveChalange;
	public string LevelName = string.Empty;
	public int Level = 1;
	public int Gold = 100;
	public int CrystalPerStar = 10;
	public int StartEnergy = 90;

	public int CountSoul = 10;
	public float DifficultyFactor = 2f;
	public float GoldFactor = 2f;

	public int StartEnergyChallenge = 100;
	public int CountSoulChallenge = 10;
}
