/*
 * Watches mouse presses for taps on 2D colliders tagged Konami and builds a string from the digits
 * in their names, resetting the string on any other tap. Create places the component on a new
 * GameObject and injects PlayerData and GameManager. Start then sets the target sequence and
 * caches the tagged objects. When the collected digits equal the target and fewer than 97 levels
 * are unlocked, UnlockedLevel becomes 97 and the progress bar is refreshed.
 */
using UnityEngine;

public class KonamiManager : MonoBehaviour
{
    private PlayerData _playerData;

    private GameManager _gameManager;
    //konami code
    public string konamiSequence;

    private string konamiCorrectSequence;

    private GameObject[] konamiObjects;

    public PlayerData PlayerData {
        get {
            return _playerData;
        }
        set {
            _playerData = value;
        }
    }

    public GameManager GameManager
    {
        get
        {
            return _gameManager;
        }
        set
        {
            _gameManager = value;
        }
    }

    public static KonamiManager Create(PlayerData playerData, GameManager gameManager)
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "KonamiManager";
        KonamiManager manager = gameObject.AddComponent<KonamiManager>();
        manager.GameManager = gameManager;
        manager.PlayerData = playerData;
        return manager;
    }

    // Start is called before the first frame update
    void Start()
    {
        this.konamiSequence = string.Empty;
        this.konamiCorrectSequence = "132122331";
        // FindGameObjectsWithTag returns only active objects, so objects that are inactive at
        // Start are never toggled by OnOffKonamiObjects.
        konamiObjects = GameObject.FindGameObjectsWithTag("Konami");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CheckTouch(Input.mousePosition);
        }
    }

    void GetNumberForKonamiSequence(string nameOfKonamiObject)
    {
        for(var i = 0; i < nameOfKonamiObject.Length; i++)
        {
            if(char.IsDigit(nameOfKonamiObject[i]))
            {
                this.konamiSequence += nameOfKonamiObject[i];
            }
        }
    }

    //Event of touch
    void CheckTouch(Vector3 touchPosition)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(touchPosition);
        Collider2D hit = Physics2D.OverlapPoint(worldPos);

        if (hit != null && hit.tag == "Konami")
        {
            CheckKonamiSequenceCapacity(hit.name);
            Debug.Log(this.konamiSequence);
        }
        else
        {
            this.konamiSequence = string.Empty;
        }
        // The match check runs after every tap, including taps that reset the string.
        CheckIsTheRightSequence();
    }

    void CheckKonamiSequenceCapacity(string nameOfKonamiObject)
    {
        // Works as a sliding window: a 9-character string loses its first character before the
        // next digits are added. Names with a single digit therefore keep it at 9 characters, the
        // length of the target.
        if (this.konamiSequence.Length > 8) { this.konamiSequence = this.konamiSequence.Remove(0, 1); }
        GetNumberForKonamiSequence(nameOfKonamiObject);
    }

    void CheckIsTheRightSequence()
    {
        if(this.konamiSequence == this.konamiCorrectSequence && this._playerData.UnlockedLevel < 97)
        {
            this._playerData.UnlockedLevel = 97;
            this._gameManager.UpdateFillAndText();
        }
    }

    public void OnOffKonamiObjects()
    {
        foreach (var konamiObject in konamiObjects)
        {
            if (konamiObject.activeSelf)
            {
                konamiObject.SetActive(false);
            }
            else
            {
                konamiObject.SetActive(true);
            }
        }
    }
}
