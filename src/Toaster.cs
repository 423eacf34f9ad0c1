using UnityEngine;

//	This class creates a native toast message box on Android.

public class Toaster
{
	/// <summary>
	/// Shared by every call, so a second showToast before the runnable runs replaces the text of
	/// the first.
	/// </summary>
	static string message;
    public Toaster()
	{
	}

	//	This function display a native toast message onto the Android device
	//	single parameter for message as incoming string
    public static void showToast(string msg)
	{
		// On any other platform the call does nothing, so no toast is shown in the editor.
		if (Application.platform == RuntimePlatform.Android)
		{
			//	Create a AndroidJavaClass object (used to reference
			//	a class interface in the Java code section) 
			AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			//	Get the static variable currentActivity of the instatiated unityClass(), this in turn
			//	is also a AndroidJavaClass object
			AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

			//	Instead of Context.Context() call in C#  use AndroidJava interface to extract
			//	Java's context to Unity with getApplicationContext() call
			AndroidJavaObject context = unityActivity.Call<AndroidJavaObject>("getApplicationContext");

			//	Assign to our class variable (for furture processing) the message string
			message = msg;

			//	call runOnUiThread from the unityActivity object using AndroidJavaRunnable
			unityActivity.Call ("runOnUiThread", new AndroidJavaRunnable(showToastRunnable));
		}
	}

	//	for android
	//	this function starts not on Unity's Main thread (inside runtime
	//	Java envrionment) so a android toast message can processed
	private static void showToastRunnable()
	{
			//	Create a AndroidJavaClass object (used to reference
			//	a class interface in the Java code section) 
			AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			//	Get the static variable currentActivity of the instatiated unityClass(), this in turn
			//	is also a AndroidJavaClass object
			AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

			//	Instead of Context.Context() call in C#  use AndroidJava interface to extract
			//	Java's context to Unity with getApplicationContext() call
			AndroidJavaObject context = unityActivity.Call<AndroidJavaObject>("getApplicationContext");

			//	Create a AndroidJavaClass objec (used to reference a Java object)
			//	in this case using instance constructor of tata type "android.widget.Toast"
			AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");

			//	Create a AndroidJavaObject object (use to reference a objec defined
			//	in the Java runtime environment ) using instance constructor for a
			//	java.lang.String type
			AndroidJavaObject jMessage = new AndroidJavaObject("java.lang.String", message);

			//	Invoke the makeText static method of the toastClass object, passing in parameters
			//	for context, message and LENGTH constant for the toast in this C# instantiated object
			AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", context, jMessage, toastClass.GetStatic<int>("LENGTH_SHORT"));

			//	Invoke the show() method in the Java runtime environment
			toast.Call("show");
	}
}
