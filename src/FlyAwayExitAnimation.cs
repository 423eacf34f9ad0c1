/*
 * Sends a sprite away up and to the right while fading it out, easing every physics step once
 * StartAnimating is called.
 */
using UnityEngine;
using UnityEngine.UI;

class FlyAwayExitAnimation : MonoBehaviour
{
	private static Vector3 FLY_AWAY_TRANSLATION = new Vector3(1.5f, 1f, 0);
	
	private Vector3 _targetPosition;
	private Color _targetColor;
	private Vector3 _targetScale;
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
			// Each step covers fixedDeltaTime*2 of the remaining distance, which is 4% at 0.02 s,
			// and the colour moves 10%, so the motion slows as it nears the target.
			this.transform.localPosition = Vector3.Lerp (this.transform.localPosition, _targetPosition, Time.fixedDeltaTime * 2);
			
			this._spriteRenderer.color = Color.Lerp (this._spriteRenderer.color, this._targetColor, Time.fixedDeltaTime * 5);
		}
	}
	
	public void StartAnimating()
	{
		// The offset (1.5, 1) is scaled by a random 0.9 to 1.1; removing the Animator keeps it
		// from overriding these changes.
		this._targetPosition = this.transform.localPosition + FLY_AWAY_TRANSLATION * UnityEngine.Random.Range(0.9f, 1.1f);
		this._targetColor = this.gameObject.GetComponent<SpriteRenderer>().color;
		this._targetColor.a = 0f;
		this._targetScale = new Vector3(0f, 0f, 0f);
		
		this._hasStartedAnimation = true;
		Destroy (this.gameObject.GetComponent<Animator>());
	}
}
