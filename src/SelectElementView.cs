/*
 * Fills an element-selection panel from one Element and four per-element counts, and reports when
 * the panel opens or closes. InitData first resets every count label to visible and every border
 * frame to the inactive sprite, then layers state on top. It marks frames for elements with no
 * count, writes the damage multipliers as percentages, builds a colored bonus line, highlights the
 * current element's frame and hides its count label, and finally writes the counts. Show and Hide
 * toggle the GameObject and broadcast "window_open" with WindowType.ELEMENT and true or false.
 */
using I2.Loc;
using UnityEngine;

public class SelectElementView : PanelView
{
    [SerializeField]
    private UILabel fireLabelCount;

    [SerializeField]
    private UILabel airLabelCount;

    [SerializeField]
    private UILabel waterLabelCount;

    [SerializeField]
    private UILabel earthLabel;

    [SerializeField]
    private UILabel noneLabel;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel bonusLabel;

    [SerializeField]
    private System.Collections.Generic.List<UILabel> valueList = new System.Collections.Generic.List<UILabel>();

    [SerializeField]
    private System.Collections.Generic.List<UISprite> borderSpriteList = new System.Collections.Generic.List<UISprite>();

    /// <summary>
    /// Color tags wrap each bonus value: greenString or redString opens the color, and finishString
    /// closes it after the percent sign.
    /// </summary>
    private const string greenString = "[55ff55]";
    private const string finishString = "[-]";
    private const string redString = "[ff5555]";

    public void InitData(Element element, int fireElementCount, int airElementCount, int waterElementCount, int earthElementCount)
    {
        this.noneLabel.gameObject.SetActive(true);
        this.fireLabelCount.gameObject.SetActive(true);
        this.airLabelCount.gameObject.SetActive(true);
        this.waterLabelCount.gameObject.SetActive(true);
        this.earthLabel.gameObject.SetActive(true);

        // Frames are reset on every call, so state from a previous InitData never carries over.
        foreach (var item in borderSpriteList)
        {
            item.spriteName = "tuw_element_inactive_frame";
        }

        // The fixed indices here (air 1, fire 2, water 3, earth 4) and the (int)EType lookup below
        // address the same list, so its order has to agree with both. A count of zero or less
        // gives the no-select frame.
        if (fireElementCount <= 0)
        {
            borderSpriteList[2].spriteName = "tuw_element_noselect_frame";
        }
        if (airElementCount <= 0)
        {
            borderSpriteList[1].spriteName = "tuw_element_noselect_frame";
        }
        if (waterElementCount <= 0)
        {
            borderSpriteList[3].spriteName = "tuw_element_noselect_frame";
        }
        if (earthElementCount <= 0)
        {
            borderSpriteList[4].spriteName = "tuw_element_noselect_frame";
        }

        // Each multiplier is shown times 100; for example, 1.5 becomes "150%". Multipliers beyond
        // the number of value labels are skipped.
        for (int i = 0; i < element.DamageK.Length; i++)
        {
            if (valueList.Count > i)
            {
                valueList[i].text = element.DamageK[i] * 100 + "%";
            }
        }

        string bonusText = string.Empty;
        if (element.DamageBonus != 0)
        {
            // A positive value gets green and an explicit "+", while a negative one gets red and
            // keeps its own minus sign. For example, DamageBonus 0.2 gives " <text>
            // [55ff55]+20%[-]".
            bonusText = " " + ScriptLocalization.Get("modules/DamageIncrease") + " " + (element.DamageBonus > 0 ? greenString + "+" : redString) + element.DamageBonus * 100 + "%" + finishString;
        }

        if (element.CostBonus != 0)
        {
            // Cost is scored the other way round: a reduction is good. For example, -0.1 gives
            // green "-10%", and 0.1 gives red "+10%". The separator is a leading space for the
            // first bonus and ", " for later ones.
            bonusText +=  (bonusText == string.Empty ? " " : ", ") + ScriptLocalization.Get("element/element_cost") + " " + (element.CostBonus < 0 ? greenString : redString + "+") + element.CostBonus * 100 + "%" + finishString;
        }

        if (element.RangeBonus != 0)
        {
            bonusText += (bonusText == string.Empty ? " " : ", ") + ScriptLocalization.Get("modules/RangeIncrease") + " " + (element.RangeBonus > 0 ? greenString + "+" : redString) + element.RangeBonus * 100 + "%" + finishString;
        }

        if (element.AtkSpeedBonus != 0)
        {
            bonusText += (bonusText == string.Empty ? " " : ", ") + ScriptLocalization.Get("modules/TowerAtkSpeedBonus") + " " + (element.AtkSpeedBonus > 0 ? greenString + "+" : redString) + element.AtkSpeedBonus * 100 + "%" + finishString;
        }

        // The "nothing" text appears only when all four bonuses are exactly zero.
        if (bonusText == string.Empty)
        {
            bonusText = " " + ScriptLocalization.Get("element/element_bonus_nothing");
        }

        Debug.Log(element.DamageBonus + " " + element.CostBonus + " " + element.RangeBonus + " " + element.AtkSpeedBonus);
        // If EType's numeric value is past the end of the frame list, no frame is highlighted and
        // every count label stays visible.
        if (borderSpriteList.Count > (int)element.EType)
        {
            borderSpriteList[(int)element.EType].spriteName = "tuw_element_active_frame";
            switch (element.EType)
            {
                case ElementType.None:
                    this.noneLabel.gameObject.SetActive(false);
                    break;
                case ElementType.Fire:
                    this.fireLabelCount.gameObject.SetActive(false);
                    break;
                case ElementType.Air:
                    this.airLabelCount.gameObject.SetActive(false);
                    break;
                case ElementType.Water:
                    this.waterLabelCount.gameObject.SetActive(false);
                    break;
                case ElementType.Earth:
                    this.earthLabel.gameObject.SetActive(false);
                    break;
            }
        }

        if (element != null)
        {
            // The title key is built from the enum name; for example, ElementType.Fire gives
            // "element/element_title_Fire".
            this.titleLabel.text = ScriptLocalization.Get("element/element_title_" + element.EType);
            this.bonusLabel.text = ScriptLocalization.Get("element/element_bonus") + bonusText;
        }

        this.fireLabelCount.text = fireElementCount + "x";
        // The label is gray when the count is zero or negative and white otherwise, matching the
        // no-select frames set above.
        this.fireLabelCount.color = fireElementCount > 0 ? Color.white : Color.gray;

        this.airLabelCount.text = airElementCount + "x";
        this.airLabelCount.color = airElementCount > 0 ? Color.white : Color.gray;

        this.waterLabelCount.text = waterElementCount + "x";
        this.waterLabelCount.color = waterElementCount > 0 ? Color.white : Color.gray;

        this.earthLabel.text = earthElementCount + "x";
        this.earthLabel.color = earthElementCount > 0 ? Color.white : Color.gray;
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        Debug.LogWarning("showing element window");
        // Listeners learn through this broadcast that the element window is now open; Hide sends
        // the same message with false.
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.ELEMENT, true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.ELEMENT, false, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
