using System;


/// <summary>
/// Touch button record. x and y are arrays, so one button holds several coordinates.
/// </summary>
public class TouchButtonDto
{
    public string buttonId;
    public string jumpLabel;
    public int[] x;
    public int[] y;
    public int height;
    public int width;

    /// <summary>
    /// 挙動のタイプ
    /// </summary>
    public int Type;

    /// <summary>
    /// valueの説明
    /// type 0 :表示可否のSwitch Active状態(=1)で表示非表示。
    /// typ 1 :Valueが所持フラグ文字。ステータスによって表示非表示。
    /// type 2 :Valueが目線範囲文字。ステータスによってCollider描写幅切替。
    /// </summary>
    public string Value;
}
