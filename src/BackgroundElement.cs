/*
 * Slowly changes the transparency of a background tile sprite. Init sets the alpha to
 * INITIAL_ALPHA and schedules randomColor every duration seconds, each time picking a random
 * target alpha between Min and Max. lerpColor must be called every frame from outside to ease the
 * sprite toward that target. ResetToInitialAlphaAndStopAnimating sets the target back to the
 * initial alpha, eases ten times faster and stops picking new targets.
 */
using UnityEngine;

public class BackgroundElement : MonoBehaviour {
	private static float
	
	MINIMUM_ALPHA = 0.01f,
	MAXIMUM_ALPHA = 0.3f;

	public static float
	
	INITIAL_ALPHA = 0.15f;
	
	/// <summary>
	/// Bounds for the random target alpha; Init overwrites them with the static defaults.
	/// </summary>
	public float
	
	Min = MINIMUM_ALPHA,
	Max = MAXIMUM_ALPHA;
	
	private float
	
	_animationSpeed = 1;

	private static float DURATION = 3.0f;

	[SerializeField]
	private float duration;

	public SpriteRenderer Sprite;

	public void Init()
	{
		// Init replaces the serialized duration and the public bounds, so values set in the
		// inspector do not last past this call.
		duration = DURATION;
		Min = MINIMUM_ALPHA;
		Max = MAXIMUM_ALPHA;
		Sprite = gameObject.GetComponent<SpriteRenderer>();
		Color oldColor = Sprite.color;
		Sprite.color = new Color(oldColor.r, oldColor.g, oldColor.b, INITIAL_ALPHA);
		// The method is named by string, so renaming randomColor stops the schedule without a
		// compile error; a 0 delay picks the first target at once.
		InvokeRepeating("randomColor", 0f, duration);
	}

	UnityEngine.Color
	
	_targetColor;

	bool _hasStoppedAnimating;

	public void lerpColor() {
		// The step is speed·deltaTime/duration: at 60 fps, speed 1 and 3 s that is about 0.0056 of
		// the remaining gap per frame, so the alpha approaches the target without quite reaching
		// it before the next pick.
		Sprite.color = Color.Lerp(Sprite.color, _targetColor, _animationSpeed * Time.deltaTime / duration);
	}
	
	void randomColor() {
		Color targetColor = Sprite.color;
		// Only the alpha changes; red, green and blue are kept from the current color.
		targetColor.a = Random.Range(Min, Max);
		_targetColor = targetColor;
	}

	public void ResetToInitialAlphaAndStopAnimating()
	{
		Color color = Sprite.color;
		color.a = INITIAL_ALPHA;
		_targetColor = color;
		// At speed 10 the per-frame step becomes about 0.056 at 60 fps, so the return to the
		// initial alpha is quick.
		_animationSpeed = 10;
		CancelInvoke("randomColor");
	}
}
