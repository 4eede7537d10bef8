/*
 * Builds the touch-button layer of a screen from a CSV resource. Each line becomes a
 * TouchButtonDto whose Type code picks the prefab to instantiate and how it is tinted or shown.
 * The new button then gets its DTO, is parented under this object and is marked ready.
 * DeleteButton destroys every child so the layer can be built again for another screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ButtonController : MonoBehaviour
{
    private int chapterNumber;

    public void SetButtonFromCsv(string fileName, int chapterNumber){
        Debug.LogWarning($"fileName = {fileName}");
        // Resources.Load looks inside a Resources folder, so the file has to sit at Csv/<fileName>
        // there; if it is missing the call returns null and reading its text in the parser throws.
        TextAsset textAsset = Resources.Load<TextAsset>($"Csv/{fileName}");
        Debug.LogWarning($"fileName = {fileName}");
        List<TouchButtonDto> touchButtonDtoList = parseButtonCondition(textAsset);

        this.chapterNumber = chapterNumber;

            foreach (TouchButtonDto touchButtonDto in touchButtonDtoList)
            {

                // A Type code with no branch below leaves button null, and the later steps that
                // use it then throw.
                GameObject button = null;
                // Types 0 to 3, 7 and 8 share the plain TouchButton prefab; they differ only in
                // the tint step below and in the ButtonType they carry.
                if( (0 <= touchButtonDto.Type && touchButtonDto.Type < 4) || touchButtonDto.Type == 7 || touchButtonDto.Type == 8 ){
                    button = (GameObject)Instantiate(Resources.Load("Prefab/TouchButton"));
                }else if( -4 <= touchButtonDto.Type && touchButtonDto.Type < 0 ){
                    button = (GameObject)Instantiate(Resources.Load("Prefab/TouchButton_navi"));
                }else if(touchButtonDto.Type == -5){
                     button = (GameObject)Instantiate(Resources.Load("Prefab/ArrowButton"));
                }else if(touchButtonDto.Type == -6){
                    button = (GameObject)Instantiate(Resources.Load("Prefab/ArrowButton"));
                    button.transform.localScale = new Vector3(-1f, 1f, 1f);
                }else if(touchButtonDto.Type == -7){
                    button = (GameObject)Instantiate(Resources.Load("Prefab/BackButton"));
                }else if(touchButtonDto.Type == 4 || touchButtonDto.Type == 5 || touchButtonDto.Type == 6 || touchButtonDto.Type == 9){
                    // Types 4, 5, 6 and 9 load a per-button prefab named after buttonId. The saved
                    // int under that same key decides visibility: 1 hides the image and 2 shows
                    // it. A value of 0, which is also what a missing key returns, or any other
                    // value leaves the prefab's own setting.
                    button = (GameObject)Instantiate(Resources.Load($"Prefab/small/TouchButton_{touchButtonDto.buttonId}"));
                    var prefsNum = PlayerPrefs.GetInt(touchButtonDto.buttonId);
                    var image = button.GetComponent<Image>();
                    switch(prefsNum){
                        case 0 :
                        break;
                        case 1 :
                            image.enabled = false;
                        break;
                        case 2 :
                            image.enabled = true;
                        break;
                    }
                }else if(touchButtonDto.Type == 10){
                    // Type 10 loads a drag prefab, also chosen by buttonId.
                    button = (GameObject)Instantiate(Resources.Load($"Prefab/small/TouchDrag_{touchButtonDto.buttonId}"));
                }else if(touchButtonDto.Type == 11){
                    // Type 11 is a text label: the buttonId column is both the displayed text and,
                    // below, the object's name.
                    button = (GameObject)Instantiate(Resources.Load("Prefab/MapText"));
                    var text = button.transform.FindChild("Text").GetComponent<TextMeshProUGUI>();
                    text.text = touchButtonDto.buttonId;
                }else if(touchButtonDto.Type == -8){
                     button = (GameObject)Instantiate(Resources.Load("Prefab/ArrowButton"));
                }else if(touchButtonDto.Type == -9){
                    button = (GameObject)Instantiate(Resources.Load("Prefab/ArrowButton"));
                    button.transform.localScale = new Vector3(-1f, 1f, 1f);
                }

                // Rows that share a buttonId produce sibling objects with the same name.
                button.name = touchButtonDto.buttonId;

                // In debug mode the plain touch buttons get zero alpha and so are fully
                // transparent; otherwise they keep the prefab's colour.
                if(touchButtonDto.Type == 0 || touchButtonDto.Type == 1 || touchButtonDto.Type == 2 || touchButtonDto.Type == 3 || touchButtonDto.Type == 8 || touchButtonDto.Type == 7){
                    if(TutorialManager.Instance.HasDebugMode()){
                        Image image = button.GetComponent<Image>();
                        image.color = new Color(1,1,1, 0);
                    }
                }else{
                    // Every other type reaches this branch, but only -1 to -4 are tinted; the rest
                    // keep the prefab colour.
                    Image image = button.GetComponent<Image>();
                    switch(touchButtonDto.Type){
                        case -1 :
                            image.color = new Color(0.34901962f, 0.50980395f, 0.5137255f);
                            break;
                        case -2 :
                            image.color = new Color(0.5647059f, 0.54509807f, 0.6431373f);
                            break;
                        case -3 :
                            image.color = new Color(0.30980393f, 0.3647059f, 0.44705883f);
                            break;
                        case -4 :
                            image.color = new Color(0.45490196f, 0.24705882f, 0.28627452f);
                            break;
                    }
                }
                    

                // The DTO is assigned before SetButton is called, and ButtonType is set right
                // after it.
                TouchButton touchButton = button.GetComponent<TouchButton>();
                touchButton.touchButtonDto = touchButtonDto;
                touchButton.SetButton();
                touchButton.ButtonType = touchButtonDto.Type;

                // worldPositionStays false keeps the prefab's local layout relative to this object
                // instead of its world placement.
                button.transform.SetParent(this.transform, false);
        
                // IsReady is raised last, once the button is configured and parented.
                touchButton.IsReady = true;
            }
    }

    // csvを解析
    private List<TouchButtonDto> parseButtonCondition(TextAsset textAsset)
    {
        // csv解析
        string[] lines = textAsset.text.TrimEnd().Split('\n');

        List<TouchButtonDto> touchButtonDtoList = new List<TouchButtonDto>();

        // Every line is parsed, so a blank line within the text fails on reg[1]; a '\r' from CRLF
        // line endings stays on Value.
        for (int i = 0; i < lines.Length; i++)
        {
            // Columns are id, jump label, x, y, height, width, type and value. A row with fewer
            // than eight fields throws IndexOutOfRangeException, and a non-numeric number column
            // throws FormatException.
            string[] reg = lines[i].Split(',');

            TouchButtonDto touchButtonDto = new TouchButtonDto();

            touchButtonDto.buttonId = reg[0];
            touchButtonDto.jumpLabel = reg[1];

            // x and y may list several positions joined by underscores; for example "120_340"
            // gives {120, 340}, while a single value gives a one-element array.
            var xStr = reg[2].Split('_');
            var xs = new int[xStr.Length];

            if( xStr.Length != 1){
                for(int xi = 0; xi < xStr.Length; ++xi){
                    xs[xi] = int.Parse(xStr[xi]);
                }
            }else{
                xs[0] = int.Parse(xStr[0]);
            }
            touchButtonDto.x = xs;

            
            var yStr = reg[3].Split('_');
            var ys = new int[yStr.Length];

            if( yStr.Length != 1){
                for(int yi = 0; yi < yStr.Length; ++yi){
                    ys[yi] = int.Parse(yStr[yi]);
                }
            }else{
                ys[0] = int.Parse(yStr[0]);
            }
            touchButtonDto.y = ys;

            // Column 4 is height and column 5 is width, in that order.
            touchButtonDto.height = int.Parse(reg[4]);
            touchButtonDto.width = int.Parse(reg[5]);
            touchButtonDto.Type = int.Parse(reg[6]);
            touchButtonDto.Value = reg[7];

            touchButtonDtoList.Add(touchButtonDto);
        }
        return touchButtonDtoList;
    }

    /// <summary>
    /// Destroy takes effect at the end of the current frame, so the old children stay under this
    /// transform until then; a rebuild in the same frame exists alongside them for that frame.
    /// </summary>
    public void DeleteButton(){
        foreach (Transform obj in this.gameObject.transform)
        {
            Destroy(obj.gameObject);
        }
    }
}
