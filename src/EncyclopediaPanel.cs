/*
 * Encyclopedia browser that lists the entries unlocked by mission progress, shows the selected
 * entry's text and picture, and records in PlayerPrefs which entries have been read. Show builds
 * the list on first opening and then reopens the last key saved under SaveEncyclopediaKey, or the
 * first list item if none was saved. ReadKey does the central work: it flags the key as read,
 * saves it as the last one, moves the selection, fills the detail view and broadcasts the read
 * count. Each entry's read flag is an int stored under its own encyclopediaKey.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using I2.Loc;
using UnityEngine.UI;

public class EncyclopediaPanel : MonoBehaviour {

    [SerializeField]
    GameObject prefab;
    [SerializeField]
    UIScrollView scrollView;
    [SerializeField]
    GameObject grid;
    [SerializeField]
    UILabel descLabel;
    [SerializeField]
    UITexture mainTexture;
    [SerializeField]
    UISprite mainSprite;

    [SerializeField]
    UIScrollView scrollDesck;

    [SerializeField]
    List<encyclopediaData> listEncyclopediaData=new List<encyclopediaData>();
    [SerializeField]
    List<EncyclopediaListItem> listEncyclopediaItems=new List<EncyclopediaListItem>();

    EncyclopediaListItem encyclopediaListItem;
    /// <summary>
    /// Prefix joined with entry keys and messages to form localization terms.
    /// </summary>
    string encyclopediaTAG = "Encyclopedia/";
    readonly string SaveEncyclopediaKey= "encyclopedia_save";
    /// <summary>
    /// Default for the saved key, meaning no entry has been opened yet.
    /// </summary>
    readonly string en_key = "first";
    private void Awake() {
      
        Hide();

    }

    void Init()
    {
        // Sorting by position first sets the display order and makes listEncyclopediaItems[0] the
        // lowest-position unlocked entry.
        listEncyclopediaData=listEncyclopediaData.OrderBy(o => o.position).ToList();

        foreach(var i in listEncyclopediaData)
        {
            // Entries unlock only when level is below the completed-mission count: with 3 missions
            // done, levels 0 to 2 are listed and level 3 is skipped.
            if (i.level>= MissionManager.Link.GetCountMissionComplite()) continue;

            EncyclopediaListItem item= NGUITools.AddChild(grid, prefab).GetComponent<EncyclopediaListItem>();
            item.gameObject.SetActive(true);
            // The last argument is true when the entry has not been read yet.
            item.Init(ScriptLocalization.Get(encyclopediaTAG + i.encyclopediaKey), i.encyclopediaKey,Click,!isReadEncyclopedia(i.encyclopediaKey));

            listEncyclopediaItems.Add(item);
        }
        scrollView.ResetPosition();
    }

    void Click(string key)
    {
        ReadKey(key);
    }

    /// <summary>
    /// Returns true only if the key belongs to a listed entry and its flag is 1, so a key not in
    /// listEncyclopediaData reports unread even if a flag exists.
    /// </summary>
    public bool isReadEncyclopedia(string key)
    {
        bool isRead= false;
        foreach(var i in listEncyclopediaData)
        {
            if (i.encyclopediaKey == key)
            {
                if (PlayerPrefs.GetInt(i.encyclopediaKey,0)==1)
                {
                    isRead = true;
                }
                break;
            }
        }
        return isRead;
    }

    public bool haveNewEncyclopediaData()
    {
        bool hasNew = false;
        foreach (var i in listEncyclopediaData)
        {
            // Uses the same unlock rule as Init, so only an unlocked, never-read entry counts as
            // new.
            if (PlayerPrefs.GetInt(i.encyclopediaKey, 0) == 0 && i.level < MissionManager.Link.GetCountMissionComplite())
            {
                hasNew = true;
                break;
            }
        }
        return hasNew;
    }

    public encyclopediaData GetEData(string key)
    {
        encyclopediaData res = null;
        foreach(var i in listEncyclopediaData)
        {
            if (i.encyclopediaKey == key)
            {
                res = i;
                break;
            }
        }
        return res;
    }

    public EncyclopediaListItem GetListItem(string key)
    {
        EncyclopediaListItem res = null;
        foreach (var i in listEncyclopediaItems)
        {
            if (key == i.key)
            {
                res = i;
                break;
            }
        }
        return res;
    }

    public void ReadKey(string key)
    {
        var data = GetEData(key);
        // The previous item is deselected before the lookup replaces the reference.
        if (encyclopediaListItem != null)
        {
            encyclopediaListItem.Select(false);
        }
        encyclopediaListItem = GetListItem(key);


        // The key is saved and flagged before the data and item checks below, so a key without a
        // match is still stored as the last one.
        PlayerPrefs.SetString(SaveEncyclopediaKey, key);
        PlayerPrefs.SetInt(key, 1);

        PlayerPrefs.Save();
        // If the key has no data or no built list item, the panel hides instead of showing
        // details.
        if (data!=null&& encyclopediaListItem != null) {
            descLabel.text = ScriptLocalization.Get(encyclopediaTAG + data.encyclopediaMessage);
            encyclopediaListItem.Select(true);

            mainTexture.gameObject.SetActive(data.encyclopediaTexture!=null);
            mainSprite.gameObject.SetActive(data.atlas!=null);
            // When both an atlas and a texture are set, the atlas sprite wins and the texture is
            // hidden.
            if (data.atlas!=null)
            {
                mainTexture.gameObject.SetActive(false);
                mainSprite.atlas = data.atlas;
                mainSprite.spriteName = data.sprite_name;
                mainSprite.transform.localScale = data.scale;
                mainSprite.height = mainTexture.width;
            }
            else if (data.encyclopediaTexture != null)
            {
                mainSprite.gameObject.SetActive(false);
                mainTexture.mainTexture = data.encyclopediaTexture;
                mainTexture.transform.localPosition = data.vector3;
                mainTexture.transform.localScale = data.scale;
                mainTexture.height = mainTexture.width;
            }
      

            scrollDesck.ResetPosition();
        }
        else
        {
            Hide();
        }

        Messenger.Broadcast("CheckEncyclopedia", MessengerMode.DONT_REQUIRE_LISTENER);

        // The count covers every entry in listEncyclopediaData, locked ones included if their flag
        // is 1.
        int count = 0;
        foreach (var i in listEncyclopediaData)
        {
            if (isReadEncyclopedia(i.encyclopediaKey))
            {
                count++;
            }
        }
        Messenger<int>.Broadcast("read_encyclopedia", count, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void Show()
    {
        // The list is built only while empty, so if nothing is unlocked yet, Init runs again on
        // the next Show.
        if (listEncyclopediaItems.Count == 0)
        {
            Init();
        }

        gameObject.SetActive(true);
        string key = PlayerPrefs.GetString(SaveEncyclopediaKey, en_key);
        // With no saved key, the first sorted item opens; with no items, ReadKey receives the
        // default key, finds no data and hides the panel.
        if (key == en_key && listEncyclopediaItems.Count>0)
        {
            key = listEncyclopediaItems[0].key;

        }
        ReadKey(key);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
