/*
 * Acts as a single audio toggle button. Awake shows the sprite from the music setting, which
 * defaults to on; EnableMusic sets both the music and sound prefs to the opposite of the current
 * music state, broadcasts "config_update" and updates the sprite.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [SerializeField]
    private UISprite mySprite;

    private bool soundOn;

    public void EnableMusic()
    {
        soundOn = PlayerPrefs.GetInt(AudioManager.MUSICPREFS_ENABLE, 1) == 1;
        PlayerPrefs.SetInt(AudioManager.MUSICPREFS_ENABLE, soundOn ? 0 : 1);
        // The sound pref is written from the music state, so the two become equal even if they
        // differed before.
        PlayerPrefs.SetInt(AudioManager.SOUNDPREFS_ENABLE, soundOn ? 0 : 1);

        Messenger.Broadcast("config_update", MessengerMode.DONT_REQUIRE_LISTENER);

        soundOn = !soundOn;
        mySprite.spriteName = soundOn ? "sound_on" : "sound_off";
    }

    private void Awake()
    {
        soundOn = PlayerPrefs.GetInt(AudioManager.MUSICPREFS_ENABLE, 1) == 1;
        mySprite.spriteName = soundOn ? "sound_on" : "sound_off";
    }

    public void Click()
    {
        EnableMusic();
    }
}
