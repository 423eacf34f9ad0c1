/*
 * Base component for numbered puzzle boxes. Init stores a number and shows it in the text mesh.
 * The virtual Extend, ExtendBox, Preview and PreviewFunc members do nothing here, for subclasses
 * to override. ReplaceThisToExtensionBlock switches between an active box and an inert block by
 * toggling the collider, this component and the object's tag.
 */
using UnityEngine;
using System.Collections;


public class Box : MonoBehaviour {

	[HideInInspector]
	public GameManager gameManager;

	public int extendBox;
	public Transform prefabBox;
	public TextMesh text;

	/// <summary>
	/// Keeps the object's own tag so it can be put back after the object was retagged "Blocks".
	/// </summary>
	public string tag;

	public bool DidExtension = false;
	public bool finishedLevel = false;
	public GameObject previewCircle;

	private Color32 color;
	[HideInInspector]
	public Vector3 dirAux;

	void Awake() {
		// Read in Awake, before anything retags the object.
		tag = this.gameObject.tag;
	}

	public void Initialize()
	{
		color = GetComponent<SpriteRenderer>().color;
		gameManager = GameManager.GetInstance ();
		tag = this.gameObject.tag;
	}

	public void Init (int id){

		extendBox = id;
		text.text = id.ToString ();

	}

	public virtual void Extend(Vector3 dir) 
	{
	}

	public virtual IEnumerator ExtendBox(Vector3 dir)
	{
		yield return null;
	}

	public void OnEnable()
	{
		// Each time the component is enabled it is switched back to an active box.
		ReplaceThisToExtensionBlock(true);
	}

	public void ReplaceThisToExtensionBlock(bool enable) {
		// DidExtension is true exactly while the box is in its inert block state.
		DidExtension = !enable;
		GetComponent<BoxCollider2D>().enabled = enable;
		// Re-enabling through enabled = true triggers OnEnable, which calls this method again with
		// true.
		enabled = enable;
		if (enable) {
			gameObject.tag = tag;
		}else
			gameObject.tag = "Blocks";
	}

	public void DisableText(bool enable)
	{
		text.gameObject.SetActive(enable);
	}

	public virtual void Preview()
	{
	}

	public virtual IEnumerator PreviewFunc(Vector3 dir)
	{
		yield return null;
	}
}
