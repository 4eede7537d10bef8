/*
 * Lays out a UI button from its ChapterDto and, when clicked, opens that chapter through the
 * TutorialManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChapterButton : MonoBehaviour
{
    RectTransform rectTransform;
    [SerializeField]
    Text text;
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
    // Start is called before the first frame update
    void Start()
    {

    }
    public ChapterDto ChapterDto { get; set; }


    /// <summary>
    /// ChapterDto must be set before this is called, and rectTransform is only filled in by Awake.
    /// </summary>
    public void SetButton()
    {
        // The DTO's y is negated because UI y grows upward, so a y of 40 places the button 40
        // units down.
        rectTransform.anchoredPosition = new Vector3(this.ChapterDto.x, -this.ChapterDto.y);
        rectTransform.sizeDelta = new Vector2(this.ChapterDto.width, this.ChapterDto.height);
        text.text = this.ChapterDto.ChapterTitle;
    }
    public void OnClick()
    {
        TutorialManager.Instance.InitializeChapter(this.ChapterDto.ChapterNum, this.ChapterDto.ChapterTitle, this.ChapterDto.mapProhibitType);
    }
}
