using UnityEngine;

/// <summary>
/// Grants the reward for downloading the promoted game by handing it on to the resource owners.
/// </summary>
public class DownLoadModuleTd2 : MonoBehaviour
{
    public void TakeReward(int gold, int crystals)
    {
        Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", gold, ResourceOrigin.Advertised, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<int, ResourceOrigin>.Broadcast("add_crystal_event", crystals, ResourceOrigin.Advertised, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
