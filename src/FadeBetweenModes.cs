/*
 * Shows a coloured full-screen overlay, plays its fade animation and switches it off later.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeBetweenModes : MonoBehaviour
{

    public Image fadeImage;
    public Animator animation;

    public void PlayFade(Color color, float time)
    {
        this.fadeImage.color = color;
        this.fadeImage.gameObject.SetActive(true);
        animation.Play("FadeAnimation", 0, 0f);
        // Cancelling pending calls stops an earlier timer from hiding a newly started fade too
        // soon.
        CancelInvoke();
        Invoke("Desativate", time);
    }
    public void Desativate()
    {
        this.fadeImage.gameObject.SetActive(false);
    }

}
