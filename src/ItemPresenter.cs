/*
 * One inventory slot: Start creates its Item and binds the frame to IsSelected and the image to
 * HasItem, and OnClickItem decides what a tap does. Item is null until Start runs.
 */
using UniRx;
using UnityEngine;

public class ItemPresenter : MonoBehaviour
{
	public Item Item;

	public string ItemName;

	[SerializeField]
	private GameObject item_image;

	[SerializeField]
	private GameObject item_frame;

	void Start ()
	{
		Item = new Item();

		// The subscription fires at once with the current value, false, so frame and image begin
		// hidden; AddTo disposes it when this object is destroyed.
		Item.IsSelected.Subscribe(isSelected =>
		                          {
		                          	item_frame.SetActive(isSelected);
		                          })
			.AddTo(this);

		Item.HasItem.Subscribe(hasItem =>
		                       {
		                       	item_image.SetActive(hasItem);
		                       })
			.AddTo(this);
	}

	/// <summary>
	/// アイテムをクリックした際の処理
	/// </summary>
	public void OnClickItem()
	{

		// Taps on an empty slot do nothing.
		if (Item.HasItem.Value)
		{
			// During the doubt phase a tap selects this slot and shows it at once; otherwise the
			// first tap selects and a second tap on the selected slot shows the explanation when
			// HasComment is true.
			if (TutorialManager.Instance.DuringDoubtItemUse)
			{
				AudioController.Play("select_button");
				TutorialManager.Instance.GetUI.DuringPeepPhone.Value = false;
				ItemController.Instance.NonActiveItems();
				Item.IsSelected.Value = true;
				TutorialManager.Instance.ShowDoubtShowSelectButton();
				StartCoroutine(TutorialManager.Instance.ItemShowDuringDoubt(string.Format("chapter5_{0}", gameObject.name.Trim())));
				return;
			}
			if (Item.IsSelected.Value)
			{
				if (TutorialManager.Instance.HasComment)
				{
					TutorialManager.Instance.ShowHideButtonController(false);
					StartCoroutine(TutorialManager.Instance.ItemExplain(string.Format("explain_{0}_{1}", gameObject.name.Trim(), TutorialManager.Instance.GetChapterNumber())));
				}
			}
			else
			{
				ItemController.Instance.NonActiveItems();
				Item.IsSelected.Value = true;
			}

		}
	}
}
