/*
 * On start, wraps the Inspector-set colour array in a serializable holder and writes it as JSON
 * into the project's Resources folder, replacing that file.
 */
using UnityEngine;

public class ColorHolderToJson{
    public Color[] colors;

}
public class ColorHolder : MonoBehaviour {
    
    public Color[] colorPack;
    
    private void Start()
    {
        ColorHolderToJson config = new ColorHolderToJson();
        config.colors = colorPack;
        System.IO.File.WriteAllText(Application.dataPath + "/Resources/colors.json", JsonUtility.ToJson(config));
    }


}
