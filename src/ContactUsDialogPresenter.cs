/*
 * Builds a contact dialog under the scene object named "Canvas" and connects its three action
 * buttons and its close button to actions and analytics logging. Create builds the private view
 * class, which lays out a title and three stacked buttons on a DialogViews popup. It then attaches
 * the presenter as a component on the title object and registers it with the popup so the popup
 * can run its coroutines. Show must come after Create: it reveals the popup, replaces every
 * button's handler and logs that the dialog was shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ContactUsDialogPresenter : MonoBehaviour
{
	private ContactUsDialogViews _contactUsDialogViews { get; set; }
	
	private Analytics _analytics { get; set; }

	/// <summary>
	/// The order matters: the views are built first, with the panel already hidden, then the
	/// presenter is added as a component, and only after that are its two fields filled, because
	/// AddPresenter returns a new component with neither field set.
	/// </summary>
	public static ContactUsDialogPresenter Create(Analytics analytics)
	{
		Transform canvasTransform = GameObject.Find ("Canvas").transform;

		ContactUsDialogViews contactUsDialogViews = ContactUsDialogViews.CreateWithinCanvas(canvasTransform);

		ContactUsDialogPresenter contactUsDialogPresenter = contactUsDialogViews.AddPresenter();
		contactUsDialogPresenter._contactUsDialogViews = contactUsDialogViews;
		contactUsDialogPresenter._analytics = analytics;
		return contactUsDialogPresenter;
	}

	public void Show()
	{
		this._contactUsDialogViews.ShowPanel ();
		// Each listener setter clears the button's old handlers before adding the new one, so
		// calling Show again leaves one handler per button instead of stacking duplicates.
		this._contactUsDialogViews.SetOnRateClickListener (delegate() {
			ReviewUtil.DoReview();
			// Each button action hides the panel with its fade and Close animation before logging
			// its own analytics event.
			_contactUsDialogViews.HidePanel();
			_analytics.LogContactUsReview();
		});
		this._contactUsDialogViews.SetOnTwitterClickListener (delegate() {
			Application.OpenURL("https://twitter.com/examplepuzzlegame");
			_contactUsDialogViews.HidePanel();
			_analytics.LogContactUsTwitter();
		});
		this._contactUsDialogViews.SetOnEmailClickListener (delegate() {
			Application.OpenURL("mailto:support@game.example?subject=ZHED");
			_contactUsDialogViews.HidePanel();
			_analytics.LogContactUsEmail();
		});
		// This runs after the close button has already started hiding the panel, so it only logs;
		// setting it again replaces any earlier cancel action.
		this._contactUsDialogViews.SetOnCancelListener (delegate() {
			_analytics.LogContactUsCancelDialog();
		});

		_analytics.LogContactUsShowDialog();
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Holds the built UI objects for the dialog and offers show, hide and listener setters; being
	/// private, it is created and used only by the presenter.
	/// </summary>
	private class ContactUsDialogViews
	{
		private DialogViews _dialogViews;
		private GameObject _title;
		private GameObject _reviewButton;
		private GameObject _twtrButton;
		private GameObject _emailButton;

		public ContactUsDialogViews(DialogViews dialogViews, GameObject title,	GameObject reviewButton, GameObject twtrButton, GameObject emailButton)
		{
			this._dialogViews = dialogViews;
			this._title = title;
			this._reviewButton = reviewButton;
			this._twtrButton = twtrButton;
			this._emailButton = emailButton;
			// The backdrop is created active, so it is switched off here without animation; the
			// first ShowPanel turns it back on.
			this._dialogViews.HideImmediately ();
		}

		public static ContactUsDialogViews CreateWithinCanvas(Transform canvas)
		{
			DialogViews dialogViews = DialogViews.CreateWithinCanvas(canvas, "contact_us_panel");

			// Enabling cancel reactivates the close button; SetSize then makes the inner panel 600
			// by 800 and moves the close button to that new size's corner.
			dialogViews.SetCancelable(true);
			dialogViews.SetSize(new Vector2(600, 800));

			RectTransform rectDialog = dialogViews.GetDialogRectTransform();
			Transform dialog = dialogViews.GetDialogTransform();
			
			GameObject title = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTitle"),
			                                 Vector3.zero, Quaternion.identity);
			
			// The title size comes from the inner panel: with 600 by 800 the height is 800/3*0.8 =
			// 213, the width 480, and the centre 400 - 26.67 = 373, near the top edge; the int
			// casts truncate.
			int titleHeight = (int)((rectDialog.sizeDelta.y / 3)*.80);
			int titleWidth = (int)(rectDialog.sizeDelta.x * .80);
			int titleYPos = (int)((rectDialog.sizeDelta.y / 2) - ((rectDialog.sizeDelta.y / 3) * .10));
			
			// Assigning parent keeps the world transform, so the local position and scale are set
			// again right after.
			title.transform.parent = dialog;
			title.GetComponent<RectTransform>().localPosition = new Vector3(0, titleYPos, 0);
			title.GetComponent<RectTransform>().localScale = Vector3.one;
			title.GetComponent<RectTransform>().sizeDelta = new Vector2(titleWidth, titleHeight);
			title.GetComponent<Text>().text = "Leave us a review, we reply everyday. " +
				"You can also tweet or email us.";

			// First button row: 400 - (800/3)*1.1 = 106.67, truncated to 106 for an 800 high
			// dialog.
			int yLevel = (int)((rectDialog.sizeDelta.y / 2) - ((rectDialog.sizeDelta.y / 3) * 1.1));

			GameObject reviewButton = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTextOnlyButton"),
			                                  Vector3.zero, Quaternion.identity);
			
			reviewButton.transform.parent = dialog;
			reviewButton.GetComponent<RectTransform>().localPosition = new Vector3(0, yLevel, 0);
			reviewButton.GetComponent<RectTransform>().localScale = Vector3.one;
			reviewButton.transform.Find ("Label").GetComponent<Text> ().text = "Review game";
			// Each next button sits 1.2 times the prefab's height lower, leaving a gap of a fifth
			// of a button.
			yLevel -= (int)(reviewButton.GetComponent<RectTransform> ().sizeDelta.y*1.2);


			GameObject twtrButton = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTextOnlyButton"),
			                                         Vector3.zero, Quaternion.identity);
			
			twtrButton.transform.parent = dialog;
			twtrButton.GetComponent<RectTransform>().localPosition = new Vector3(0, yLevel, 0);
			twtrButton.GetComponent<RectTransform>().localScale = Vector3.one;
			twtrButton.transform.Find ("Label").GetComponent<Text> ().text = "Twitter (@ExamplePuzzleGame)";
			yLevel -= (int)(twtrButton.GetComponent<RectTransform> ().sizeDelta.y*1.2);

			GameObject emailButton = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTextOnlyButton"),
			                                      Vector3.zero, Quaternion.identity);
			
			emailButton.transform.parent = dialog;
			emailButton.GetComponent<RectTransform>().localPosition = new Vector3(0, yLevel, 0);
			emailButton.GetComponent<RectTransform>().localScale = Vector3.one;
			emailButton.transform.Find ("Label").GetComponent<Text> ().text = "Email (support@game.example)";
			yLevel -= (int)(emailButton.GetComponent<RectTransform> ().sizeDelta.y * 1.2);
			
			return new ContactUsDialogViews (dialogViews, title, reviewButton, twtrButton, emailButton);
		}

		public ContactUsDialogPresenter AddPresenter()
		{
			// The presenter is registered with DialogViews because Show and Hide start their
			// coroutines on it; before this call those methods would have no MonoBehaviour to run
			// on.
			ContactUsDialogPresenter result = this._title.AddComponent<ContactUsDialogPresenter>();
			this._dialogViews.SetMonobehavior(result);
			return result;
		}

		public void ShowPanel()
		{
			this._dialogViews.Show ();
		}

		public void HidePanel()
		{
			this._dialogViews.Hide ();
		}
		
		public void SetOnRateClickListener(UnityAction clickListener)
		{
			this._reviewButton.GetComponent<Button>().onClick.RemoveAllListeners();
			this._reviewButton.GetComponent<Button>().onClick.AddListener(clickListener);
		}

		public void SetOnTwitterClickListener(UnityAction clickListener)
		{
			this._twtrButton.GetComponent<Button>().onClick.RemoveAllListeners();
			this._twtrButton.GetComponent<Button>().onClick.AddListener(clickListener);
		}

		public void SetOnEmailClickListener(UnityAction clickListener)
		{
			this._emailButton.GetComponent<Button>().onClick.RemoveAllListeners();
			this._emailButton.GetComponent<Button>().onClick.AddListener(clickListener);
		}
		
		public void SetOnCancelListener(UnityAction clickListener)
		{
			// The cancel action is stored on DialogViews and run by the close button after it
			// starts hiding the panel.
			this._dialogViews.SetOnCancelListener(clickListener);
		}
	}
}
