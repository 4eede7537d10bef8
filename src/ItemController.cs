/*
 * Builds the row of inventory slots from a CSV text resource, one prefab instance per line, places
 * them on a grid and hands the list to TutorialManager. Instance is the last ItemController to run
 * Awake, and the other scripts reach the slots through it by list index. Selection is kept to one
 * slot by clearing all slots with NonActiveItems before one is set.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Item
{
	public UniRx.ReactiveProperty<bool> IsSelected = new UniRx.ReactiveProperty<bool>();
	public UniRx.ReactiveProperty<bool> HasItem = new UniRx.ReactiveProperty<bool>();
}

public class ItemController : MonoBehaviour
{
	private static ItemController mInstance;

	public static ItemController Instance { get { return mInstance; } }

	[SerializeField]
	private List<ItemPresenter> items;

	void Awake()
	{
		// Each Awake overwrites the static reference, and nothing here clears it when the object
		// is destroyed.
		mInstance = this;
	}

	public List<ItemPresenter> GetItems()
	{
		return items;
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetItemDataByCsv(string fileName)
	{
		var textAsset = Resources.Load(string.Format("Csv/{0}", fileName)) as TextAsset;
		
		var itemParams = parseItemCondition(textAsset);
		// Replaces the list only; previously created child slots stay until DeleteItems destroys
		// them.
		items = new List<ItemPresenter>();

		foreach (ItemDto item in itemParams)
		{
			// Whitespace around the name is trimmed for both the prefab lookup and the object
			// name, which other scripts later use in PlayerPrefs keys and resource names.
			var itemResource = Resources.Load<GameObject>(string.Format("Prefab/{0}", item.itemName.Trim()));
			var instance = GameObject.Instantiate(itemResource);
			instance.name = item.itemName.Trim();
			instance.transform.SetParent(transform, false);
			var instanceScript = instance.GetComponent<ItemPresenter>();
			instanceScript.ItemName = item.ItemNameScenario;
			items.Add(instanceScript);
		}
					
		// Five slots per row, 95 apart: rows sit at y -50, -140 and -230, so slot 7 goes to (190,
		// -140); slots from 15 on all stay in the third row and keep extending right.
		for (int i = 0; i < items.Count; i++)
		{
			var rect = items[i].gameObject.GetComponent<RectTransform>();
			
			if (i < 5)
			{
				rect.anchoredPosition = new Vector3(95 * i, -50, 0);
			}
			else if (i < 10)
			{
				rect.anchoredPosition = new Vector3(95 * (i - 5), -140, 0);
			}
			else
			{
				rect.anchoredPosition = new Vector3(95 * (i - 10), -230, 0);
			}

		}
		TutorialManager.Instance.SetConditionOfItem(items);
	}

	private List<ItemDto> parseItemCondition(TextAsset textAsset)
	{
		// Every line must hold at least three comma-separated fields with an integer first; a
		// blank line within the text makes int.Parse throw. A final newline is trimmed first.
		string[] lines = textAsset.text.TrimEnd().Split('\n');
		List<ItemDto> lists = new List<ItemDto>();
		for (int i = 0; i < lines.Length; i++)
		{
			string[] lineArray = lines[i].Split(',');
			var itemDto = new ItemDto();
			// Index is stored but not used for ordering; list order is the line order of the file.
			itemDto.Index = int.Parse(lineArray[0]);
			itemDto.itemName = lineArray[1];
			itemDto.ItemNameScenario = lineArray[2];
			lists.Add(itemDto);
		}
		return lists;
	}

	public ItemPresenter GetItemPresenterByIndex(int index)
	{
		UnityEngine.Debug.LogWarning(string.Format("index = {0}", index));
		// An index outside the list throws.
		return items[index];
	}

	public List<ItemPresenter> GetAllItems()
	{
		return items;
	}

	public void NonActiveItems()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Item.IsSelected.Value = false;
		}
	}

	public void DeleteItems()
	{
		// Destroy takes effect at the end of the frame, so the children and the items list still
		// hold these objects until then.
		foreach (Transform child in transform)
		{
			GameObject.Destroy(child.gameObject);
		}
	}
}
