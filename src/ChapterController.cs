/*
 * Fills the chapter-select list from the chapter CSV. Each line is parsed into a ChapterDto. For
 * each DTO a Chapter prefab is instantiated, given its DTO, set up and parented under this object
 * in file order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChapterController : MonoBehaviour
{
    public void SetChapterFromCsv(){
        TextAsset textAsset = Resources.Load("Csv/chapter") as TextAsset;
        List<ChapterDto> chapterDtoList = parseChapterCondition(textAsset);

        foreach (ChapterDto chapterDto in chapterDtoList)
        {
            GameObject button = (GameObject)Instantiate(Resources.Load("Prefab/Chapter"));

            ChapterButton chapterButton = button.GetComponent<ChapterButton>();
            chapterButton.ChapterDto = chapterDto;
            chapterButton.SetButton();

            chapterButton.transform.SetParent(this.transform, false);
        }
    }

    // csvを解析
    private List<ChapterDto> parseChapterCondition(TextAsset textAsset)
    {
        // csv解析
        string[] lines = textAsset.text.TrimEnd().Split('\n');

        List<ChapterDto> chapterDtoList = new List<ChapterDto>();

        // As with the button CSV, a blank line within the text makes the parse throw.
        for (int i = 0; i < lines.Length; i++)
        {
            // Columns are chapter number, title, x, y, height, width and map-prohibit type; only
            // the title is kept as text. Fewer than seven fields throws IndexOutOfRangeException,
            // and a non-numeric number field throws FormatException.
            string[] reg = lines[i].Split(',');

            ChapterDto chapterDto = new ChapterDto();

            chapterDto.ChapterNum = int.Parse(reg[0]);
            chapterDto.ChapterTitle = reg[1];
            chapterDto.x = int.Parse(reg[2]);
            chapterDto.y = int.Parse(reg[3]);
            chapterDto.height = int.Parse(reg[4]);
            chapterDto.width = int.Parse(reg[5]);
            chapterDto.mapProhibitType = int.Parse(reg[6]);

            chapterDtoList.Add(chapterDto);
        }
        return chapterDtoList;
    }
}
