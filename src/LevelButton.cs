using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's button: plays the level, as the play button plays the unlocked one, unless it is locked.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public int level;
    public bool locked;

    public void Init(int level, bool locked)
    {
        this.level = level;
        this.locked = locked;
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        if (!locked)
        {
            GameManager gameManager = GameManager.GetInstance();
            gameManager.soundManager.PlayUITouch();
            gameManager.StartCoroutine(gameManager.uiButtons.PlayLevel(level));
        }
    }
}
