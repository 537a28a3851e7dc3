/*
 * Shows a panel of prototype slots. Each slot is initialized from the prototype data entry with
 * the same index when the panel is shown. A single slot is refreshed whenever a
 * "save_prototype_event" broadcast carries its index. The close button asks the panel switcher for
 * the mission panel.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
public class PrototypeScene : PanelView
{
    [SerializeField] private UILabel title1;
    [SerializeField] private UILabel title2;

    /// <summary>
    /// Slot i is filled from DataHolder.Link.prototypes[i], so that data list needs at least as
    /// many entries as this list has slots.
    /// </summary>
    [SerializeField] private List<PrototypeItemView> prototyps = new List<PrototypeItemView>();

    #region Button Event

    public void CloseButtonClick()
    {
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.MISSION, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    #endregion

    #region Unity Funtion

    private void Awake()
    {
        // The listener is added in Awake and removed in OnDestroy, so it keeps working while the
        // panel is hidden.
        Messenger<int>.AddListener("save_prototype_event", UpdatePrototypeEvent);
        Hide();
    }

    private void OnDestroy()
    {
        Messenger<int>.RemoveListener("save_prototype_event", UpdatePrototypeEvent);
    }

    #endregion

    private void UpdatePrototypeEvent(int index)
    {
        prototyps[index].Init(this, index, DataHolder.Link.prototypes[index]);
    }

    #region Public Function

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);

        title1.text = ScriptLocalization.Get("basis/prototype_panal_title_1");
        title2.text = ScriptLocalization.Get("basis/prototype_panal_title_2");

        for (int i = 0; i < prototyps.Count; i++)
        {
            prototyps[i].Init(this, i, DataHolder.Link.prototypes[i]);
        }
    }

    #endregion
}
