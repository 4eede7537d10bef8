/*
 * Shows a string on the attached UI Text, then after 0.1 seconds lets one button click run the
 * given callback and play a sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class TextHelper : MonoBehaviour {

    private Text text;

    private Action onEnd;

    private bool hasNext;

    private void Awake()
    {
        this.text = GetComponent<Text>();
    }

    public void ShowText(string text, Action onEnd)
    {
        ShowTextAndDeQueue(text, onEnd);

    }

    public void ShowTextAndDeQueue(string text, Action onEnd)
    {
        // Toggling off then on reactivates it even if already shown, and deactivation stops the
        // previous call's coroutine.
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        this.hasNext = false;
        this.text.text = text;
        this.onEnd = onEnd;
        StartCoroutine(Run());
    }

    public void OffGameObject()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickButton()
    {
        Debug.LogWarning("OnClickButton");
        // Clicks within the 0.1-second delay, or after the callback already fired, do nothing.
        if (this.hasNext && this.onEnd != null)
        {
            this.onEnd();
            this.hasNext = false;
            AudioController.Play("select_button");
        }
    }

    IEnumerator Run()
    {
        yield return new WaitForSeconds(0.1f);
        this.hasNext = true;
    }
}
