using UnityEngine;

/// <summary>
/// Owns the PlayerPrefs keys of the music and sound switches (1 on, 0 off).
/// </summary>
public class AudioManager : MonoBehaviour
{
    public const string MUSICPREFS_ENABLE = "music_enable";
    public const string SOUNDPREFS_ENABLE = "sound_enable";
}
