using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pack's button: opens the pack's level grid unless it is locked.
/// </summary>
public class PackButton : MonoBehaviour
{
    public int packId;
    public bool locked;

    public void Init(int packId, bool locked)
    {
        this.packId = packId;
        this.locked = locked;
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        if (!locked)
        {
            GameManager.GetInstance().soundManager.PlayUITouch();
            PackSelection.packsScript.OpenPack(packId);
        }
    }
}
