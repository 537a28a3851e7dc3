/*
 * Exercises menu, shop and settings panels wired the way a scene would wire them. Make adds a
 * component on an inactive object, gives each named field a child GameObject or a component of
 * that field's type, and then activates it; F reads fields back by name through reflection. Saved
 * progress goes into PlayerPrefs next to a MissionManager. Results are checked through label text,
 * sprite names, active flags, PlayerPrefs, opened URLs and Messenger broadcasts. Each test resets
 * EngineHost first, removes the listeners it adds after the action they observe, and restores
 * shared statics such as the language code or store prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.Loc;
using MergeCitySupport;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests
{
    // A panel as a scene holds it: a child object (or its component) per named field; Awake once active.
    static T Make<T>(bool active, params string[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (string f in fields)
        {
            // Field finds public and non-public instance fields. A GameObject field gets the child
            // itself, and any other field gets a new component of its type on the child, so each
            // field points at its own object.
            Type type = Field(typeof(T), f).FieldType;
            var child = new GameObject(f);
            child.transform.parent = go.transform;
            EngineHost.SetField(c, f, type == typeof(GameObject) ? (object)child : child.AddComponent(type));
        }
        // Activating last means Awake runs with every field already set; with active false, Awake
        // waits until the test activates the object after assigning more fields.
        go.SetActive(active);
        return c;
    }

    static FieldInfo Field(Type t, string f) => t.GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>
    /// Reads a field by name from the object's runtime type and casts it; an unknown name makes
    /// Field return null, and GetValue then throws.
    /// </summary>
    static T F<T>(object o, string f) => (T)Field(o.GetType(), f).GetValue(o);

    /// <summary>
    /// Each T gets its own GameObject, named w0, w1 and so on, for list fields that panels fill by
    /// index.
    /// </summary>
    static List<T> Many<T>(int n) where T : Component => Enumerable.Range(0, n).Select(i => new GameObject("w" + i).AddComponent<T>()).ToList();

    // Saved progress, read by the scene's MissionManager.
    static void Progress(int missions, int lastGold)
    {
        new GameObject("missions").AddComponent<MissionManager>();
        // Stores the completed-mission count and the gold of the last completed mission; some
        // tests later overwrite the count directly.
        PlayerPrefs.SetInt("count_mission_complite", missions);
        PlayerPrefs.SetInt("gold_on_last_mission_complite", lastGold);
    }

    static DownloadModuleTd2Window Download() => Make<DownloadModuleTd2Window>(true, "downloadButton", "canselButton",
        "takeRewardButton", "goldlabel", "crystalLabel", "donwloadPlzLabel", "fankYouLabel", "logic");

    static StatusPanelView Status(bool active) => Make<StatusPanelView>(active, "goldLabel", "vipMoneyLabel", "AdButton",
        "countReward", "DescriptionObject", "animator", "descriptionLabel");

    [Fact]
    public void DownloadWindow_ShowsRewardAndStatesAndHandsRewardOn()
    {
        EngineHost.Reset();
        // With three missions done and 200 gold on the last one, the window offers 600 gold and 50
        // crystals.
        Progress(3, 200);
        var w = Download();
        // Once started, the window hides itself until Show.
        EngineHost.Step();
        Assert.False(w.gameObject.activeSelf);

        w.Show();
        Assert.Equal("600", F<UILabel>(w, "goldlabel").text);
        Assert.Equal("50", F<UILabel>(w, "crystalLabel").text);
        Assert.True(F<GameObject>(w, "downloadButton").activeSelf && F<GameObject>(w, "canselButton").activeSelf);
        Assert.False(F<GameObject>(w, "takeRewardButton").activeSelf || F<UILabel>(w, "fankYouLabel").gameObject.activeSelf);
        // DownloadGame opens the store page and closes the window.
        w.DownloadGame();
        Assert.Equal("market://details?id=com.example.moduleTd2", Application.LastOpenedUrl);
        Assert.False(w.gameObject.activeSelf);

        // With the game counted as downloaded, Show swaps the download button and request label
        // for the reward button and thanks label.
        w.gameIsDownloaded = true;
        w.Show();
        Assert.True(F<GameObject>(w, "takeRewardButton").activeSelf && F<UILabel>(w, "fankYouLabel").gameObject.activeSelf);
        Assert.False(F<GameObject>(w, "downloadButton").activeSelf || F<UILabel>(w, "donwloadPlzLabel").gameObject.activeSelf);
        var got = new List<string>();
        Action<int, ResourceOrigin> hand = (n, o) => got.Add(n + " " + o);
        Messenger<int, ResourceOrigin>.AddListener("add_gold_event", hand);
        Messenger<int, ResourceOrigin>.AddListener("add_crystal_event", hand);
        // The reward goes out as a gold event and then a crystal event, both with origin
        // Advertised, and the window closes.
        w.TakeRewardClick();
        Messenger<int, ResourceOrigin>.RemoveListener("add_gold_event", hand);
        Messenger<int, ResourceOrigin>.RemoveListener("add_crystal_event", hand);
        Assert.Equal(new[] { "600 Advertised", "50 Advertised" }, got);
        Assert.False(w.gameObject.activeSelf);
    }

    static EncyclopediaPanel Encyclopedia(params encyclopediaData[] data)
    {
        // The item prefab stays inactive. The panel is activated in Make before its prefab and
        // data are set, and it is already hidden when the test starts.
        var prefab = Make<EncyclopediaListItem>(false, "titleLabel", "newMark", "selection").gameObject;
        var panel = Make<EncyclopediaPanel>(true, "grid", "scrollView", "descLabel", "mainTexture", "mainSprite", "scrollDesck");
        EngineHost.SetField(panel, "prefab", prefab);
        EngineHost.SetField(panel, "listEncyclopediaData", data.ToList());
        return panel;
    }

    [Fact]
    public void EncyclopediaPanel_ListsUnlockedInOrderAndReadsEntries()
    {
        EngineHost.Reset();
        Progress(2, 0);
        var atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        var picture = new Texture();
        // Two missions done unlock the level 0 and 1 entries but not the level 2 boss; the
        // unlocked ones are listed by position, tank (1) before drone (2), whatever their data
        // order.
        var panel = Encyclopedia(
            new encyclopediaData { position = 2, level = 0, encyclopediaKey = "drone", encyclopediaTexture = picture, vector3 = new Vector3(5, 0, 0) },
            new encyclopediaData { position = 1, level = 1, encyclopediaKey = "tank", atlas = atlas, sprite_name = "tank_icon" },
            new encyclopediaData { position = 0, level = 2, encyclopediaKey = "boss", sprite_name = "boss_icon" });
        Assert.False(panel.gameObject.activeSelf);
        // Unlocked entries that have not been read count as new.
        Assert.True(panel.haveNewEncyclopediaData());
        var counts = new List<int>();
        Action<int> read = counts.Add;
        Messenger<int>.AddListener("read_encyclopedia", read);

        // Show opens the first listed entry, tank, drawing its atlas sprite and hiding the
        // texture; drone keeps its new mark.
        panel.Show();
        Transform grid = F<GameObject>(panel, "grid").transform;
        Assert.Equal(new[] { "tank", "drone" }, Resources.FindObjectsOfTypeAll<EncyclopediaListItem>().Where(i => i.transform.parent == grid).Select(i => i.key));
        UISprite sprite = F<UISprite>(panel, "mainSprite");
        Assert.True(sprite.gameObject.activeSelf && sprite.atlas == atlas);
        Assert.Equal("tank_icon", sprite.spriteName);
        Assert.False(F<UITexture>(panel, "mainTexture").gameObject.activeSelf);
        Assert.True(F<GameObject>(panel.GetListItem("drone"), "newMark").activeSelf);

        // Clicking drone shows its texture at its vector3 offset, moves the selection to it and
        // leaves no unread entry.
        EngineHost.Send(panel.GetListItem("drone"), "OnClick");
        UITexture texture = F<UITexture>(panel, "mainTexture");
        Assert.True(texture.gameObject.activeSelf && texture.mainTexture == picture);
        Assert.Equal(new Vector3(5, 0, 0), texture.transform.localPosition);
        Assert.False(F<GameObject>(panel.GetListItem("tank"), "selection").activeSelf);
        Assert.True(F<GameObject>(panel.GetListItem("drone"), "selection").activeSelf);
        Assert.False(panel.haveNewEncyclopediaData());

        panel.Hide();
        // Hide and Show reopen the saved entry, drone.
        panel.Show();
        Messenger<int>.RemoveListener("read_encyclopedia", read);
        Assert.Equal("drone", PlayerPrefs.GetString("encyclopedia_save"));
        // Each read broadcasts the number of entries read so far: tank gives 1, drone gives 2, and
        // reopening drone gives 2 again.
        Assert.Equal(new[] { 1, 2, 2 }, counts);
    }

    [Fact]
    public void EncyclopediaPanel_LockedEntriesAndUnknownKeys()
    {
        EngineHost.Reset();
        Progress(1, 0);
        var panel = Encyclopedia(new encyclopediaData { level = 1, encyclopediaKey = "tank", sprite_name = "tank_icon" });
        // A level 1 entry needs two missions done: nothing listed, the panel closes itself.
        panel.Show();
        Transform grid = F<GameObject>(panel, "grid").transform;
        Assert.DoesNotContain(Resources.FindObjectsOfTypeAll<EncyclopediaListItem>(), i => i.transform.parent == grid);
        Assert.False(panel.haveNewEncyclopediaData());
        Assert.False(panel.gameObject.activeSelf);

        // An unknown key is saved and marked read; the panel hides and counts only its data.
        var counts = new List<int>();
        Action<int> read = counts.Add;
        Messenger<int>.AddListener("read_encyclopedia", read);
        panel.ReadKey("ghost");
        Messenger<int>.RemoveListener("read_encyclopedia", read);
        Assert.Equal(1, PlayerPrefs.GetInt("ghost"));
        // The count is 0 because tank, the only data entry, has not been read.
        Assert.Equal(new[] { 0 }, counts);

        // Unlocked: the next Show builds the list and opens the first entry (the saved key is unknown).
        PlayerPrefs.SetInt("count_mission_complite", 2);
        PlayerPrefs.SetString("encyclopedia_save", "first");
        panel.Show();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("tank", PlayerPrefs.GetString("encyclopedia_save"));
    }

    [Fact]
    public void EndGamePresenter_ShowsResultAndPlaysEffect()
    {
        EngineHost.Reset();
        var view = Make<EndGameView>(true, "winObject", "loseObject", "goldLabel", "crystalLabel", "effectAnimator");
        List<UISprite> stars = Many<UISprite>(3);
        EngineHost.SetField(view, "starSprites", stars);
        var presenter = new GameObject("end").AddComponent<EndGamePresenter>();
        EngineHost.SetField(presenter, "view", view);
        // Added to an active object, the presenter hides itself until Show.
        Assert.False(presenter.gameObject.activeSelf);

        // Init takes the star count, gold and crystals: two stars fill the first two of three
        // sprites and show the win object.
        presenter.Init(2, 120, 20);
        Assert.Equal(new[] { "star_full", "star_full", "star_empty" }, stars.Select(s => s.spriteName));
        Assert.True(F<GameObject>(view, "winObject").activeSelf);
        Assert.False(F<GameObject>(view, "loseObject").activeSelf);
        Assert.Equal("120", F<UILabel>(view, "goldLabel").text);
        Assert.Equal("20", F<UILabel>(view, "crystalLabel").text);
        // Zero stars show the lose object and leave every sprite empty.
        presenter.Init(0, 5, 0);
        Assert.True(F<GameObject>(view, "loseObject").activeSelf);
        Assert.All(stars, s => Assert.Equal("star_empty", s.spriteName));

        // Show activates the presenter and plays end_game_effect on the view's animator.
        presenter.Show();
        Assert.True(presenter.gameObject.activeSelf);
        Assert.Equal("end_game_effect", F<Animator>(view, "effectAnimator").LastState);
    }

    [Fact]
    public void OptionsWindow_PicksSavesAndOpensLinks()
    {
        EngineHost.Reset();
        // With nothing saved, the window picks a language from the system language, saves it under
        // current_language and applies it to LocalizationManager; for Dutch the test expects de.
        Application.systemLanguage = SystemLanguage.Dutch;
        var window = Make<OptionsWindow>(true, "button");
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal("de", PlayerPrefs.GetString("current_language"));
        Assert.Equal("de", LocalizationManager.CurrentLanguageCode);

        // The language is taken from the button object's name.
        window.SelectLanguagePublic(new GameObject("KoreanButton"));
        Assert.Equal("ko", PlayerPrefs.GetString("current_language"));
        window.PolicyClick();
        Assert.Equal("https://privacy-policy.example/sci-fi-tower-defense", Application.LastOpenedUrl);
        // UnityButtonClick opens the URL held by the DataPrivacyButton in the window's button
        // field.
        window.UnityButtonClick();
        Assert.Equal(F<DataPrivacyButton>(window, "button").dataPrivacyUrl, Application.LastOpenedUrl);
        // LocalizationManager's code is shared between tests, so it is set back to English.
        LocalizationManager.CurrentLanguageCode = "en";
    }

    [Fact]
    public void OptionsWindow_KeepsSavedChoiceAndIgnoresUnknownButtons()
    {
        EngineHost.Reset();
        // A saved choice wins over the system language, and a button name with no known language
        // changes nothing.
        PlayerPrefs.SetString("current_language", "ru");
        Application.systemLanguage = SystemLanguage.Spanish;
        var window = new GameObject("options").AddComponent<OptionsWindow>();
        Assert.Equal("ru", PlayerPrefs.GetString("current_language"));
        window.SelectLanguagePublic(new GameObject("FrenchButton"));
        Assert.Equal("ru", PlayerPrefs.GetString("current_language"));
        // Made with AddComponent alone, the window has no button set, and UnityButtonClick opens
        // nothing.
        window.UnityButtonClick();
        Assert.Null(Application.LastOpenedUrl);

        // The second Reset clears the saved choice, so the system language is used again and gives
        // zh.
        EngineHost.Reset();
        Application.systemLanguage = SystemLanguage.ChineseTraditional;
        new GameObject("options").AddComponent<OptionsWindow>();
        Assert.Equal("zh", PlayerPrefs.GetString("current_language"));
        LocalizationManager.CurrentLanguageCode = "en";
    }

    static PrototypeData Saved(string basis, params string[] modes)
    {
        // Each mode string fills one slot, and an empty string is an empty slot.
        var b = ScriptableObject.CreateInstance<Basis>();
        b.Name = basis;
        return new PrototypeData { MyBasis = b, MyModes = modes };
    }

    [Fact]
    public void PrototypeScene_FillsSlotsAndRefreshesOnSave()
    {
        EngineHost.Reset();
        var holder = new GameObject("data").AddComponent<DataHolder>();
        holder.prototypes.Add(Saved("Laser", "DamageUp_1", "", "Mirror_2", "", ""));
        holder.prototypes.Add(Saved("Cannon", "", "", "", "", ""));
        var items = new List<PrototypeItemView>();
        for (int i = 0; i < 2; i++)
        {
            items.Add(Make<PrototypeItemView>(true, "nameLabel"));
            EngineHost.SetField(items[i], "moduleSprites", Many<UISprite>(5));
        }
        var scene = Make<PrototypeScene>(true, "title1", "title2");
        EngineHost.SetField(scene, "prototyps", items);
        Assert.False(scene.gameObject.activeSelf);

        // Show fills each item from DataHolder.prototypes by index. The basis name becomes the
        // label, a mode's name without its _level suffix becomes the sprite, and an empty slot
        // gets stw_empty_mod_frame.
        scene.Show();
        Assert.Equal("Prototypes", F<UILabel>(scene, "title1").text);
        Assert.Equal("Laser", F<UILabel>(items[0], "nameLabel").text);
        Assert.Equal(new[] { "DamageUp", "stw_empty_mod_frame", "Mirror", "stw_empty_mod_frame", "stw_empty_mod_frame" },
            F<List<UISprite>>(items[0], "moduleSprites").Select(s => s.spriteName));

        scene.Hide();
        holder.prototypes[1] = Saved("Tesla", "", "", "", "", "RangeUp_3");
        // save_prototype_event carries the index of the changed prototype, and that item is
        // refreshed even while the scene is hidden.
        Messenger<int>.Broadcast("save_prototype_event", 1);
        Assert.Equal("Tesla", F<UILabel>(items[1], "nameLabel").text);
        Assert.Equal("RangeUp", F<List<UISprite>>(items[1], "moduleSprites")[4].spriteName);

        PANEL_TYPE? switched = null;
        Action<PANEL_TYPE> sw = p => switched = p;
        Messenger<PANEL_TYPE>.AddListener("switch_panel", sw);
        // Closing asks for a switch to the MISSION panel.
        scene.CloseButtonClick();
        Messenger<PANEL_TYPE>.RemoveListener("switch_panel", sw);
        Assert.Equal(PANEL_TYPE.MISSION, switched);
    }

    static ShopLotView Lot() => Make<ShopLotView>(true, "titleLabel", "goodSprite1", "goodSprite2", "quantity1", "quantity2", "price");

    [Fact]
    public void RealShop_FillsLotsFromStoreProductsAndBroadcastsClicks()
    {
        EngineHost.Reset();
        Progress(4, 40);
        // Store prices are kept by product id, and each lot shows the price of its own product.
        UnityPurchasing.StorePrices["metamaterials_1"] = "$0.99";
        UnityPurchasing.StorePrices["matrices_6"] = "$49.99";
        new GameObject("iap").AddComponent<IAP>();
        ShopLotView[] lots = Enumerable.Range(0, 6).Select(i => Lot()).ToArray();
        // The shop is built inactive so the six lot views are assigned before it starts; its first
        // frame then fills the lots with metamaterial products.
        var shop = Make<RealShopView>(false, "matrixLabel", "metamaterialsLabel", "selection", "metamaterialButton", "matrixButton", "buttons");
        EngineHost.SetField(shop, "views", lots);
        shop.gameObject.SetActive(true);
        EngineHost.Step();

        // With one IAP the group buttons stay hidden; lot 0 sells a single gold good, so its
        // second sprite is off.
        Assert.False(F<GameObject>(shop, "buttons").activeSelf);
        Assert.Equal("Some trash", F<UILabel>(lots[0], "titleLabel").text);
        Assert.Equal("shop_small", F<UISprite>(lots[0], "goodSprite1").spriteName);
        Assert.Equal("+80", F<UILabel>(lots[0], "quantity1").text);
        Assert.Equal("$0.99", F<UILabel>(lots[0], "price").text);
        Assert.False(F<UISprite>(lots[0], "goodSprite2").gameObject.activeSelf);

        // A second IAP in group A asks the store again when it starts.
        new GameObject("iap").AddComponent<IAP>().TestA = true;
        EngineHost.Step();
        Assert.True(F<GameObject>(shop, "buttons").activeSelf);
        // ShowMatrices refills the same views with crystal products, and lot 5 sells both crystals
        // and gold.
        shop.ShowMatrices();
        Assert.Equal("shop_vip_small", F<UISprite>(lots[0], "goodSprite1").spriteName);
        Assert.Equal("+10", F<UILabel>(lots[0], "quantity1").text);
        Assert.Equal("Trash and crystals", F<UILabel>(lots[5], "titleLabel").text);
        Assert.Equal("shop_vip_giant", F<UISprite>(lots[5], "goodSprite1").spriteName);
        Assert.Equal("+800", F<UILabel>(lots[5], "quantity1").text);
        Assert.Equal("shop_giant", F<UISprite>(lots[5], "goodSprite2").spriteName);
        Assert.Equal("+4000", F<UILabel>(lots[5], "quantity2").text);
        Assert.Equal("$49.99", F<UILabel>(lots[5], "price").text);

        string bought = null;
        Action<string> buy = id => bought = id;
        Messenger<string>.AddListener("click_buy_product", buy);
        // Clicking a lot broadcasts its product id as click_buy_product.
        EngineHost.Send(lots[5], "OnClick");
        Messenger<string>.RemoveListener("click_buy_product", buy);
        Assert.Equal("matrices_6", bought);
        // StorePrices is static, so it is emptied for later tests.
        UnityPurchasing.StorePrices.Clear();
    }

    [Fact]
    public void ShopModuleItem_LocksUntilUnlockedAndClicks()
    {
        EngineHost.Reset();
        var module = ScriptableObject.CreateInstance<DamageUp>();
        module.level = 2;
        var item = Make<ShopModuleItem>(true, "mainSprite", "borderSprite");
        var sounds = new List<string>();
        Action<string, float> play = (s, v) => sounds.Add(s);
        Messenger<string, float>.AddListener("Play_sound", play);

        // Without the module_open key for this module and level, the item shows lock_module; the
        // border width 80.7 is cut to 80, not rounded to 81.
        item.Init(module, 80.7f, 40);
        Assert.Equal("lock_module", F<UISprite>(item, "mainSprite").spriteName);
        Assert.Equal(80, F<UISprite>(item, "borderSprite").width);
        // A click while the item is locked plays bubble_red_tap.
        EngineHost.Send(item, "OnClick");
        // The key joins the module's type name and its level, DamageUp and 2.
        PlayerPrefs.SetInt("module_open_DamageUp_2", 1);
        item.Init(module, 80, 40);
        Assert.Equal("DamageUp", F<UISprite>(item, "mainSprite").spriteName);
        ModulePrototype clicked = null;
        item.ModuleClick = m => clicked = m;
        // Once unlocked, a click plays button and passes the module to ModuleClick.
        EngineHost.Send(item, "OnClick");
        Messenger<string, float>.RemoveListener("Play_sound", play);
        Assert.Equal(new[] { "bubble_red_tap", "button" }, sounds);
        Assert.Same(module, clicked);
    }

    [Fact]
    public void SelectElementView_ShowsFramesCountsAndBonuses()
    {
        EngineHost.Reset();
        var view = Make<SelectElementView>(true, "fireLabelCount", "airLabelCount", "waterLabelCount", "earthLabel", "noneLabel", "titleLabel", "bonusLabel");
        List<UILabel> values = Many<UILabel>(5);
        List<UISprite> borders = Many<UISprite>(5);
        EngineHost.SetField(view, "valueList", values);
        EngineHost.SetField(view, "borderSpriteList", borders);
        var fire = ScriptableObject.CreateInstance<Element>();
        fire.EType = ElementType.Fire;
        fire.DamageK = new[] { 1f, 1.5f, 0.5f, 2f, 1f };
        fire.DamageBonus = 0.2f;
        fire.CostBonus = 0.1f;

        // DamageK entries show as percentages, so 1.5 reads 150%. With fire selected, the fire
        // count label is hidden, and air's zero count reads 0x in gray.
        view.InitData(fire, 2, 0, 1, 0);
        Assert.Equal(new[] { "tuw_element_inactive_frame", "tuw_element_noselect_frame", "tuw_element_active_frame",
            "tuw_element_inactive_frame", "tuw_element_noselect_frame" }, borders.Select(b => b.spriteName));
        Assert.Equal(new[] { "100%", "150%", "50%", "200%", "100%" }, values.Select(v => v.text));
        Assert.False(F<UILabel>(view, "fireLabelCount").gameObject.activeSelf);
        Assert.Equal("0x", F<UILabel>(view, "airLabelCount").text);
        Assert.Equal(Color.gray, F<UILabel>(view, "airLabelCount").color);
        Assert.Equal("Fire element", F<UILabel>(view, "titleLabel").text);
        // The bonus line lists the nonzero bonuses as signed percentages: DamageBonus 0.2 as +20%
        // and CostBonus 0.1 as +10%.
        Assert.Equal("Bonus: Damage increase [55ff55]+20%[-], Cost [ff5555]+10%[-]", F<UILabel>(view, "bonusLabel").text);

        var none = ScriptableObject.CreateInstance<Element>();
        none.DamageK = new float[0];
        none.RangeBonus = -0.5f;
        // With this element the fire count shows again and the none label is hidden; RangeBonus
        // -0.5 reads -50%.
        view.InitData(none, 1, 1, 1, 1);
        Assert.Equal("Bonus: Range increase [ff5555]-50%[-]", F<UILabel>(view, "bonusLabel").text);
        Assert.True(F<UILabel>(view, "fireLabelCount").gameObject.activeSelf);
        Assert.False(F<UILabel>(view, "noneLabel").gameObject.activeSelf);
        none.RangeBonus = 0;
        // With every bonus at zero, the line reads nothing.
        view.InitData(none, 1, 1, 1, 1);
        Assert.Equal("Bonus: nothing", F<UILabel>(view, "bonusLabel").text);
    }

    [Fact]
    public void StatusPanel_LabelsDescriptionAndRewardedAd()
    {
        EngineHost.Reset();
        Progress(2, 40);
        // The panel is built inactive so positionX2 and the ad button's SimpleButton are set
        // before it starts.
        var panel = Status(false);
        GameObject adButton = F<GameObject>(panel, "AdButton");
        adButton.AddComponent<SimpleButton>();
        EngineHost.SetField(panel, "positionX2", 30);
        panel.gameObject.SetActive(true);
        var gold = new List<string>();
        Action<int, ResourceOrigin> add = (n, o) => gold.Add(n + " " + o);
        Messenger<int, ResourceOrigin>.AddListener("add_gold_event", add);

        // The labels follow gold_updated_event and crystal_updated_event.
        Messenger<int>.Broadcast("gold_updated_event", 500);
        Messenger<int>.Broadcast("crystal_updated_event", 7);
        Assert.Equal("500", F<UILabel>(panel, "goldLabel").text);
        Assert.Equal("7", F<UILabel>(panel, "vipMoneyLabel").text);

        // The description opens at positionX2, 30, playing frame_Appear, and closes itself after
        // about 2 seconds: it is still shown at 1.9 and hidden by 2.1.
        panel.ShowGoldDescription();
        GameObject desc = F<GameObject>(panel, "DescriptionObject");
        Assert.True(desc.activeSelf);
        Assert.Equal(30f, desc.transform.localPosition.x);
        Assert.Equal("Gold, earned in missions", F<UILabel>(panel, "descriptionLabel").text);
        Assert.Equal("frame_Appear", F<Animator>(panel, "animator").LastState);
        EngineHost.Run(1.9f);
        Assert.True(desc.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(desc.activeSelf);

        // With two missions done the ad button is shown, offering 60 gold here.
        Assert.True(adButton.activeSelf);
        Assert.Equal("+60", F<UILabel>(panel, "countReward").text);
        // Within a second the click rewards 60 gold as Advertised, hides the button and sets
        // show_reward_video to 1.
        EngineHost.Send(adButton, "OnClick");
        EngineHost.Run(1f);
        Messenger<int, ResourceOrigin>.RemoveListener("add_gold_event", add);
        Assert.Equal(new[] { "60 Advertised" }, gold);
        Assert.False(adButton.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("show_reward_video"));
        // The next ad is asked for at once.
        Assert.True(F<bool>(panel, "isloading"));
    }

    [Fact]
    public void Rewards_FollowSavedProgress()
    {
        EngineHost.Reset();
        Progress(1, 0);
        // The download reward is at least goldFactor.
        var w = Download();
        w.Show();
        Assert.Equal("3", F<UILabel>(w, "goldlabel").text);
        // One mission done: no ad button.
        var panel = Status(true);
        EngineHost.Run(1f);
        Assert.False(F<GameObject>(panel, "AdButton").activeSelf);

        // Init looks products up by id, here a new entry whose values are all 0.
        var iap = new GameObject("iap").AddComponent<IAP>();
        iap.resultPurchases["empty"] = new[] { 0, 0, 0, 0 };
        var product = new Product { metadata = new ProductMetadata { localizedPriceString = "$1" } };
        ShopLotView lot = Lot();
        // With no mission gold yet a gold unit is worth 100.
        lot.Init("metamaterials_2", product, 1);
        Assert.Equal("+500", F<UILabel>(lot, "quantity1").text);
        Assert.Equal("shop_medium", F<UISprite>(lot, "goodSprite1").spriteName);
        // An unknown id leaves the lot as it was.
        lot.Init("unknown", null, 4);
        Assert.Equal("+500", F<UILabel>(lot, "quantity1").text);
        // Neither gold nor crystals: the crystal side is shown.
        lot.Init("empty", product, 2, 4);
        Assert.Equal("shop_vip_huge", F<UISprite>(lot, "goodSprite1").spriteName);
        Assert.Equal("+0", F<UILabel>(lot, "quantity1").text);
    }

    [Fact]
    public void SoundController_TogglesMusicAndSoundTogether()
    {
        EngineHost.Reset();
        // The sprite starts at sound_on.
        var sound = Make<SoundController>(true, "mySprite");
        UISprite sprite = F<UISprite>(sound, "mySprite");
        Assert.Equal("sound_on", sprite.spriteName);
        int updates = 0;
        Action update = () => updates++;
        Messenger.AddListener("config_update", update);

        // One click turns music and sound off together and broadcasts config_update; the second
        // click turns them back on, so there are two updates in all.
        sound.Click();
        Assert.Equal("sound_off", sprite.spriteName);
        Assert.Equal(0, PlayerPrefs.GetInt(AudioManager.MUSICPREFS_ENABLE));
        Assert.Equal(0, PlayerPrefs.GetInt(AudioManager.SOUNDPREFS_ENABLE));
        sound.Click();
        Messenger.RemoveListener("config_update", update);
        Assert.Equal("sound_on", sprite.spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt(AudioManager.SOUNDPREFS_ENABLE));
        Assert.Equal(2, updates);
    }

    static SkillData Skill(SkillType type, int missionToOpen, params float[] durationFactorCost)
    {
        var skill = ScriptableObject.CreateInstance<SkillData>();
        skill.type = type;
        skill.missionToOpen = missionToOpen;
        // Values come in triples of duration, factor and cost, one SkillDataItem per level, with
        // cost cast to int.
        for (int i = 0; i < durationFactorCost.Length; i += 3)
        {
            skill.DataItems.Add(new SkillDataItem { Duration = durationFactorCost[i], Factor = durationFactorCost[i + 1], Cost = (int)durationFactorCost[i + 2] });
        }
        return skill;
    }

    [Fact]
    public void SkillStaticData_LevelsCapAndUnlock()
    {
        EngineHost.Reset();
        Progress(2, 0);
        new GameObject("assets").AddComponent<MyAssetStaticManager>();
        // Energy opens at mission 3 and has two levels: 7 seconds, factor 1.5 and cost 100, then
        // 9, 2 and 250.
        Skill(SkillType.Energy, 3, 7, 1.5f, 100, 9, 2, 250);
        SkillStaticData.SetActivSkill(SkillType.Energy);
        Assert.Equal(SkillType.Energy, SkillStaticData.GetActivSkill());
        // With two missions done Energy is blocked; raising the count to 3 opens it.
        Assert.True(SkillStaticData.IsBlock(SkillType.Energy));
        PlayerPrefs.SetInt("count_mission_complite", 3);
        Assert.False(SkillStaticData.IsBlock(SkillType.Energy));

        // At level 0 the duration is 7, the next duration 9 and the cost 100.
        Assert.Equal(7f, SkillStaticData.Duration(SkillType.Energy));
        Assert.Equal(9f, SkillStaticData.NextDuration(SkillType.Energy));
        Assert.Equal(100, SkillStaticData.GetCost(SkillType.Energy));
        // Two level-ups go past the last level; the values stay at that level, and the next factor
        // repeats the last one, 2.
        SkillStaticData.LevelUp(SkillType.Energy);
        SkillStaticData.LevelUp(SkillType.Energy);
        Assert.Equal(9f, SkillStaticData.Duration(SkillType.Energy));
        Assert.Equal(2f, SkillStaticData.Factor(SkillType.Energy));
        Assert.Equal(2f, SkillStaticData.NextFactor(SkillType.Energy));
        Assert.Equal(250, SkillStaticData.GetCost(SkillType.Energy));
    }

    [Fact]
    public void SkillStaticData_EmptyTableAndNoAssetManager()
    {
        EngineHost.Reset();
        var manager = new GameObject("assets").AddComponent<MyAssetStaticManager>();
        Skill(SkillType.Stun, 0);
        // A skill with no levels reads 0 for duration, cost and next factor.
        Assert.Equal(0f, SkillStaticData.Duration(SkillType.Stun));
        Assert.Equal(0, SkillStaticData.GetCost(SkillType.Stun));
        Assert.Equal(0f, SkillStaticData.NextFactor(SkillType.Stun));
        // After the asset manager is destroyed, the cost still reads 0, but the next factor reads
        // 1.
        UnityEngine.Object.Destroy(manager.gameObject);
        EngineHost.Step();
        Assert.Equal(0, SkillStaticData.GetCost(SkillType.Stun));
        Assert.Equal(1f, SkillStaticData.NextFactor(SkillType.Stun));
    }
}
