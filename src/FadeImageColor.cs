/*
 * Returns coroutines that move an Image's alpha between zero and a given value over 0.3 s of real
 * time, whatever the timeScale, keeping the image's RGB.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeImageColor
{
	private static double FADE_DURATION = 0.3;  

	private Color _fromColor;
	private Color _toColor;
	
	private Image _image;
	
	public FadeImageColor(Image image, Color fromColor, Color toColor)
	{
		this._image = image;
		this._fromColor = fromColor;
		this._toColor = toColor;
	}
	
	public static IEnumerator fadeIn(Image image, float toAlpha)
	{
		Color endColor = new Color(image.color.r, image.color.g, image.color.b, toAlpha); 
		Color startColor = new Color(endColor.r, endColor.g, endColor.b, 0);
		FadeImageColor fade = new FadeImageColor(image, startColor, endColor);

		return fade.Run();
	}
	
	public static IEnumerator fadeOut(Image image, float fromAlpha)
	{
		Color endColor = new Color(image.color.r, image.color.g, image.color.b,
                                   0);
        Color startColor = new Color(endColor.r, endColor.g, endColor.b, fromAlpha);
        FadeImageColor fade = new FadeImageColor(image, startColor, endColor);

        return fade.Run();
	}

	IEnumerator Run()
	{
		double start = Time.realtimeSinceStartup;
		while (true)
		{
			// Progress is elapsed time over 0.3 s, so after 0.15 s a fade-in to 0.6 gives alpha
			// 0.3. Lerp clamps values past 1, so the last step sets the exact target before the
			// loop ends.
			double fraction = (Time.realtimeSinceStartup - start) / FADE_DURATION;
			
			_image.color = Color.Lerp(_fromColor, _toColor, (float)fraction);
			
			if (fraction >= 1)
				break;
			
			yield return new WaitForEndOfFrame();
		}
	}
}
