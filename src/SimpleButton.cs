using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button whose click runs every callback in onClick.
/// </summary>
public class SimpleButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}
