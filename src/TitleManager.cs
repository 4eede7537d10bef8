using UnityEngine;

/// <summary>
/// タイトル画面。Instance is set in Awake; the native ad reports here whether it has an image.
/// </summary>
public class TitleManager : MonoBehaviour
{
    public static TitleManager Instance
    {
        get { return mInstance; }
    }

    // 単一シーン
    private static TitleManager mInstance;

    [SerializeField] NativeAdAdvancedUI nativeAdAdvancedUi;

    // 広告画像があるときだけ出すボタン
    [SerializeField] GameObject adButton;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        // ネイティブ広告 アクションボタン付き
        nativeAdAdvancedUi.LoadNativeAd("YOUR_NATIVE_SPOT_ID", "YOUR_NATIVE_API_KEY");
    }

    public void SetHasAdImage(bool hasAdImage)
    {
        adButton.SetActive(hasAdImage);
    }

    /// <summary>
    /// スタートボタン
    /// </summary>
    public void OnClickStart()
    {
        AudioController.Play("select_button");
        GameSceneManager.Instance.LoadSceneWithLoading("GameScene");
    }
}
