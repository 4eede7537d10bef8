/*
 * Base for native ads: SetNativeAdId creates a client for a spot and loads an ad two frames later,
 * and every result goes to the virtual OnReceive, which is empty here and overridden by
 * subclasses.
 */
using UnityEngine;
using NendUnityPlugin.AD.Native;
using System.Collections;

public class NativeAdAdvanced : MonoBehaviour {

	INativeAdClient m_AdClient;

	// Use this for initialization
	void Start ()
	{

	}

	IEnumerator lateAd()
	{
		yield return null;
		yield return null;
		m_AdClient.LoadNativeAd(OnReceive);
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// 自動更新Toggle
	/// </summary>
	public void OnValueChanged(bool isOn)
	{
		// m_AdClient exists only after SetNativeAdId, so toggling before that dereferences null.
		if (isOn)
		{
			// The interval argument is 30 * 1000, that is 30000.
			m_AdClient.EnableAutoReload(30 * 1000, OnReceive);
		}
		else
		{
			m_AdClient.DisableAutoReload();
		}
	}

	protected virtual void OnReceive(INativeAd ad, int code, string message)
	{

	}

	public void SetNativeAdId(string spotId, string apiKey)
	{
		// 設定したspot用のINativeAdClientを生成
		m_AdClient = NativeAdClientFactory.NewClient(spotId , apiKey);
		// LoadNativeAdを呼ぶ前に2フレーム待つ
		StartCoroutine(lateAd());
	}
}
