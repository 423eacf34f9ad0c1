/*
 * Acts as a live colour editor. Every updateTime seconds it writes the primary and secondary
 * colour lists into each level_packs_N JSON file under the project's Resources folder. While the
 * game is playing it also spreads those colours over the running per-level colour lists, and
 * repaints the scene when the current level's colour has changed.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;


public class ColorPicker : MonoBehaviour{
    public float updateTime;
    public List<Color> primaryColor = new List<Color>();
    public List<Color> secundaryColor = new List<Color>();

    public LevelPack LoadLevelPackConfig(int packCount)
    {
        string levelPackData = Resources.Load<TextAsset>("level_packs_" + packCount).ToString();
        LevelPack levelPackObj = JsonUtility.FromJson<LevelPack>(levelPackData);
        return levelPackObj;
    }
    /// <summary>
    /// Counts packs from level_packs_0 up to the first missing index, so a gap in the numbering
    /// ends the count.
    /// </summary>
    public int GetPacksCount()
    {
        int i = 0;
        while (Resources.Load("level_packs_" + i))
        {
            i++;
        }

        return i;
    }
    // Start is called before the first frame update
    void Start(){
        // The first call comes after updateTime seconds and then repeats at that interval.
        InvokeRepeating("UpdateColors", updateTime, updateTime);
    }

    public void SaveColorsInList()
    {
        for (int i = 0; i < GetPacksCount(); i++)
        {
            primaryColor.Add(LoadLevelPackConfig(i).colorPrimaryPack);
            secundaryColor.Add(LoadLevelPackConfig(i).colorSecundaryPack);
        }
    }

    public void SaveSameColorsOnList()
    {

        // The loader then holds these same List objects, so later edits to this component's lists
        // show up in it.
        GameManager.GetInstance().levelPackLoader.colorPrimaryPack = primaryColor;

        GameManager.GetInstance().levelPackLoader.colorSecundaryPack = secundaryColor;
    }

    public void SaveColorOnPacks()
    {
        // primaryColor and secundaryColor need at least one entry per pack.
        for (int i = 0; i < GetPacksCount(); i++)
        {
            LevelPack pack = LoadLevelPackConfig(i);
            pack.colorPrimaryPack = primaryColor[i];
            pack.colorSecundaryPack = secundaryColor[i];
            System.IO.File.WriteAllText(Application.dataPath + "/Resources/level_packs_" + i +".json", JsonUtility.ToJson(pack));
       
        }
      if (Application.isPlaying) {
            // count starts at -1 and rises at levels 0, 10, 20 and so on, so each run of ten
            // levels takes one pack's colours; level 13, for example, gets entry 1.
            var count = -1;


            for (int j = 0; j < GameManager.GetInstance().colorManager.LvlPackLoader.colorPrimaryPack.Count; j++)
            {

                if (j % 10 == 0)
                {
                    count++;
                }

                GameManager.GetInstance().colorManager.LvlPackLoader.colorPrimaryPack[j] = primaryColor[count];
                GameManager.GetInstance().colorManager.LvlPackLoader.colorSecundaryPack[j] = secundaryColor[count];



            }
        }

    }
    public void UpdateColors()
    {
        SaveColorOnPacks();
        // Repaints at once, without a fade, and only when the current level's primary colour
        // differs from the last one applied.
        if (!GameManager.GetInstance().colorManager.currentPrimaryColor.Equals(GameManager.GetInstance().colorManager.PrimaryColor()))
        {
            GameManager.GetInstance().colorManager.SetColorForAllObjects(GameManager.GetInstance().colorManager.PrimaryColor(), GameManager.GetInstance().colorManager.SecundaryColor());
        }
       

    }
   
}
