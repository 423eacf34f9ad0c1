/*
 * Rebuilds the level-selection UI each time Init runs. Buttons left under packs and contentNiveis
 * are destroyed, then one PackButton is made per pack, locked when its first level lies past
 * UnlockedLevel. A pack button's click reaches OpenPack through the static packsScript, and
 * OpenPack hides the pack list and fills contentNiveis with that pack's LevelButtons. CreateButton
 * is the shared step that instantiates a prefab under a parent, labels it and darkens it when
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level selection screens: a button for each pack under packs, and a pack's ten levels as
/// buttons under contentNiveis. Packs and levels beyond the unlocked level are locked.
/// </summary>
public class PackSelection : MonoBehaviour
{
    /// <summary>
    /// Set by Init. PackButton calls OpenPack through it, so it is null until Init has run.
    /// </summary>
    public static PackSelection packsScript;

    public static Color LOCKED_COLOR = new Color(0.2f, 0.2f, 0.2f);

    /// <summary>
    /// True while a pack's level grid is showing.
    /// </summary>
    public bool niveis;
    public GameObject packs;
    public Transform contentNiveis;

    public GameObject packButtonPrefab;
    public GameObject levelButtonPrefab;

    public void Init()
    {
        packsScript = this;
        niveis = false;
        foreach (Transform packButton in packs.transform)
        {
            Destroy(packButton.gameObject);
        }
        foreach (Transform levelButton in contentNiveis)
        {
            Destroy(levelButton.gameObject);
        }
        packs.SetActive(true);
        contentNiveis.gameObject.SetActive(false);

        GameManager gameManager = GameManager.GetInstance();
        for (int packId = 0; packId < gameManager.nPacks; packId++)
        {
            // Pack p starts at level p * 10. With UnlockedLevel 12, packs 0 and 1 are open and
            // pack 2 is locked.
            bool locked = packId * 10 > gameManager.playerData.UnlockedLevel;
            CreateButton(packButtonPrefab, packs.transform, "PACK " + (packId + 1), locked).GetComponent<PackButton>().Init(packId, locked);
        }
    }

    public void OpenPack(int packId)
    {
        GameManager gameManager = GameManager.GetInstance();
        packs.SetActive(false);
        contentNiveis.gameObject.SetActive(true);
        // The Count bound trims a last, partial pack: with 25 levels, pack 2 shows only levels 20
        // to 24.
        for (int level = packId * 10; level < packId * 10 + 10 && level < gameManager.levelPackLoader.levelNames.Count; level++)
        {
            bool locked = level > gameManager.playerData.UnlockedLevel;
            CreateButton(levelButtonPrefab, contentNiveis, (level + 1).ToString(), locked).GetComponent<LevelButton>().Init(level, locked);
        }
        niveis = true;
        gameManager.screens = GameManager.Screens.levelSelection;
        gameManager.colorManager.SetColors();
    }

    private GameObject CreateButton(GameObject prefab, Transform parent, string label, bool locked)
    {
        GameObject button = Instantiate(prefab);
        button.transform.SetParent(parent, false);
        button.GetComponentInChildren<Text>().text = label;
        if (locked)
        {
            button.GetComponent<Image>().color = LOCKED_COLOR;
        }
        return button;
    }
}
