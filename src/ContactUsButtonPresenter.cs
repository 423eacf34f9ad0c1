/*
 * Adds a presenter to the existing Info_btn object. Once Start has hooked up the button, each tap
 * shows the contact dialog and restarts the level colour fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContactUsButtonPresenter : MonoBehaviour {

    private Analytics _analytics;
    private ColorManager _colorManager;
    private ContactUsDialogPresenter _dialogPresenter;

    public static ContactUsButtonPresenter CreateFromExistingGameObject(Analytics analytics, ColorManager colorManager) {
        GameObject infoButtonGameObject = GameObject.Find("Info_btn");
        // The fields are set here, before Unity calls Start on the new component, so the click
        // handler added in Start can use them.
        ContactUsButtonPresenter infoButtonPresenter = infoButtonGameObject.AddComponent<ContactUsButtonPresenter>();
        infoButtonPresenter._analytics = analytics;
        infoButtonPresenter._colorManager = colorManager;
        return infoButtonPresenter;
    }

    private void Start() {
        Button button = transform.gameObject.GetComponent<Button>();
        button.onClick.AddListener(ShowDialog);
    }

    public void ShowDialog() {
        // The dialog is made on the first tap and shown again on later ones.
        if (_dialogPresenter == null) { _dialogPresenter = ContactUsDialogPresenter.Create(_analytics); }
        _dialogPresenter.Show();
        // The fade runs after Show, so its scene scans also cover the dialog that was just shown.
        _colorManager.UpdateColors();
    }

}
