/*
 * Lays out one shop lot for an in-app product. Init reads the purchase counters for the product id
 * and turns them into a gold amount and a crystal amount. It then arranges either one large icon
 * or two small side-by-side icons, with title, quantities and the store's localized price. Nothing
 * is laid out unless IAP.Link and its counters exist. OnClick broadcasts "click_buy_product" with
 * the id stored by Init.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using DG.Tweening;

public class ShopLotView : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UISprite goodSprite1;

    [SerializeField]
    private UISprite goodSprite2;

    [SerializeField]
    private UILabel quantity1;

    [SerializeField]
    private UILabel quantity2;

    [SerializeField]
    private UILabel price;

    /// <summary>
    /// This is the local position of the single large icon when only one kind of goods is in the
    /// lot.
    /// </summary>
    private Vector3 onePurchasePosition = Vector3.zero;

    /// <summary>
    /// These are the two-icon positions: the crystal icon goes to pos1 and the gold icon to pos2.
    /// </summary>
    private Vector3 pos1 = new Vector3(-70f, 25f, 0);
    private Vector3 pos2 = new Vector3(80f, 25f, 0);

    private string myIAPString;

    private int gold;
    private int crystals;

    private int[] purchaseCounters;

    /// <summary>
    /// Each entry holds {sprite name, localization key} and is indexed by goldKey, so goldKey must
    /// be 0 to 5. Entries 2 and 3 hold the same pair.
    /// </summary>
    private List<string[]> GoldSpriteNameAndStringKey = new List<string[]>
    {
        new string[]{"shop_small", "some_trash"},
        new string[]{"shop_medium", "medium_trash"},
        new string[]{"shop_big", "a-lot_of_trash"},
        new string[]{"shop_big", "a-lot_of_trash"},
        new string[]{"shop_huge", "huge_trash"},
        new string[]{"shop_giant", "giant_trash"}
    };

    private List<string[]> VipSpriteNameAndStringKey = new List<string[]>
    {
        new string[]{"shop_vip_small", "some_crystal" },
        new string[]{"shop_vip_medium","medium_crystal" },
        new string[]{"shop_vip_big","a-lot_of_crystal" },
        new string[]{"shop_vip_big","a-lot_of_crystal" },
        new string[]{"shop_vip_huge","huge_crystal" },
        new string[]{"shop_vip_giant","giant_crystal" }
    };

    public void Init(string IAPString, Product prod, int goldKey = 0, int vipKey = 0)
    {
        myIAPString = IAPString;

        if (IAP.Link != null)
        {
            // Index 0 is a gold multiplier and index 1 is the crystal amount.
            purchaseCounters = IAP.Link.GetPurchaseCounters(IAPString);

            gold = 0;
            crystals = 0;

            if (purchaseCounters != null)
            {
                // Gold scales with the last completed mission's gold, falling back to 100 per
                // unit. For example, counters[0]=3 gives 750 after a 250-gold mission, or 300 if
                // none is recorded.
                gold = MissionManager.Link.GetGoldOnLastMissionComlite() > 0 ? purchaseCounters[0] * MissionManager.Link.GetGoldOnLastMissionComlite() : purchaseCounters[0] * 100;

                crystals = purchaseCounters[1];

                goodSprite2.gameObject.SetActive(false);
                quantity2.gameObject.SetActive(false);

                quantity1.text = string.Empty;
                quantity2.text = string.Empty;

                // The one-icon layout is used when either amount is zero. If both are zero, the
                // crystal branch runs and shows "+0".
                if (gold == 0 || crystals == 0)
                {
                    goodSprite1.transform.localPosition = onePurchasePosition;
                    goodSprite1.width = 155;
                    goodSprite1.height = 155;
                    quantity1.transform.localPosition = new Vector3(37, -60f, 0);

                    if (gold > 0)
                    {
                        titleLabel.text = ScriptLocalization.Get(GoldSpriteNameAndStringKey[goldKey][1]);
                        goodSprite1.spriteName = GoldSpriteNameAndStringKey[goldKey][0];
                        quantity1.text = "+" + gold;
                    }
                    else
                    {
                        titleLabel.text = ScriptLocalization.Get(VipSpriteNameAndStringKey[vipKey][1]);
                        goodSprite1.spriteName = VipSpriteNameAndStringKey[vipKey][0];
                        quantity1.text = "+" + crystals;
                    }
                }
                else
                {
                    // Both amounts are positive here, so the second icon and label are turned back
                    // on after being hidden above.
                    quantity2.gameObject.SetActive(true);
                    goodSprite2.gameObject.SetActive(true);

                    titleLabel.text = ScriptLocalization.Get("trash_and_crystal");

                    goodSprite1.transform.localPosition = pos1;
                    goodSprite1.width = 100;
                    goodSprite1.height = 100;

                    goodSprite2.transform.localPosition = pos2;
                    goodSprite2.width = 100;
                    goodSprite2.height = 100;

                    goodSprite2.spriteName = GoldSpriteNameAndStringKey[goldKey][0];
                    quantity2.text = "+" + gold;

                    goodSprite1.spriteName = VipSpriteNameAndStringKey[vipKey][0];
                    quantity1.text = "+" + crystals;

                    quantity1.transform.localPosition = new Vector3(-115, -60f, 0);
                    quantity2.transform.localPosition = new Vector3(10f, -60f, 0);
                }

                // The price is written only when counters were found; otherwise it keeps whatever
                // text it had.
                price.text = prod.metadata.localizedPriceString;
            }
        }
    }

    private void OnClick()
    {
        Messenger<string>.Broadcast("click_buy_product", myIAPString, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
