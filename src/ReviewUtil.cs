/*
 * Opens a fixed store listing page through Application.OpenURL.
 */
using UnityEngine;

public class ReviewUtil
{
    public ReviewUtil()
    {
    }

    public static void DoReview()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzlegame");
    }
}
