/*
 * Reads the saved mission count and last mission's gold from PlayerPrefs, through a static Link.
 */
using UnityEngine;

/// <summary>
/// The player's mission progress, read from the saved PlayerPrefs.
/// </summary>
public class MissionManager : MonoBehaviour
{
    public static MissionManager Link;

    private const string CountMissionCompliteKey = "count_mission_complite";
    private const string GoldOnLastMissionKey = "gold_on_last_mission_complite";

    private void Awake()
    {
        Link = this;
    }

    public int GetCountMissionComplite()
    {
        // Returns 0 when nothing has been saved yet.
        return PlayerPrefs.GetInt(CountMissionCompliteKey, 0);
    }

    public int GetGoldOnLastMissionComlite()
    {
        return PlayerPrefs.GetInt(GoldOnLastMissionKey, 0);
    }
}
