/*
 * Runs the settings overlay, which opens with a banner ad and a hint for the current chapter. On
 * enable it shows the menu, hides the hint and boss texts and the room title, and loads the hint
 * text. Start subscribes to the static Maio events and starts the SDK, and OnDestroy unsubscribes
 * them. A rewarded movie mutes the BGM. A finished unskipped view, or a failure, runs doReward,
 * which closes the menu, shows the texts again and unmutes.
 */
using System.Collections.Generic;
using System.Linq;
using NendUnityPlugin.AD;
using TMPro;
using UnityEngine;

public class SettingWindow : MonoBehaviour
{
    public const string MEDIA_ID = "YOUR_MAIO_MEDIA_ID";

    [SerializeField]
    private GameObject settingMenuGO;
    [SerializeField]
    private TextMeshProUGUI hintText;
    [SerializeField]
    private TextMeshProUGUI bossText;
    [SerializeField]
    private NendAdBanner nendBigBanner;
    [SerializeField]
    private GameObject roomTitleGameObject;

    /// <summary>
    /// The handlers are kept in fields so OnDestroy can remove the same delegate instances that
    /// Start added.
    /// </summary>
    private System.Action onInitialized;
    private System.Action<string, bool> onChangedCanShow;
    private System.Action<string> onStartAd;
    private System.Action<string, int, bool, string> onFinishedAd;
    private System.Action<string, Maio.FailReason> onFailed;

    void Start()
    {
        Maio.OnInitialized += onInitialized = () => {
            Debug.LogFormat("Maio. OnInitialized()");
        };

        Maio.OnChangedCanShow += onChangedCanShow = (string zoneId, bool newValue) => {
            Debug.LogFormat("Maio. OnChangedCanShow('{0}',{1}))", zoneId, newValue);
        };

        Maio.OnStartAd += onStartAd = (string zoneId) => {
            Debug.LogFormat("Maio OnStartAd('{0}')", zoneId);
        };

        // A skipped view gives no reward and leaves the menu open with the BGM muted.
        Maio.OnFinishedAd += onFinishedAd = (string zoneId, int playtime, bool skipped, string rewardParam) => {
            if(!skipped)
            {
                doReward();
            }
        };

        // A failure also runs doReward, so the menu closes and the BGM unmutes just as after a
        // full view.
        Maio.OnFailed += onFailed = (string zoneId, Maio.FailReason reason) => {
            UnityEngine.Debug.LogFormat("Maio.OnFailed({0}, {1})", zoneId == null ? "null" : string.Format("'{0}'", zoneId), reason);
            doReward();
        };
        
        // The handlers are attached before Maio.Start, so callbacks raised during startup reach
        // them.
        Maio.SetAdTestMode(false);
        Maio.Start(MEDIA_ID);
    }

    /// <summary>
    /// The SDK's events are static, so this window's handlers go with it.
    /// </summary>
    void OnDestroy()
    {
        Maio.OnInitialized -= onInitialized;
        Maio.OnChangedCanShow -= onChangedCanShow;
        Maio.OnStartAd -= onStartAd;
        Maio.OnFinishedAd -= onFinishedAd;
        Maio.OnFailed -= onFailed;
    }

    /// <summary>
    /// Reverses OnEnable's hiding of the hint and boss texts, and the menu object itself is closed.
    /// </summary>
    private void doReward()
    {
        nendBigBanner.Hide();
        settingMenuGO.SetActive(false);
        hintText.enabled = true;
        bossText.enabled = true;
        PlayerManager.Instance.BgmMute = false;
    }

    /// <summary>
    /// Picks the first hint the player has not used. It reads the chapter's hint table from
    /// Resources/Csv/{chapter}/hint, and the used ids from the PlayerPrefs string "hint{chapter}"
    /// as a comma list. For example, "1,2,4" gives hint 3, which is hintList[2]. A missing or empty
    /// string gives hint 1. The table must hold at least that many rows.
    /// </summary>
    private HintDto getHintText()
    {
        TextAsset csvFile = Resources.Load(string.Format("Csv/{0}/hint",TutorialManager.Instance.GetChapterNumber())) as TextAsset;
        List<HintDto> hintList = parseHintCondition(csvFile);
        string idListText = PlayerPrefs.GetString(string.Format("hint{0}",TutorialManager.Instance.GetChapterNumber()),string.Empty);
        string[] idListArray = idListText.Split(',');
        List<int> idList = new List<int>();
        for(int i=0;i<idListArray.Length;i++)
        {
            Debug.LogWarning(string.Format("lenght = {0}", idListArray[i]));
        }
        for(int i=0;i<idListArray.Length;i++)
        {
            // Empty entries from "" or trailing commas are skipped; any other entry that is not an
            // integer throws in int.Parse.
            if(!idListArray[i].Equals(string.Empty))
            {
                idList.Add(int.Parse(idListArray[i]));
            }
        }

        // Finds the smallest positive id that is not in idList.
        int hintNumber = 1;
        while(idList.Where(a=> a == hintNumber).Any())
        {
            hintNumber++;
        }
        return hintList[hintNumber - 1];
    }

    public void OnClickAdMovie()
    {
        // The BGM is muted even when no ad can be shown, and it stays muted until doReward or
        // OnDisable runs.
        if (Maio.CanShow())
        {
            Maio.Show();
        }
        PlayerManager.Instance.BgmMute = true;
    }

    public void HideAd()
    {
        nendBigBanner.Hide();
    }

    private void OnDisable()
    {
        nendBigBanner.Hide();
        roomTitleGameObject.SetActive(true);
        PlayerManager.Instance.BgmMute = false;
    }

    /// <summary>
    /// Hint and boss texts stay hidden while the menu is open. The hint lookup is skipped when
    /// there is no TutorialManager, so the text then keeps its old value.
    /// </summary>
    private void OnEnable()
    { 
        settingMenuGO.SetActive(true);
        hintText.enabled = false;
        bossText.enabled = false;
        nendBigBanner.Show();
        roomTitleGameObject.SetActive(false);
        if(TutorialManager.Instance != null)
        {
            hintText.text = getHintText().HintText;
        }
    }

    private List<HintDto> parseHintCondition(TextAsset textAsset)
    {
        // Each line needs an integer, a comma, then the text. Text after a second comma is
        // dropped, and an empty line within the text makes int.Parse throw.
        string[] lines = textAsset.text.TrimEnd().Split('\n');
        List<HintDto> conditionList = new List<HintDto>();
        for (int i=0; i < lines.Length; i++)
        {
            string line = lines[i];
            string[] columnTexts = line.Split(',');
            HintDto hintDto = new HintDto();
            hintDto.HintStatus = int.Parse(columnTexts[0]);
            hintDto.HintText = columnTexts[1];
            conditionList.Add(hintDto);
        }
        return conditionList;
    }

    /// <summary>
    /// Ends the current scenario before loading the Title scene.
    /// </summary>
    public void OnClickReturnTop()
    {
        AudioController.Play("select_button");
        TutorialManager.Instance.EndScenario();
        GameSceneManager.Instance.LoadSceneWithLoading("Title", null);
    }
}

public class HintDto
{
    public int HintStatus;
    public string HintText;
}
