using UnityEngine;

public class VerifyInternetConnection : MonoBehaviour {

    // Allow running on a cellular network (Does not make much sense in a DFC perspective)
    const bool allowCarrierDataNetwork = false;

    // Google ping, maybe a better more reliable ping domain would be a better approach
    const string pingAddress = "8.8.8.8";

    // More ping... seconds should be more than enough
    const float waitingTime = 2.0f;

    public bool verifyInternet;
    private Ping ping;
    private float pingStartTime;

    public static VerifyInternetConnection Create(){
        GameObject gameObject = new GameObject();
        gameObject.name = "VerifyInternet";
        VerifyInternetConnection verifyInternetConnection = gameObject.AddComponent<VerifyInternetConnection>();
        
        return verifyInternetConnection;

    }

    public void Awake(){
        Iniciar ();
    }

    /// <summary>
    /// Connectivity is checked again every frame, so the flag follows network changes.
    /// </summary>
    public void Update(){
        Iniciar ();
        // Check for ping timeout
        if (this.ping != null)
        {
            // A ping that is not done yet counts as no internet, and nothing here uses
            // pingStartTime or waitingTime as a timeout.
            if (this.ping.isDone)
            {
                InternetAvailable();
            }
            else
            {
                InternetIsNotAvailable();
            }
        }
    }
	
	public void Iniciar() {
        // Check internet connectivity
        bool isConnected;
        switch(Application.internetReachability)
        {

            // Confusing case logic if someone has carrier data network toggled
            // but there is not carrier data network available
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                isConnected = allowCarrierDataNetwork;
                break;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                isConnected = true;
                break;

            default:
                isConnected = false;
                break;
        }

        // No internet connection available
        if (!isConnected)
        {
            InternetIsNotAvailable();
            return;
        }

        // Because allowCarrierDataNetwork is constant false, every connected case returns here,
        // and the ping below is never created.
        if (!allowCarrierDataNetwork && isConnected)
        {
            InternetAvailable();
            return;
        }

        // If we are connected to a network which does not provide internet
        // Ping approach from http://forum.unity3d.com/threads/check-for-internet-connection.143156/#post-2103448
        this.ping = new Ping(pingAddress);
        this.pingStartTime = Time.time;
    }

    void InternetIsNotAvailable(){
        verifyInternet = false;
    }

    void InternetAvailable(){
        verifyInternet = true;
    }

    /// <summary>
    /// Returns the flag from the latest frame's check; it can lag behind the real network by up to
    /// one frame.
    /// </summary>
    public bool IsInternetConnected(){
        return verifyInternet;
    }
}
