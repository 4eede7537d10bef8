/// <summary>
/// Plain data holder for a chapter's number, title, rectangle and mapProhibitType.
/// </summary>
public class ChapterDto
{
    public int ChapterNum;
    public string ChapterTitle;
    public int x;
    public int y;
    public int height;
    public int width;
	public int mapProhibitType;
}
