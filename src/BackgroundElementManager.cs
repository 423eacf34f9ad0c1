/*
 * Builds and runs the grid of animated background tiles. CreateBackground makes rows×rows copies
 * of the "Prefabs/Level/ChessPiece" prefab, tints them with the color manager's primary color,
 * parents them under the "BackgroundGameObjectsHolder" scene object and records each in two lists.
 * UpdateMe, called once per frame, moves each tile's alpha toward its target.
 * CleanBackgroundPieces destroys the tile objects and empties both lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundElementManager
{
    /// <summary>
    /// Tiles still being animated; backgroundElementGameObjects below holds the objects to destroy
    /// when cleaning.
    /// </summary>
    public List<BackgroundElement> backgroundElements;
    public List<GameObject> backgroundElementGameObjects;

	private GameObject backgroundPiece;
	private GameObject backgroundGameObjectsHolder;
	private GameManager gameManager;

	private float BACKGROUND_APPEAR_TIME_SECS = 0.3f;

	public BackgroundElementManager(GameManager gameManager) {
		this.gameManager = gameManager;

		backgroundElements = new List<BackgroundElement>();
		backgroundElementGameObjects = new List<GameObject>();

		// Both lookups happen once here, so the holder object must exist in the scene when the
		// manager is built.
		backgroundPiece = Resources.Load<GameObject>("Prefabs/Level/ChessPiece");
		backgroundGameObjectsHolder = GameObject.Find("BackgroundGameObjectsHolder");
	}

	// 
	// LISTS CONTROL
	//
	private void AddToElementList(BackgroundElement backgroundElement) {
		backgroundElements.Add(backgroundElement);
		// Init starts the element's repeating target pick, so adding to this list also starts its
		// animation.
		backgroundElement.Init();
	}

    private void AddToElementObjectsList(GameObject backgroundGameObject) {
		backgroundElementGameObjects.Add(backgroundGameObject);
    }

	private void ClearElementsLists() {
		backgroundElements.Clear();
		backgroundElementGameObjects.Clear();
	}

	//
	// UPDATE ANIMATION
	//
	public void UpdateMe () {
		if (backgroundElements.Count > 0) {
			foreach (BackgroundElement backgroundElement in backgroundElements) {
				backgroundElement.lerpColor();
			}
		}
	}

	//
	// DELETION
	//
	public void RemoveBackgroundElement(BackgroundElement backgroundElement) {
		// Removes the tile from animation only; its object stays listed and is destroyed by the
		// next CleanBackgroundPieces.
		backgroundElements.Remove(backgroundElement);
	}

	public void RemoveFromBackgroundGameObjectsList(GameObject gameObject) {
		// Destroys the object only; the list itself is emptied by ClearElementsLists.
		UnityEngine.Object.Destroy(gameObject);
    }

	public void CleanBackgroundPieces() {
		// Safe to enumerate here because destroying does not change the list.
		foreach (GameObject gameObject in backgroundElementGameObjects) {
			RemoveFromBackgroundGameObjectsList(gameObject);
		}
		ClearElementsLists();
	}
	
	//
	// CREATION
	//
	public IEnumerator CreateBackground(int rows) {
		// With rows = 4 this builds 16 tiles.
		float bgElementCount = rows * rows;
		float timePerElement = BACKGROUND_APPEAR_TIME_SECS / bgElementCount;
		float lastTimeCheckPoint = Time.realtimeSinceStartup;

		for (int i = 0; i < rows; i++) {
			for (int j = 0; j < rows; j++) {
				// Column j goes along x and row i along y, one world unit apart, so the grid
				// starts at the origin.
				GameObject go = UnityEngine.Object.Instantiate(backgroundPiece, new Vector2(j, i), Quaternion.identity);
				SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
				Color color = gameManager.colorManager.PrimaryColor();
				// Alpha 0 is replaced right away when Init sets the initial alpha; only the
				// primary color's red, green and blue last.
				spriteRenderer.color = new Color(color.r, color.g, color.b, 0);
				go.transform.parent = backgroundGameObjectsHolder.transform;
				AddToElementList(go.GetComponent<BackgroundElement>());
				AddToElementObjectsList(go);
			}
		}
		// All tiles are created in the same frame; the coroutine waits once, for the end of that
		// frame.
		yield return new WaitForEndOfFrame();
	}
}
