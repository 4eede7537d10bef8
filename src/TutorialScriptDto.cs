/// <summary>
/// Plain data holder pairing a script number with its script text.
/// </summary>
public class TutorialScriptDto
{
    // スクリプト番号.
    public int number;

    // スクリプト本体.
    public string script;
}
