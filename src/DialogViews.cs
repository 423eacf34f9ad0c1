/*
 * Builds and drives a modal popup: a half-transparent black backdrop the size of the canvas, with
 * a centred inner panel, a scale animator and a close button. CreateWithinCanvas makes the
 * objects, and the constructor hides the close button, positions it and wires it to hide the
 * dialog and then run the optional cancel action. Show and Hide run coroutines on the
 * MonoBehaviour given to SetMonobehavior, so it must be set before either is called. Every resize
 * moves the close button again so it stays on the inner panel's corner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

// Wrapper for the popup dialog area. Contains a border region that is shadowed and an inner panel that has the actual popup.

public class DialogViews
{
	private GameObject _panel;
	private GameObject _innerPanel;
	private GameObject _closeButton;
	
	private MonoBehaviour _monoBehavior;

	private UnityAction _cancelListener;
	
	public DialogViews(GameObject panel, GameObject innerPanel, GameObject closeButton)
	{
		this._panel = panel;
		this._innerPanel = innerPanel;
		this._closeButton = closeButton;
		
		// The close button starts hidden; SetCancelable(true) makes it visible again.
		this._closeButton.SetActive (false);
		
		PositionCloseButton();
		
		SetupCloseButtonListeners();
	}
	
	public static DialogViews CreateWithinCanvas(Transform canvasTransform, string dialogId)
	{
		RectTransform canvasRectTransform = canvasTransform.GetComponent<RectTransform>();
		
		// Panel
		GameObject panelGo = new GameObject();
		panelGo.name = dialogId;
		panelGo.tag = "NotChange";
		panelGo.layer = LayerMask.NameToLayer("UI"); 
		panelGo.transform.parent = canvasTransform;
		
		RectTransform panelRectTransform = panelGo.AddComponent<RectTransform>();
		panelRectTransform.localScale = Vector3.one;
		panelRectTransform.localPosition = Vector3.zero;
		panelRectTransform.sizeDelta = canvasRectTransform.sizeDelta;
		
		Image panelImage = panelGo.AddComponent<Image>();
		panelImage.color = new Color(0f, 0f, 0f, 0.5f);
		
		// The border is 4% of the canvas width on every side: on a canvas 1080 wide it is 43.2, so
		// the inner panel is 993.6 wide and 86.4 shorter than the canvas.
		float border = 0.04f * panelRectTransform.sizeDelta.x;
		
		// Inner panel
		GameObject innerPanelGo = new GameObject();
		innerPanelGo.name = "inner_panel";
		innerPanelGo.tag = "Buttons";
		innerPanelGo.transform.parent = panelGo.transform;
		
		RectTransform innerPanelRectTransform = innerPanelGo.AddComponent<RectTransform>();
		innerPanelRectTransform.localScale = Vector3.one;
		innerPanelRectTransform.localPosition = Vector3.zero;
		innerPanelRectTransform.sizeDelta = canvasRectTransform.sizeDelta - new Vector2(2 * border, 2 * border);
		
		Image innerPanelImage = innerPanelGo.AddComponent<Image>();

		Animator anim = innerPanelGo.AddComponent<Animator>();
		// Show plays the "Open" state and Hide plays "Close", so this controller must contain
		// both.
		anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Prefabs/Anims/Panel_Scale_In");
		GameObject closeBtn = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/Menu/ClosePanel"),
		                                           Vector3.zero, Quaternion.identity);
		// Passing false keeps the prefab's local values under the inner panel instead of keeping
		// its world placement.
		closeBtn.transform.SetParent (innerPanelGo.transform, false);
		return new DialogViews (panelGo, innerPanelGo, closeBtn);
	}
	
	public void SetSize(Vector2 size)
	{
		this._innerPanel.GetComponent<RectTransform>().sizeDelta = size;
		
		PositionCloseButton();
	}
	
	public void SetSizeFromMargins(Vector2 margins)
	{
		Vector2 overallSize = _panel.GetComponent<RectTransform>().sizeDelta;
		
		// Margins are fractions of the backdrop size: margins (0.1, 0.2) on 1000 by 2000 give an
		// inner panel of 900 by 1600.
		Vector2 scale = Vector2.one - margins;
		
		Vector2 size = new Vector2 (overallSize.x * scale.x, overallSize.y * scale.y);
		_innerPanel.GetComponent<RectTransform>().sizeDelta = size;
		
		PositionCloseButton();
	}
	
	public void SetCancelable(bool isCancelable)
	{
		this._closeButton.SetActive(isCancelable);
		PositionCloseButton();
	}
	
	private void PositionCloseButton()
	{
		Vector2 size = _innerPanel.GetComponent<RectTransform> ().sizeDelta;
		
		// Half the inner size puts the button on the top-right corner, given the default centre
		// pivot of a new RectTransform.
		this._closeButton.transform.localPosition = new Vector3(size.x / 2, size.y / 2);
		this._closeButton.transform.localScale = Vector3.one;
	}
	
	private void SetupCloseButtonListeners()
	{
		this._closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
		// Hide starts before the cancel action runs, and a null action is skipped.
		this._closeButton.GetComponent<Button>().onClick.AddListener (delegate {
			Hide ();
			if (this._cancelListener != null)
				this._cancelListener.Invoke();
		});
	}
	
	public void SetOnCancelListener(UnityAction cancelListener)
	{
		this._cancelListener = cancelListener;
	}
	
	public void SetMonobehavior(MonoBehaviour monoBehavior)
	{
		this._monoBehavior = monoBehavior;
	}
	
	public RectTransform GetDialogRectTransform()
	{
		return _innerPanel.GetComponent<RectTransform>();
	}

	public Transform GetDialogTransform()
	{
		return _innerPanel.transform;
	}

	public void Show()
	{
		this._panel.SetActive(true);
		// The backdrop fades from transparent to alpha 0.6 while the inner panel plays Open; it is
		// activated first so the animation can play.
		this._monoBehavior.StartCoroutine (
			FadeImageColor.fadeIn(_panel.GetComponent<Image>(), 0.6f));
		
		this._innerPanel.GetComponent<Animator>().Play("Open");
	}
	
	public void Hide()
	{
		this._monoBehavior.StartCoroutine (
			FadeImageColor.fadeOut(_panel.GetComponent<Image>(), 0.6f));

		// Both coroutines run together: the backdrop fades from 0.6 to transparent over 0.3 s,
		// while the inner panel plays Close and is deactivated only after the wait.
		this._monoBehavior.StartCoroutine (HidePanelCoroutine());
	}
	
	public void HideImmediately()
	{
		// This skips both animations and needs no MonoBehaviour, so it works before
		// SetMonobehavior is called.
		this._panel.SetActive(false);
	}
	
	IEnumerator HidePanelCoroutine()
	{
		this._innerPanel.GetComponent<Animator>().Play("Close");

		// The backdrop stays active during this wait so the Close animation stays visible before
		// it is switched off.
		yield return new WaitForSeconds(0.666f);

		this._panel.SetActive(false);
	}
}
