/*
 * Coroutines that flash a message on a shared alert object: show it, play the opening animation,
 * set its text, hold two seconds, play the closing animation, then hide it one second later. Being
 * a plain class, it needs a MonoBehaviour to start these coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlertMessage
{
	private GameObject hintAlert;

	public AlertMessage(GameObject hintAlert)
	{
		this.hintAlert = hintAlert;
	}

	public IEnumerator ShowAlertHints(int nHints)
	{
		hintAlert.SetActive(true);
		hintAlert.GetComponent<Animator>().Play("HintAlert", 0, 0f);
		// Text goes to the first Text component found in the alert's hierarchy.
		hintAlert.GetComponentInChildren<Text>().text = "YOU RECEIVED " + nHints + " HINTS!";
		yield return new WaitForSeconds(2f);
		hintAlert.GetComponent<Animator>().Play("HintAlertClose", 0, 0f);
		yield return new WaitForSeconds(1f);
		hintAlert.SetActive(false);
	}

	public IEnumerator NoInternet()
	{
		hintAlert.SetActive(true);
		hintAlert.GetComponent<Animator>().Play("HintAlert", 0, 0f);
		hintAlert.GetComponentInChildren<Text>().text = "NO CONNECTION";
		yield return new WaitForSeconds(2f);
		hintAlert.GetComponent<Animator>().Play("HintAlertClose", 0, 0f);
		yield return new WaitForSeconds(1f);
		hintAlert.SetActive(false);
	}
}
