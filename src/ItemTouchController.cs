/*
 * Drives a tappable object in the expanded view whose progress is saved in PlayerPrefs under
 * prefsName: 0 shows the before sprite, 1 the after sprite with the makimono or hatena button, and
 * 2 the after sprite alone. Init must run first to set the key and restore the view. OnClick moves
 * state 0 to 1 when the slot at itemIndexNumber is both selected and owned, and OnClickItem grants
 * the slot at newItemIndexNumber and stores 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemTouchController : MonoBehaviour
{
	string prefsName;
	int itemType;
	int itemIndexNumber;
	int correctNumber;
	string spriteName;
	int newItemIndexNumber;

	[SerializeField]
	Image targetImage;

	[SerializeField]
	Button makimonoImage;

	[SerializeField]
	Button hatenaImage;

	public void OnClick()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}

		// A missing key reads as 0, so an untouched object counts as unopened.
		int prefsNumber = PlayerPrefs.GetInt(prefsName);

		// The slot is found by child position under ItemController, not through its items list.
		var itemPresenter = ItemController.Instance.transform.GetChild(itemIndexNumber).GetComponent<ItemPresenter>();

		if (itemPresenter.Item.IsSelected.Value && itemPresenter.Item.HasItem.Value && prefsNumber == 0)
		{
			targetImage.overrideSprite = Resources.Load<Sprite>(string.Format("Texture/expand/{0}_after", spriteName));
			if (prefsName.Equals("laundry3_4"))
			{
				TutorialManager.Instance.SetHintNumber(2);
				AudioController.Play("item_click");
			}
			else
			{
				AudioController.Play("equipment_open");
			}
			// itemType 1 reveals the makimono button, 2 the hatena button, and any other value
			// neither.
			if (itemType == 1)
			{
				makimonoImage.gameObject.SetActive(true);
			}
			else if (itemType == 2)
			{
				hatenaImage.gameObject.SetActive(true);
			}
			PlayerPrefs.SetInt(prefsName, 1);
		}
	}

	public void OnClickItem()
	{
		if ( ! TutorialManager.Instance.IsPausingScenario())
		{
			return;
		}

		// Granting does not check the saved state; it relies on the button being visible only in
		// state 1.
		if (itemType == 1)
		{
			makimonoImage.gameObject.SetActive(false);
		}
		else if (itemType == 2)
		{
			hatenaImage.gameObject.SetActive(false);
		}

		var itemPresenter = ItemController.Instance.GetItemPresenterByIndex(newItemIndexNumber);
		AudioController.Play("item_get");
		itemPresenter.Item.HasItem.Value = true;
		// Stored as "chapter_name", the same key form PassCodeController uses when granting an
		// item.
		PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), itemPresenter.gameObject.name), 1);
		// Chapter 3 sets hint 6 and chapter 4 sets hint 5; other chapters leave the hint
		// unchanged.
		if (TutorialManager.Instance.GetChapterNumber() == 3)
		{
			TutorialManager.Instance.SetHintNumber(6);
		}
		else if (TutorialManager.Instance.GetChapterNumber() == 4)
		{
			TutorialManager.Instance.SetHintNumber(5);
		}

		TutorialManager.Instance.ShowItemController();

		PlayerPrefs.SetInt(prefsName, 2);
	}

	public void Init(string prefsName, int itemType, int itemIndexNumber, string spriteName, int newItemIndexNumber)
	{
		this.prefsName = prefsName;
		this.itemType = itemType;
		this.itemIndexNumber = itemIndexNumber;
		this.newItemIndexNumber = newItemIndexNumber;
		this.spriteName = spriteName;

		// Both buttons are hidden first, so only state 1 shows one.
		makimonoImage.gameObject.SetActive(false);
		hatenaImage.gameObject.SetActive(false);

		var prefsNumber = PlayerPrefs.GetInt(this.prefsName);
		
		// A saved value outside 0 to 2 leaves the image sprite unchanged; for example, state 1
		// with itemType 2 shows the after sprite and the hatena button.
		switch (prefsNumber)
		{
			case 0:
				var sprite = Resources.Load<Sprite>(string.Format("Texture/expand/{0}_before", this.spriteName));

				if (sprite == null)
				{
					Debug.LogWarning("sprite is null");
				}
				targetImage.overrideSprite = sprite;
				break;
			case 1:
				targetImage.overrideSprite = Resources.Load<Sprite>(string.Format("Texture/expand/{0}_after", this.spriteName));
				
				if (itemType == 1)
				{
					makimonoImage.gameObject.SetActive(true);
				}
				else if (itemType == 2)
				{
					hatenaImage.gameObject.SetActive(true);
				}
				break;
			case 2:
				targetImage.overrideSprite = Resources.Load<Sprite>(string.Format("Texture/expand/{0}_after", this.spriteName));
				break;
		}
	}
}
