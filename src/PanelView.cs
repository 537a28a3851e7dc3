using UnityEngine;

/// <summary>
/// A menu panel that can be shown and hidden.
/// </summary>
public abstract class PanelView : MonoBehaviour
{
    public abstract void Show();

    public abstract void Hide();
}
