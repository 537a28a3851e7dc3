/*
 * Shows a store panel with up to six lot slots. The slots are filled from the entries of
 * IAP.Link.resultPurchases, and each entry key is paired with the store Product whose id matches
 * it. A "products_updated" broadcast caches the product array, shows the metamaterials tab and
 * toggles the tab buttons by IAP.Link.TestA. Both tab methods look products up in that cache, so
 * they depend on the broadcast having arrived first.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class RealShopView : PanelView
{
    [SerializeField] private ShopLotView[] views;

    [SerializeField] private UILabel matrixLabel;
    [SerializeField] private UILabel metamaterialsLabel;
    [SerializeField] private UISprite selection;

    [SerializeField] private UISprite metamaterialButton;
    [SerializeField] private UISprite matrixButton;

    [SerializeField] private GameObject buttons;
    /// <summary>
    /// Stays null until the first products_updated broadcast sets it.
    /// </summary>
    Product[] myProductsArray;

    #region Mono

    private void Awake()
    {
        buttons.SetActive(false);
        Messenger<Product[]>.AddListener("products_updated", ProductsUpdated);
        Hide();
    }

    private void OnDestroy()
    {
        Messenger<Product[]>.RemoveListener("products_updated", ProductsUpdated);
    }

    #endregion

    #region Events

    /// <summary>
    /// Every product update switches back to the metamaterials tab. The tab buttons are shown only
    /// while TestA is set.
    /// </summary>
    private void ProductsUpdated(Product[] productsArray)
    {
        myProductsArray = productsArray;
        ShowMetamaterials();
        if (IAP.Link.TestA)
        {
            buttons.SetActive(true);
        }
        else
        {
            buttons.SetActive(false);
        }
    }

    #endregion

    #region Private Functions

    private void SetGray(UILabel label)
    {
        label.color = Color.gray;
        label.effectStyle = UILabel.Effect.None;
    }

    private void SetWhite(UILabel label)
    {
        label.color = Color.white;
        label.effectStyle = UILabel.Effect.Outline;
        label.effectColor = new Color(12f / 256f, 94f / 256f, 172f / 256f);
        label.effectDistance = new Vector2(3f, 3f);
    }

    /// <summary>
    /// Returns the first product whose definition id equals the key, or null when none matches. The
    /// search goes through the cached array in order.
    /// </summary>
    private Product GetProductByName(string name)
    {
        Product result = null;
        foreach (var item in myProductsArray)
        {
            if (item.definition.id == name)
            {
                result = item;
                break;
            }
        }
        return result;
    }

    #endregion

    #region Public Functions

    public void ShowMatrices()
    {
        SetWhite(matrixLabel);
        SetGray(metamaterialsLabel);
        selection.invert = true;

        metamaterialButton.color = Color.gray;
        matrixButton.color = Color.white;

        // Skips the first six entries and fills slots from the seventh onward. For example, with
        // 10 entries, entries 6 to 9 fill slots 0 to 3, and the other slots keep their previous
        // contents. With 14 entries, entries 6 to 11 fill all six slots and the loop stops at
        // entry 12.
        if (IAP.Link.TestA)
        {
            int index = 0;
            int counter = -1;
            foreach (var item in IAP.Link.resultPurchases)
            {
                counter++;
                if (counter < 6)
                {
                    continue;
                }
                if (index >= 6)
                {
                    break;
                }
                views[index].Init(item.Key, GetProductByName(item.Key), item.Value[2], item.Value[3]);
                index++;
            }
        }
    }

    public void ShowMetamaterials()
    {
        SetWhite(metamaterialsLabel);
        SetGray(matrixLabel);
        selection.invert = false;

        metamaterialButton.color = Color.white;
        matrixButton.color = Color.gray;

        // Fills slots from the first six entries. Each slot gets the entry's key, its matching
        // product, and the third and fourth values of the entry.
        int index = 0;
        foreach (var item in IAP.Link.resultPurchases)
        {
            if (index >= 6)
            {
                break;
            }
            views[index].Init(item.Key, GetProductByName(item.Key), item.Value[2], item.Value[3]);
            index++;
        }
    }

    /// <summary>
    /// Asks the switcher to return to the last active window, then hides this panel itself.
    /// </summary>
    public void HideClickButton()
    {
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.LAST_ACTIV_WINDOW, MessengerMode.DONT_REQUIRE_LISTENER);
        Hide();
    }

    #endregion

    #region PanelMethod

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    #endregion
}
