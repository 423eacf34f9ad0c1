/// <summary>
/// Requesting a review does nothing, and native review is always reported as unsupported.
/// </summary>
public class NativeReviewRequest
{
	public static void RequestReview()
	{
	}

	public static bool DoesSupportNativeReview()
	{
		return false;
	}
}
