// Stand-in for Unity Analytics' DataPrivacyButton (UnityEngine.Analytics): a button that opens the
// analytics data-privacy page in the browser (Application.OpenURL).
namespace UnityEngine.Analytics
{
    public class DataPrivacyButton : MonoBehaviour
    {
        public string dataPrivacyUrl = "https://data-privacy.example/analytics";

        public void OpenDataPrivacyUrl()
        {
            Application.OpenURL(dataPrivacyUrl);
        }
    }
}
