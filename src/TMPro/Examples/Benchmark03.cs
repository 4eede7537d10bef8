/*
 * Spawns NumberOfNPC text objects at the world origin when the scene starts, each showing an
 * opaque yellow "@" at font size 96, centred on its position. SpawnType picks the component: 0
 * builds TextMeshPro objects, and any other value builds legacy TextMesh objects drawn with
 * TheFont.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int NumberOfNPC = 12;
        public Font TheFont;
        public int SpawnType;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            // A zero or negative NumberOfNPC spawns nothing; every object shares one position, so
            // all of them overlap.
            for (int i = 0; i < NumberOfNPC; i++)
            {

                // Any nonzero value, negative included, takes the TextMesh branch.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    // Set Properties
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // Set Properties

                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    // TheFont must be assigned whenever SpawnType is nonzero, because its material
                    // is read just above.
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
