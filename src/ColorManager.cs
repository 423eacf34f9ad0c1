/*
 * Colours the scene from per-level colour lists held by the level pack loader, choosing entries by
 * the player's current level. SetColors applies them at once. UpdateColors fades from the last
 * applied colours to the new ones in a coroutine hosted on the MonoBehaviour passed in. Every
 * application scans the whole scene for images, texts and tagged sprites, and records the colours
 * it used as the starting point for the next fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorManager{
    PlayerData _playerData;
    LevelPackLoader _lvlPackLoader;

    /// <summary>
    /// Hosts the fade coroutine, since this class is not a MonoBehaviour.
    /// </summary>
    private MonoBehaviour mono;
    private Coroutine lerpCoroutine;
    /// <summary>
    /// The last colours applied to the scene, which a fade starts from. Before any colours are
    /// applied they hold the default Color value, so the first fade starts from transparent black.
    /// </summary>
    public Color currentPrimaryColor;
    public Color currentSecundaryColor;
    public ColorManager (PlayerData playerData, MonoBehaviour mono, LevelPackLoader lvlPackLoader)
    {
        this.mono = mono;
        LvlPackLoader = lvlPackLoader;
        PlayerData = playerData;
    }

    public PlayerData PlayerData
    {
        get
        {
            return _playerData;
        }

        set
        {
            _playerData = value;
        }
    }

    public LevelPackLoader LvlPackLoader
    {
        get
        {
            return _lvlPackLoader;
        }

        set
        {
            _lvlPackLoader = value;
        }
    }

    /// <summary>
    /// Both lists need an entry for every level index; a CurrentLevel past the end throws from the
    /// list indexer.
    /// </summary>
    public Color PrimaryColor(){

        return _lvlPackLoader.colorPrimaryPack[_playerData.CurrentLevel];

    }


   public Color SecundaryColor(){
  
        return _lvlPackLoader.colorSecundaryPack[_playerData.CurrentLevel];
    }

   
   
    /// <summary>
    /// Stopping the running fade first keeps two fades from writing the scene in turn. The new fade
    /// starts from whatever colours the stopped one last applied.
    /// </summary>
    public void UpdateColors()
   {
        if (lerpCoroutine != null)
        {
            mono.StopCoroutine(lerpCoroutine);
        }
        lerpCoroutine = mono.StartCoroutine(LerpColors());
    
    }
   public void SetColors()
   {
        SetColorForAllObjects( PrimaryColor(),  SecundaryColor());
   }
  


   



    /// <summary>
    /// Sets the camera background, then every Image, Text and touchable sprite in the scene. For
    /// images the first matching rule wins. Tags Image, ProgressBarFill and Logo get the secondary
    /// colour. ProgressBar and the object named Panel_Buy get the primary colour. Buttons get the
    /// primary colour unless locked, NotChange is left alone, and any other image gets the primary
    /// colour.
    /// </summary>
    public void SetColorForAllObjects(Color primaryColor, Color secundaryColor)
    {
        Camera.main.backgroundColor = secundaryColor;
        Image[] allImages = GameObject.FindObjectsOfType<Image>();
        foreach (Image image in allImages)
        {
            if (image.gameObject.tag == "Image") { image.color = secundaryColor; }
            else if (image.gameObject.tag == "ProgressBar") { image.color = primaryColor; }
            else if (image.gameObject.tag == "ProgressBarFill") { image.color = secundaryColor; }
            else if (image.gameObject.tag == "Logo") { image.color = secundaryColor; }
			else if (image.gameObject.name == "Panel_Buy") { image.color = primaryColor; }
            else if (image.gameObject.tag == "Buttons")
            {
                // Quick Fix for the Black locked Buttons
                bool isPackButton = image.gameObject.GetComponent<PackButton>() && image.gameObject.GetComponent<PackButton>().locked;
                // A button whose PackButton or LevelButton is locked keeps its current colour.
                bool isLevelButton = image.gameObject.GetComponent<LevelButton>() && image.gameObject.GetComponent<LevelButton>().locked;
                if (!isPackButton && !isLevelButton)
                {
                    image.color = primaryColor;

                }

            }
            else if (image.gameObject.tag != "NotChange")
            {
                image.color = primaryColor;
            }
        }
        // All texts get the secondary colour first, then texts tagged TextOut are overwritten with
        // the primary colour, so this order matters.
        Text[] allTexts = GameObject.FindObjectsOfType<Text>();
        foreach (Text text in allTexts)
        {
            text.color = secundaryColor;
        }
        GameObject[] outTextObj;
        outTextObj = GameObject.FindGameObjectsWithTag("TextOut");
        Text[] outTxt = new Text[outTextObj.Length];
        for (int i = 0; i < outTextObj.Length; i++)
        {
            outTxt[i] = outTextObj[i].GetComponent<Text>();
        }
        foreach (Text text in outTxt)
        {
            text.color = primaryColor;
        }
        SpriteRenderer[] allSpriteRenderers = GameObject.FindObjectsOfType<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in allSpriteRenderers)
        {
            // Each touchable sprite needs a TextMesh among its children.
            if (spriteRenderer.gameObject.tag == "touchable") {
                spriteRenderer.color = primaryColor;
                spriteRenderer.gameObject.GetComponentInChildren<TextMesh>().color = secundaryColor;

            }

        }
        // Stored last, so the next fade starts from what was actually applied, including values
        // from partway through a fade.
        currentPrimaryColor = primaryColor;
        currentSecundaryColor = secundaryColor;
    }
    /// <summary>
    /// Colours one touchable or warp sprite with the current level's colours at once, without a
    /// fade or a scene scan.
    /// </summary>
    public void SetColorForObjectsOFLevel(SpriteRenderer spriteRenderer)
    {
        if (spriteRenderer.gameObject.tag == "touchable" || spriteRenderer.gameObject.tag == "warp")
        {
            spriteRenderer.color = PrimaryColor();
            spriteRenderer.gameObject.GetComponentInChildren<TextMesh>().color = SecundaryColor();
        }  
    }
   

   

   

    /// <summary>
    /// The target colours are read once at the start, so a level change during a fade needs another
    /// UpdateColors call.
    /// </summary>
    public IEnumerator LerpColors()
    {
        Color fromPrimaryColor = currentPrimaryColor;
        Color fromSecundaryColor = currentSecundaryColor;
        Color nextColorPrimary = PrimaryColor();
        Color nextColorSecundary = SecundaryColor();
        float time = 0.0f;
        // Time grows by 0.03 per frame, but Color.Lerp clamps it to 1. The colours therefore reach
        // the target after about 34 frames, and the remaining steps up to 2 repeat the target, for
        // about 67 frames in all.
        while (time <= 2f)
        {
            SetColorForAllObjects(Color.Lerp(fromPrimaryColor, nextColorPrimary, time), Color.Lerp(fromSecundaryColor, nextColorSecundary, time));
            time += 0.03f;
            yield return new WaitForEndOfFrame();
        }
        // The final call sets the exact target colours whatever rounding has built up in time.
        SetColorForAllObjects(nextColorPrimary, nextColorSecundary);
    }
}
