using System;
using UnityEngine;

/// <summary>
/// One entry of the encyclopedia list; a click hands its key to the panel.
/// </summary>
public class EncyclopediaListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private GameObject newMark;

    [SerializeField]
    private GameObject selection;

    public string key;

    private Action<string> click;

    public void Init(string title, string key, Action<string> click, bool isNew)
    {
        titleLabel.text = title;
        this.key = key;
        this.click = click;
        newMark.SetActive(isNew);
        selection.SetActive(false);
    }

    /// <summary>
    /// The panel selects an entry when it is read, so a selected entry is no longer new.
    /// </summary>
    public void Select(bool select)
    {
        selection.SetActive(select);
        if (select)
        {
            newMark.SetActive(false);
        }
    }

    private void OnClick()
    {
        click(key);
    }
}
