/// <summary>
/// Plain data holder pairing an integer index with two name strings.
/// </summary>
public class ItemDto {
	public int Index;
	public string itemName;
	public string ItemNameScenario;
}
