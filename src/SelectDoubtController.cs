/*
 * Runs the panel for choosing which of four characters to accuse, driven by the round counter
 * stored in PlayerPrefs under "roundDoubt". ShowPanel slides the panel in and greys out characters
 * whose number is below that round. OnClickCharacter writes the choice into a reactive property,
 * whose subscriber highlights one frame and shows the decide button. OnClickYesButton shakes the
 * chosen portrait and slides it away, then waitForChangeDoubtScene hands a scenario key such as
 * "doubt_chiba_3" to TutorialManager. DefeatAnimation stamps a character as done, advances the
 * stored round and sets hasBlock so no new choice can be made until the panel is next enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SelectDoubtController : MonoBehaviour
{
	[SerializeField]
	private RectTransform rectTransform = null;

	[SerializeField]
	private Image daisukeWaku = null;

	[SerializeField]
	private Image yuuichiWaku = null;

	[SerializeField]
	private Image tomokazuWaku = null;

	[SerializeField]
	private Image hiroshiWaku = null;

	[SerializeField]
	private GameObject desideButton = null;

	[SerializeField]
	private GameObject refuseButton = null;

	[SerializeField]
	private RectTransform daisukeComplete = null;

	[SerializeField]
	private RectTransform yuuichiComplete = null;

	[SerializeField]
	private RectTransform tomokazuComplete = null;

	[SerializeField]
	private RectTransform hiroshiComplete = null;

	[SerializeField]
	private RectTransform daisukeParent = null;

	[SerializeField]
	private RectTransform yuuichiParent = null;

	[SerializeField]
	private RectTransform tomokazuParent = null;

	[SerializeField]
	private RectTransform hiroshiParent = null;

	[SerializeField]
	private Image daisuke = null;

	[SerializeField]
	private List<TMPro.TextMeshProUGUI> daisukeText = new List<TMPro.TextMeshProUGUI>();

	[SerializeField]
	private Image yuuichi = null;

	[SerializeField]
	private List<TMPro.TextMeshProUGUI> yuuichiText = new List<TMPro.TextMeshProUGUI>();

	[SerializeField]
	private Image tomokazu = null;

	[SerializeField]
	private List<TMPro.TextMeshProUGUI> tomokazuText = new List<TMPro.TextMeshProUGUI>();

	[SerializeField]
	private Image hiroshi = null;

	[SerializeField]
	private List<TMPro.TextMeshProUGUI> hiroshiText = new List<TMPro.TextMeshProUGUI>();

	/// <summary>
	/// Indexed by character number minus one, using the same numbering as the selection switch, so
	/// DefeatAnimation(4) needs at least four entries.
	/// </summary>
	[SerializeField]
	private List<ShakeObjectController> shakeObjectList = new List<ShakeObjectController>();

	/// <summary>
	/// Header objects kept hidden while the panel slides in; the entry named "YesButton" is handled
	/// differently by setActiveHeaderObject.
	/// </summary>
	[SerializeField]
	private List<GameObject> headerGO = new List<GameObject>();

	/// <summary>
	/// Shown only at the end of a defeat animation and hidden again each time the panel is shown.
	/// </summary>
	[SerializeField]
	private GameObject nextPersonGO = null;

	/// <summary>
	/// 0 means nothing selected; 1 is daisuke, 2 yuuichi, 3 hiroshi and 4 tomokazu, matching the
	/// frames, scenario prefixes and defeat cases below.
	/// </summary>
	private ReactiveProperty<int> currentSelectCharacterNumber = new ReactiveProperty<int>();

	/// <summary>
	/// Cached copy of the stored round, refreshed in ShowPanel and OnClickYesButton; characters
	/// with a number below it are already done and can't be picked.
	/// </summary>
	private int roundDoubt;

	/// <summary>
	/// Set by lateDefeatAnimation and cleared only in OnEnable, so the panel stays locked after a
	/// defeat until it is reactivated.
	/// </summary>
	private bool hasBlock;

	private void Start()
	{
		// Every selection change first clears all four frames, then lights the one for the new
		// number; 0 leaves them all off. AddTo(this) ties the subscription to this component's
		// lifetime.
		currentSelectCharacterNumber
			.Subscribe(
				number =>
				{
					allDisable();

					switch (number)
					{
						case 0:
							allDisable();
							break;
						case 1:
							daisukeWaku.enabled = true;
							break;
						case 2:
							yuuichiWaku.enabled = true;
							break;
						case 3:
							hiroshiWaku.enabled = true;
							break;
						case 4:
							tomokazuWaku.enabled = true;
							break;
					}

					// The decide button exists only while a character is selected, so
					// OnClickYesButton normally runs with a value from 1 to 4.
					desideButton.SetActive(number != 0);
				})
			.AddTo(this);
		currentSelectCharacterNumber.Value = 0;
	}

	/// <summary>
	/// ShowPanel(true) activates the game object before anything else, so when the panel reopens
	/// from hidden this runs first and lifts any block left by a previous defeat.
	/// </summary>
	private void OnEnable()
	{
		hasBlock = false;
	}

	private void allDisable()
	{
		daisukeWaku.enabled = false;
		yuuichiWaku.enabled = false;
		tomokazuWaku.enabled = false;
		hiroshiWaku.enabled = false;
	}

	/// <summary>
	/// With nothing selected (value 0) this only stops the music and hides both buttons; no
	/// animation or scene change follows.
	/// </summary>
	public void OnClickYesButton()
	{
		string characterString = string.Empty;

		TutorialManager.Instance.StopBgm();

		// Read again here because the scenario key's suffix comes from it; in round 2 with
		// character 3 the key becomes "chiba_2".
		roundDoubt = PlayerPrefs.GetInt("roundDoubt", 1);
		desideButton.SetActive(false);
		refuseButton.SetActive(false);
		AudioController.Play("shake");
		switch (currentSelectCharacterNumber.Value)
		{
			case 1:
				characterString = $"nerima_{roundDoubt}";

				// The other three rows are hidden so only the chosen portrait moves; ShowPanel
				// reactivates them all later.
				yuuichiParent.gameObject.SetActive(false);
				tomokazuParent.gameObject.SetActive(false);
				hiroshiParent.gameObject.SetActive(false);

				// Two chained tweens: a 0.4 s shake, then a 0.5 s slide to local X 700. The scene
				// change starts only when the slide finishes, about 0.9 s after the click.
				daisukeParent
					.DOShakePosition(0.4f, 1, 10, 90, false, true)
					.OnStart(() =>
					{
					})
					.OnUpdate(() =>
					{
					})
					.OnComplete(() =>
					{
						daisukeParent
							.DOLocalMoveX(700f, 0.5f)
							.OnStart(() =>
							{
							})
							.OnUpdate(() =>
							{
							})
							.OnComplete(() =>
							{
								// The lambda captures characterString, so the key set at the top
								// of this case is what reaches the coroutine.
								StartCoroutine(this.waitForChangeDoubtScene(characterString));
							});
					});
				break;

			case 2:
				characterString = $"shinagawa_{roundDoubt}";

				daisukeParent.gameObject.SetActive(false);
				tomokazuParent.gameObject.SetActive(false);
				hiroshiParent.gameObject.SetActive(false);

				yuuichiParent
					.DOShakePosition(0.4f, 1, 10, 90, false, true)
					.OnStart(() =>
					{
					})
					.OnUpdate(() =>
					{
					})
					.OnComplete(() =>
					{
						yuuichiParent
							.DOLocalMoveX(700f, 0.5f)
							.OnStart(() =>
							{
							})
							.OnUpdate(() =>
							{
							})
							.OnComplete(() =>
							{
								StartCoroutine(this.waitForChangeDoubtScene(characterString));
							});
					});
				break;

			case 3:
				// Selection 3 is the hiroshi row, not tomokazu; the numbering follows the frame
				// switch in Start.
				characterString = $"chiba_{roundDoubt}";

				yuuichiParent.gameObject.SetActive(false);
				tomokazuParent.gameObject.SetActive(false);
				daisukeParent.gameObject.SetActive(false);

				hiroshiParent
					.DOShakePosition(0.4f, 1, 10, 90, false, true)
					.OnStart(() =>
					{
					})
					.OnUpdate(() =>
					{
					})
					.OnComplete(() =>
					{
						hiroshiParent
							.DOLocalMoveX(700f, 0.5f)
							.OnStart(() =>
							{
							})
							.OnUpdate(() =>
							{
							})
							.OnComplete(() =>
							{
								StartCoroutine(this.waitForChangeDoubtScene(characterString));
							});
					});
				break;

			case 4:
				characterString = $"adachi_{roundDoubt}";

				yuuichiParent.gameObject.SetActive(false);
				daisukeParent.gameObject.SetActive(false);
				hiroshiParent.gameObject.SetActive(false);

				tomokazuParent
					.DOShakePosition(0.4f, 1, 10, 90, false, true)
					.OnStart(() =>
					{
					})
					.OnUpdate(() =>
					{
					})
					.OnComplete(() =>
					{
						tomokazuParent
							.DOLocalMoveX(700f, 0.5f)
							.OnStart(() =>
							{
							})
							.OnUpdate(() =>
							{
							})
							.OnComplete(() =>
							{
								StartCoroutine(this.waitForChangeDoubtScene(characterString));
							});
					});
				break;
		}
	}

	/// <summary>
	/// Waits one frame, then picks the scenario and reports the finish with false, unlike the
	/// refuse and next-person paths, which pass true.
	/// </summary>
	private IEnumerator waitForChangeDoubtScene(string characterString)
	{
		yield return null;

		// もし、roundDoubtが4の場合、シナリオチェックを行い、分岐する
		if (roundDoubt != 4)
		{
			TutorialManager.Instance.CallFromSelection($"doubt_{characterString}");
		}
		else
		{
			Debug.LogWarning($"5_aisle_5_2 = {PlayerPrefs.GetInt("5_aisle_5_2", 0)}");
			// In round 4 the chosen character's scenario plays only when the stored "5_aisle_5_2"
			// value is exactly 2. Any other value, including the default 0, plays the fixed
			// "doubt_adachi_bad_1" whichever character was picked.
			if (PlayerPrefs.GetInt("5_aisle_5_2", 0) == 2)
			{
				TutorialManager.Instance.CallFromSelection($"doubt_{characterString}");
			}
			else
			{
				TutorialManager.Instance.CallFromSelection("doubt_adachi_bad_1");
			}
		}

		TutorialManager.Instance.DeleteButton();

		TutorialManager.Instance.OnClickFinishDoubt(false);
	}

	/// <summary>
	/// Cancels without accusing: clears the selection and reports the finish with true.
	/// </summary>
	public void OnClickNoButton()
	{
		AudioController.Play("back");
		allDisable();
		currentSelectCharacterNumber.Value = 0;
		TutorialManager.Instance.OnClickFinishDoubt(true);
	}

	/// <summary>
	/// Accepts a pick only when the number is at least the current round, no defeat is pending and
	/// the player holds at least one item. In round 3, numbers 1 and 2 are ignored while 3 and 4
	/// can be chosen. A number above 4 passes the checks and plays the sound but changes nothing.
	/// </summary>
	public void OnClickCharacter(int characterNumber)
	{
		if (roundDoubt > characterNumber)
		{
			return;
		}

		if (hasBlock)
		{
			return;
		}

		// もし、証拠品を1つも持っていなかったら疑うこと自体が出来ないので、疑うボタンの選択は解除する
		if (ItemController.Instance.GetItems().Any(item => item.Item.HasItem.Value == true))
		{
			AudioController.Play("select_button");
			switch (characterNumber)
			{
				case 1:
					currentSelectCharacterNumber.Value = characterNumber;
					break;

				case 2:
					currentSelectCharacterNumber.Value = characterNumber;
					break;

				case 3:
					currentSelectCharacterNumber.Value = characterNumber;
					break;

				case 4:
					currentSelectCharacterNumber.Value = characterNumber;
					break;
			}
		}
	}

	/// <summary>
	/// Hiding only deactivates the object, which also stops any coroutine on it, such as a running
	/// defeat animation.
	/// </summary>
	public void ShowPanel(bool isShow)
	{
		gameObject.SetActive(isShow);

		if (isShow)
		{
			// daisukeParentが削除されていたら戻す
			daisukeParent.gameObject.SetActive(true);
			yuuichiParent.gameObject.SetActive(true);
			tomokazuParent.gameObject.SetActive(true);
			hiroshiParent.gameObject.SetActive(true);

			// ストーリーが変わって座標がずれているので無理矢理戻す
			daisukeParent.anchoredPosition = new Vector2(0f, 330f);
			yuuichiParent.anchoredPosition = new Vector2(0f, 70f);
			tomokazuParent.anchoredPosition = new Vector2(0f, -190f);
			hiroshiParent.anchoredPosition = new Vector2(0f, -450f);

			// スライドしてくるメソッドが非アクティブの影響をもろに受けてしまうので前に来たら中身をアクティブにするように変更する
			setActiveHeaderObject(false);

			// 次の人に進む
			nextPersonGO.SetActive(false);

			// Greying below follows the round: in round 3, daisuke and yuuichi get their complete
			// stamps and grey colours, while hiroshi and tomokazu stay white.
			roundDoubt = PlayerPrefs.GetInt("roundDoubt", 1);

			daisukeComplete.gameObject.SetActive(roundDoubt > 1);
			daisuke.color = roundDoubt > 1 ? Color.gray : Color.white;
			foreach (TMPro.TextMeshProUGUI text in daisukeText)
			{
				text.color = roundDoubt > 1 ? Color.gray : Color.white;
			}

			yuuichiComplete.gameObject.SetActive(roundDoubt > 2);
			yuuichi.color = roundDoubt > 2 ? Color.gray : Color.white;
			foreach (TMPro.TextMeshProUGUI text in yuuichiText)
			{
				text.color = roundDoubt > 2 ? Color.gray : Color.white;
			}

			hiroshiComplete.gameObject.SetActive(roundDoubt > 3);
			hiroshi.color = roundDoubt > 3 ? Color.gray : Color.white;
			foreach (TMPro.TextMeshProUGUI text in hiroshiText)
			{
				text.color = roundDoubt > 3 ? Color.gray : Color.white;
			}

			tomokazuComplete.gameObject.SetActive(roundDoubt > 4);
			tomokazu.color = roundDoubt > 4 ? Color.gray : Color.white;
			foreach (TMPro.TextMeshProUGUI text in tomokazuText)
			{
				text.color = roundDoubt > 4 ? Color.gray : Color.white;
			}

			// anchoredPositionXが現在のアンカーポシションの位置
			var x = rectTransform.anchoredPosition.x;

			refuseButton.SetActive(true);

			// 建築Xプロパティ再設定
			x -= 500f;
			// The panel is shifted 500 units left of where it sits, then tweened back to X 0 over
			// 0.5 s; the 0.5 s wait in afterSlideAnimation matches this duration.
			rectTransform.anchoredPosition = new Vector3(x, rectTransform.anchoredPosition.y);

			rectTransform.DOLocalMoveX(0f, 0.5f);

			// ↑第1引数に0を渡して正しい遷移位置に持ってくる

			allDisable();
			// If a number was left selected by OnClickYesButton, this change also makes the
			// subscriber hide the decide button.
			currentSelectCharacterNumber.Value = 0;

			StartCoroutine(afterSlideAnimation());
		}
	}

	/// <summary>
	/// Clears the selection, reports the finish with true and asks TutorialManager to move the
	/// scenario on.
	/// </summary>
	public void OnClickNextPerson()
	{
		allDisable();
		currentSelectCharacterNumber.Value = 0;
		TutorialManager.Instance.OnClickFinishDoubt(true);
		TutorialManager.Instance.MoveScenarioFromDoubt();
	}

	private IEnumerator afterSlideAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		// Header objects come back only if no defeat has started; a block set during the slide
		// keeps them hidden.
		setActiveHeaderObject(!hasBlock);
	}

	/// <summary>
	/// Objects other than "YesButton" follow the flag both ways, but "YesButton" can only be hidden
	/// here, never shown, so showing it is left to other code.
	/// </summary>
	private void setActiveHeaderObject(bool active)
	{
		headerGO.ForEach(o =>
		{
			if (!o.name.Equals("YesButton"))
			{
				o.SetActive(active);
			}
			else if (!active)
			{
				o.SetActive(active);
			}
		});
	}

	public void DefeatAnimation(int defeatIndexNumber)
	{
		StartCoroutine(lateDefeatAnimation(defeatIndexNumber));
	}

	/// <summary>
	/// Each case runs the same timeline. After 0.6 s the stamp appears at scale 1.3 and shrinks to
	/// 1 over 0.5 s. The shake sound then plays and the shake object is retuned if IsCorrectType.
	/// 0.21 s later the stamp is resized to its image, the round is stored as the number plus one
	/// and the row turns grey. About 1.31 s pass before nextPersonGO appears.
	/// </summary>
	private IEnumerator lateDefeatAnimation(int defeatIndexNumber)
	{
		// 正解を当てた瞬間作動して、台詞が無くなるまで操作できないようにする
		var defeatShakeObject = shakeObjectList[defeatIndexNumber - 1];
		// Set before the first wait, so clicks during the animation are refused from the start.
		hasBlock = true;

		yield return new WaitForSeconds(0.6f);

		switch (defeatIndexNumber)
		{
			case 1:
				daisukeComplete.localScale = new Vector3(1.3f, 1.3f, 1.3f);
				daisukeComplete.gameObject.SetActive(true);
				daisukeComplete
					.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
				yield return new WaitForSeconds(0.5f);

				AudioController.Play("shake");
				if (defeatShakeObject.IsCorrectType())
				{
					defeatShakeObject.SetShakeSettings(0.2f, 7.5f);
				}

				yield return new WaitForSeconds(0.21f);

				daisukeComplete.gameObject.GetComponent<Image>().SetNativeSize();
				// Saving 2 makes ShowPanel and OnClickCharacter treat daisuke as done from now on;
				// cases 2 to 4 store 3, 4 and 5 the same way.
				PlayerPrefs.SetInt("roundDoubt", 2);

				daisuke.color = Color.gray;
				foreach (var text in daisukeText)
				{
					text.color = Color.gray;
				}

				break;

			case 2:
				yuuichiComplete.localScale = new Vector3(1.3f, 1.3f, 1.3f);
				yuuichiComplete.gameObject.SetActive(true);
				yuuichiComplete
					.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
				yield return new WaitForSeconds(0.5f);
				AudioController.Play("shake");
				if (defeatShakeObject.IsCorrectType())
				{
					defeatShakeObject.SetShakeSettings(0.2f, 7.5f);
				}

				yield return new WaitForSeconds(0.21f);

				yuuichiComplete.gameObject.GetComponent<Image>().SetNativeSize();
				PlayerPrefs.SetInt("roundDoubt", 3);

				yuuichi.color = Color.gray;
				foreach (var text in yuuichiText)
				{
					text.color = Color.gray;
				}

				break;

			case 3:
				hiroshiComplete.localScale = new Vector3(1.3f, 1.3f, 1.3f);
				hiroshiComplete.gameObject.SetActive(true);
				hiroshiComplete
					.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
				yield return new WaitForSeconds(0.5f);
				AudioController.Play("shake");
				if (defeatShakeObject.IsCorrectType())
				{
					defeatShakeObject.SetShakeSettings(0.2f, 7.5f);
				}

				yield return new WaitForSeconds(0.21f);

				hiroshiComplete.gameObject.GetComponent<Image>().SetNativeSize();
				PlayerPrefs.SetInt("roundDoubt", 4);

				hiroshi.color = Color.gray;
				foreach (var text in hiroshiText)
				{
					text.color = Color.gray;
				}

				break;

			case 4:
				tomokazuComplete.localScale = new Vector3(1.3f, 1.3f, 1.3f);
				tomokazuComplete.gameObject.SetActive(true);
				tomokazuComplete
					.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
				yield return new WaitForSeconds(0.5f);
				AudioController.Play("shake");
				if (defeatShakeObject.IsCorrectType())
				{
					defeatShakeObject.SetShakeSettings(0.2f, 7.5f);
				}

				yield return new WaitForSeconds(0.21f);

				tomokazuComplete.gameObject.GetComponent<Image>().SetNativeSize();
				PlayerPrefs.SetInt("roundDoubt", 5);

				tomokazu.color = Color.gray;
				foreach (var text in tomokazuText)
				{
					text.color = Color.gray;
				}

				break;
		}

		// Reached after any of the four cases, once the stamp and greying are finished.
		nextPersonGO.SetActive(true);
	}
}
