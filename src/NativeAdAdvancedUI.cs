/*
 * Shows a received native ad's label and image, registers it for clicks, and tells TutorialManager
 * or TitleManager, chosen by isTutorial, whether an ad is showing.
 */
using System;
using NendUnityPlugin.AD.Native;
using UnityEngine;
using UnityEngine.UI;

public class NativeAdAdvancedUI : NativeAdAdvanced {

	[SerializeField]
	private RawImage image;

	[SerializeField]
	private Text pr;

	[SerializeField]
	private bool isTutorial = false;

	/// <summary>
	/// 取得時の処理
	/// </summary>
	/// <param name="ad">Ad.</param>
	/// <param name="code">Code.</param>
	/// <param name="message">Message.</param>
	protected override void OnReceive(INativeAd ad, int code, string message)
	{
		if (ad != null)
		{
			// 広告文言を取得
			pr.text = ad.GetAdvertisingExplicitlyText(AdvertisingExplicitly.AD);

			// 広告画像を取得
			StartCoroutine(ad.LoadAdImage(texture =>
			{
				image.texture = texture;
			}));

			// クリックイベントをセット
			ad.Activate(gameObject, pr.gameObject);
			// A new click handler is attached for each ad received.
			ad.AdClicked += delegate(object sender, EventArgs e)
			{
				UnityEngine.Debug.Log("Click AD.");
			};

			if (isTutorial)
			{
				TutorialManager.Instance.GetUI.HasAdImage.Value = true;
			}
			else 
			{ 
				// タイトル用処理
				TitleManager.Instance.SetHasAdImage(true);
			}
		}
		else
		{
			// The failure path also reports false, so the owning screen learns there is no ad
			// image.
			if (isTutorial)
			{
				TutorialManager.Instance.GetUI.HasAdImage.Value = false;
			}
			else 
			{ 
				// タイトル用処理
				TitleManager.Instance.SetHasAdImage(false);
			}
			UnityEngine.Debug.LogFormat("Failed to load ad. code = {0}, message = {1}", code, message);
		}
	}

	public void LoadNativeAd(string spotId, string apiKey)
	{
		// 選択した広告のspot_idとapi_keyを設定
		SetNativeAdId(spotId , apiKey);
	}


}
