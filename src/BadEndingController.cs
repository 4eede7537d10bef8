/*
 * Shows a bad-ending screen. Init hides the comment and retry button and loads the full board,
 * then a coroutine waits one second, plays a shake sound, fills in and shows the comment, the
 * retry button and the board. Retry asks TutorialManager to restart the chapter from the doubt
 * point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class BadEndingController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI comment;
    [SerializeField]
    private GameObject retryButtonGO;
    
    public void Init(string comment){

        this.comment.enabled = false;
        retryButtonGO.SetActive(false);

        TutorialManager.Instance.FullBoardLoad();

        StartCoroutine( showComment(comment) );
    }

    private IEnumerator showComment(string comment){
        yield return new WaitForSeconds(1f);
        AudioController.Play("shake");
        this.comment.text = comment;
        this.comment.enabled = true;
        retryButtonGO.SetActive(true);
        TutorialManager.Instance.FullBoardShow();
    }

    public void OnClickRetry(){
        TutorialManager.Instance.InitializeChapterFromDoubt();
    }
}
