/*
 * A Unity asset that stores one level difficulty data record.
 */
using UnityEngine;

public class AppriserLevelData : ScriptableObject
{
	public WaveDiffcultyAppriser.LevelDiffcultyData data;
}
