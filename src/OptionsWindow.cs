/*
 * Sets the game's localization language and keeps it in PlayerPrefs under "current_language", and
 * shows or hides the options panel. On Awake the panel is hidden, and if no language was saved,
 * one is chosen from the device's system language. UI buttons pass their GameObject, and its name
 * goes through the same switch that maps to a language code. The class also opens privacy pages
 * when asked.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Object = UnityEngine.Object;

public class OptionsWindow : MonoBehaviour
{
    [SerializeField] private DataPrivacyButton button;

    /// <summary>
    /// Hide runs first, so the window starts inactive whatever state the scene saved. When a
    /// language is already saved, detection is skipped and the saved language is not reapplied
    /// here.
    /// </summary>
    private void Awake() {
        Hide();

        string lang = PlayerPrefs.GetString("current_language", String.Empty);

        if (lang == String.Empty) {
            SystemLanguage systemLang = Application.systemLanguage;

            // For example, a German or Dutch system maps to "de", and any language not listed,
            // such as French, falls back to "en".
            switch (systemLang) {
                case SystemLanguage.Russian:
                    SelectLanguagePrivate("ru");
                    break;
                case SystemLanguage.Spanish:
                    SelectLanguagePrivate("es");
                    break;
                case SystemLanguage.Dutch:
                case SystemLanguage.German:
                    SelectLanguagePrivate("de");
                    break;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    SelectLanguagePrivate("zh");
                    break;
                default:
                    SelectLanguagePrivate("en");
                    break;
            }
        }
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes the button's GameObject, and its name, such as "GermanButton", is the key the switch
    /// matches. An argument that is not a GameObject makes the cast null, and reading its name then
    /// throws.
    /// </summary>
    public void SelectLanguagePublic(Object go) {
        SelectLanguagePrivate((go as GameObject).name);
    }

    /// <summary>
    /// Accepts either a language code or a button name, and both set the same code in
    /// LocalizationManager and save it. Text that matches no case changes nothing.
    /// </summary>
    private void SelectLanguagePrivate(string text) {
        switch (text) {
            case "en":
            case "EnglishButton":
                LocalizationManager.CurrentLanguageCode = "en";
                PlayerPrefs.SetString("current_language", "en");
                break;
            case "ru":
            case "RussinButton":
                LocalizationManager.CurrentLanguageCode = "ru";
                PlayerPrefs.SetString("current_language", "ru");
                break;
            case "es":
            case "SpanishButton":
                LocalizationManager.CurrentLanguageCode = "es";
                PlayerPrefs.SetString("current_language", "es");
                break;
            case "de":
            case "GermanButton":
                LocalizationManager.CurrentLanguageCode = "de";
                PlayerPrefs.SetString("current_language", "de");
                break;
            case "zh":
            case "ChainiseButton":
                LocalizationManager.CurrentLanguageCode = "zh";
                PlayerPrefs.SetString("current_language", "zh");
                break;
            case "ko":
            case "KoreanButton":
                LocalizationManager.CurrentLanguageCode = "ko";
                PlayerPrefs.SetString("current_language", "ko");
                break;
        }
    }

    public void PolicyClick() {
        Application.OpenURL("https://privacy-policy.example/sci-fi-tower-defense");
    }

    /// <summary>
    /// Does nothing when no DataPrivacyButton is assigned in the inspector.
    /// </summary>
    public void UnityButtonClick() {
        if (button != null) {
            button.OpenDataPrivacyUrl();
        }
    }

    private static Dictionary<string, int> abr;
}
