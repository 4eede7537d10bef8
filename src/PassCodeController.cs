/*
 * Runs a four-dial combination lock whose progress is saved under prefsPassCode: 0 locked, 1
 * opened with the item image shown, 2 item taken. Each button changes one dial with wraparound
 * between 0 and 9, then checkUnLock compares the joined digits with correctNumber. Init defers
 * setup by one frame so Start has created passCode first, and it restores the view from the saved
 * state. Dial buttons do nothing unless the scenario is paused; the item buttons have no such
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PassCodeController : MonoBehaviour
{
	/// <summary>
	/// Compared with itemImageType as integers 0, 1 and 2.
	/// </summary>
	public enum PassCodeImageType
	{
		HAMMER,
		SCREW,
		PAPER,
	}

	PassCode passCode;

	[SerializeField]
	TextMeshProUGUI firstText;

	[SerializeField]
	TextMeshProUGUI secondText;

	[SerializeField]
	TextMeshProUGUI thirdText;

	[SerializeField]
	TextMeshProUGUI fourthText;

	[SerializeField]
	GameObject one;

	[SerializeField]
	GameObject two;

	[SerializeField]
	GameObject three;

	[SerializeField]
	GameObject four;

	/// <summary>
	/// Held as an integer, so a code shown as 0123 must be given as 123.
	/// </summary>
	int correctNumber;

	string prefsPassCode;

	int itemImageType;

	int itemIndex;

	[SerializeField]
	Image beforeImage;

	[SerializeField]
	Image afterImage;

	[SerializeField]
	Image hammer;

	[SerializeField]
	Image screw;

	[SerializeField]
	Image paper;

	void Start () {
		passCode = new PassCode();

		// Each subscription writes the current value to its text at once and again on every
		// change.
		passCode.FirstNumber.Subscribe(num =>
		{
			firstText.text = num.ToString();
		});

		passCode.SecondNumber.Subscribe(num =>
		{
			secondText.text = num.ToString();
		});

		passCode.ThirdNumber.Subscribe(num =>
		{
			thirdText.text = num.ToString();
		});

		passCode.FourthNumber.Subscribe(num =>
		{
			fourthText.text = num.ToString();
		});
	}

	/// <summary>
	/// first text up button.
	/// </summary>
	public void FirstUpButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.FirstNumber.Value ++;
		// Wraps 9 to 0: the value briefly becomes 10, which reaches the text, before being set to
		// 0 in the same call.
		if (passCode.FirstNumber.Value == 10)
		{
			passCode.FirstNumber.Value = 0;
		}
		checkUnLock();
	}

	/// <summary>
	/// first text down button.
	/// </summary>
	public void FirstDownButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.FirstNumber.Value --;
		// Wraps 0 to 9 after the value briefly becomes -1.
		if (passCode.FirstNumber.Value == -1)
		{
			passCode.FirstNumber.Value = 9;
		}
		checkUnLock();
	}

	/// <summary>
	/// second text up button.
	/// </summary>
	public void SecondUpButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.SecondNumber.Value ++;
		if (passCode.SecondNumber.Value == 10)
		{
			passCode.SecondNumber.Value = 0;
		}
		checkUnLock();
	}

	/// <summary>
	/// second text down button.
	/// </summary>
	public void SecondDownButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.SecondNumber.Value --;
		if (passCode.SecondNumber.Value == -1)
		{
			passCode.SecondNumber.Value = 9;
		}
		checkUnLock();
	}

	/// <summary>
	/// third text up button.
	/// </summary>
	public void ThirdUpButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.ThirdNumber.Value ++;
		if (passCode.ThirdNumber.Value == 10)
		{
			passCode.ThirdNumber.Value = 0;
		}
		checkUnLock();
	}

	/// <summary>
	/// third text down button.
	/// </summary>
	public void ThirdDownButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.ThirdNumber.Value --;
		if (passCode.ThirdNumber.Value == -1)
		{
			passCode.ThirdNumber.Value = 9;
		}
		checkUnLock();
	}

	/// <summary>
	/// fourth text up button.
	/// </summary>
	public void FourthUpButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.FourthNumber.Value ++;
		if (passCode.FourthNumber.Value == 10)
		{
			passCode.FourthNumber.Value = 0;
		}
		checkUnLock();
	}

	/// <summary>
	/// fourth text down button.
	/// </summary>
	public void FourthDownButton()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}
		AudioController.Play("safe_click");
		passCode.FourthNumber.Value --;
		if (passCode.FourthNumber.Value == -1)
		{
			passCode.FourthNumber.Value = 9;
		}
		checkUnLock();
	}

	/// <summary>
	/// ロックが解除されるかチェックする
	/// </summary>
	private void checkUnLock()
	{
		// Digits are joined and parsed, so leading zeros vanish: dials 0,1,2,3 give 123, and
		// correctNumber must be given the same way.
		var code = string.Format("{0}{1}{2}{3}", passCode.FirstNumber.Value, passCode.SecondNumber.Value, passCode.ThirdNumber.Value, passCode.FourthNumber.Value);
		// Parsing cannot fail because every dial stays between 0 and 9.
		var passCodeNumber = int.Parse(code);
		Debug.LogWarning(string.Format("passCodeNumber = {0}", passCodeNumber));
		Debug.LogWarning(string.Format("correctNumber = {0}", correctNumber));
		// On a match, state 1 is saved and only the image whose type equals itemImageType is
		// shown; a type outside 0 to 2 shows none.
		if (correctNumber == passCodeNumber)
		{
			AudioController.Play("equipment_open");
			PlayerPrefs.SetInt(prefsPassCode, 1);
			hammer.enabled = itemImageType == (int)PassCodeImageType.HAMMER;
			screw.enabled = itemImageType == (int)PassCodeImageType.SCREW;
			paper.enabled = itemImageType == (int)PassCodeImageType.PAPER;

			setActiveNumbers(false);

			afterImage.enabled = true;
			beforeImage.enabled = false;
			// Only these three codes change the hint number; any other correct code leaves it.
			if (passCodeNumber == 1450)
			{
				TutorialManager.Instance.SetHintNumber(2);
			}
			else if (passCodeNumber == 8231)
			{
				TutorialManager.Instance.SetHintNumber(4);
			}
			else if(passCodeNumber == 4946)
			{
				TutorialManager.Instance.SetHintNumber(3);
			}
		}
	}

	/// <summary>
	/// ハンマーをクリックした際の処理
	/// </summary>
	public void OnClickHammer()
	{
		// Taking the item saves state 2 so a later Init shows the opened lock with no item.
		PlayerPrefs.SetInt(prefsPassCode, 2);
		showItem();
		hammer.enabled = false;
	}
	
	/// <summary>
	/// ねじをクリックした際の処理
	/// </summary>
	public void OnClickScrew()
	{
		PlayerPrefs.SetInt(prefsPassCode, 2);
		showItem();
		screw.enabled = false;
	}

	/// <summary>
	/// 紙をクリックした際の処理
	/// </summary>
	public void OnClickPaper()
	{
		PlayerPrefs.SetInt(prefsPassCode, 2);
		showItem();
		paper.enabled = false;
	}

	/// <summary>
	/// アイテムを表示させる
	/// </summary>
	void showItem()
	{
		// Uses the slot's list index, and marks it owned under the key "chapter_name".
		var itemPresenter = ItemController.Instance.GetItemPresenterByIndex(itemIndex);
		itemPresenter.Item.HasItem.Value = true;
		PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), itemPresenter.gameObject.name), 1);
		AudioController.Play("item_get");
		TutorialManager.Instance.ShowItem();
	}

	void setActiveNumbers(bool isActive)
	{
		one.SetActive(isActive);
		two.SetActive(isActive);
		three.SetActive(isActive);
		four.SetActive(isActive);
	}

	public void Init(string prefsPassCode, int correctNumber, int itemImageType, int itemIndex)
	{
		// Waiting a frame lets Start create passCode when Init is called on a freshly created
		// object.
		StartCoroutine(lateInit(prefsPassCode, correctNumber, itemImageType, itemIndex));
	}

	IEnumerator lateInit(string prefsPassCode, int correctNumber, int itemImageType, int itemIndex)
	{
		yield return null;
		this.prefsPassCode = prefsPassCode;
		var prefsPassCodeNumber =  PlayerPrefs.GetInt(this.prefsPassCode);
		this.itemImageType = itemImageType;
		// The dials return to 0000 on every Init, and since checkUnLock is not called here, this
		// reset never opens the lock.
		passCode.FirstNumber.Value = 0;
		passCode.SecondNumber.Value = 0;
		passCode.ThirdNumber.Value = 0;
		passCode.FourthNumber.Value = 0;

		this.correctNumber = correctNumber;
		this.itemIndex = itemIndex;
		// A saved value outside 0 to 2 leaves the images and dials as they were.
		switch (prefsPassCodeNumber)
		{
			case 0:
				setActiveNumbers(true);
				afterImage.enabled = false;
				beforeImage.enabled = true;
				hammer.enabled = false;
				screw.enabled = false;
				paper.enabled = false;
				break;
			case 1:
				setActiveNumbers(false);
				afterImage.enabled = true;
				beforeImage.enabled = false;
				// State 1 shows the item image again until it is taken.
				hammer.enabled = itemImageType == (int)PassCodeImageType.HAMMER;
				screw.enabled = itemImageType == (int)PassCodeImageType.SCREW;
				paper.enabled = itemImageType == (int)PassCodeImageType.PAPER;
				break;
			case 2:
				setActiveNumbers(false);
				afterImage.enabled = true;
				beforeImage.enabled = false;
				hammer.enabled = false;
				screw.enabled = false;
				paper.enabled = false;
				break;
		}
	}
}
