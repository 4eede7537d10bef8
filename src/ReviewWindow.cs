using UnityEngine;

/// <summary>
/// レビューに飛ばすウィンドウ。
/// </summary>
public class ReviewWindow : MonoBehaviour
{
	/// <summary>
	/// Appended to the store URL opened on review.
	/// </summary>
	const string itunesAppId = "YOUR_APP_ID"; //! bundleIDみたいなもの。

	/// <summary>
	/// 押下事象
	/// </summary>
	public void OnClickReview()
    {
		// Closed before the store opens so the window is gone when the player returns.
		gameObject.SetActive(false);
		Application.OpenURL("market://details?id=" + itunesAppId);
	}

	/// <summary>
	/// 閉じるボタン押下。
	/// </summary>
	public void OnClickClose()
	{
		AudioController.Play("select_button");
		gameObject.SetActive(false);
    }
}
