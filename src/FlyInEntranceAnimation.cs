/*
 * Makes a sprite fly in from the lower left and fade in: StartAnimating saves the current place
 * and colour as targets, then moves it off and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyInEntranceAnimation : MonoBehaviour
{
	private static Vector3 FLY_IN_TRANSLATION = new Vector3(-1.5f, -1f, 0);
	private Vector3 _targetPosition;
	private Color _targetColor;
	private bool _hasStartedAnimation = false;

	private SpriteRenderer _spriteRenderer;
	
	public void Start()
	{
		this._spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	public void FixedUpdate()
	{
		if (_hasStartedAnimation)
		{
			this.transform.localPosition = Vector3.Lerp (this.transform.localPosition, _targetPosition, Time.fixedDeltaTime * 2);

			// The colour moves fixedDeltaTime*0.5 of the way each step, which is 1% at 0.02 s, so
			// the fade-in lasts far longer than the move.
			this._spriteRenderer.color = Color.Lerp (this._spriteRenderer.color, this._targetColor, Time.fixedDeltaTime * .5f);
		}
	}

	public void StartAnimating()
	{
		this._targetPosition = this.transform.localPosition;
		this._targetColor = this.gameObject.GetComponent<SpriteRenderer>().color;
		Color temp = this.gameObject.GetComponent<SpriteRenderer> ().color;
		temp.a = 0;
		this.gameObject.GetComponent<SpriteRenderer> ().color = temp;
		// The offset (-1.5, -1) times a random 0.9 to 1.1 puts the sprite down and left of where
		// it will end up.
		this.transform.localPosition = this._targetPosition + FLY_IN_TRANSLATION * UnityEngine.Random.Range(0.9f, 1.1f);
	

		this._hasStartedAnimation = true;
		Destroy (this.gameObject.GetComponent<Animator>());
	}
}
