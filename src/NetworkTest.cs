/*
 * Tracks internet connectivity in static state. A delayed GET request decides whether the launcher
 * is connected, and subscribers to OnNetworkConnectivity are told the result. A successful check
 * also logs a launch analytics event. Awake must run first, because RefreshNetworkTest starts the
 * coroutine on the stored instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public delegate void BoolEvent(bool value);

public class NetworkTest : MonoBehaviour
{
	public static NetworkTest instance;
	public static event BoolEvent OnNetworkConnectivity;

	public static bool _connected;
	public static bool _testedConnection;

	/// <summary>
	/// Set while a test coroutine runs, so RefreshNetworkTest never starts a second one in
	/// parallel.
	/// </summary>
	private static bool testing;

	private void Awake()
    {
		instance = this;
    }


	IEnumerator TestNetwork()
	{
		testing = true;

		yield return new WaitForSeconds(0.1f);

		using (UnityWebRequest www = UnityWebRequest.Get("google.com"))
		{
            www.chunkedTransfer = false;
			www.SetRequestHeader("Content-Type", "application/x-php");
			yield return www.SendWebRequest();

			if (!string.IsNullOrEmpty(www.error))
			{
				_connected = false;
                Debug.Log("Network connection error: " + www.error);
			}
			else
			{
				_connected = true;
                SendAnalytics.AddEvent(new LoggedEvent("Software Launch", Launcher.instance.GetCurrentVersion("QuavobexLauncher"), "Quavobex Launcher"));
			}
		}

		_testedConnection = true;

		// _testedConnection is set before the event fires, so handlers that read connected see the
		// fresh result.
		if (OnNetworkConnectivity != null) OnNetworkConnectivity(_connected);

		testing = false;
	}

	void Start()
    {
		_connected = false;
		_testedConnection = false;
		StartCoroutine(TestNetwork());
	}

	/// <summary>
	/// This only clears the flag when the system reports no reachability. It never sets it back to
	/// true, so recovery needs a new TestNetwork run.
	/// </summary>
	void Update()
    {
		_connected = _connected && Application.internetReachability != NetworkReachability.NotReachable;
	}

    public static void RefreshNetworkTest()
    {
        if (!testing)
        {
            instance.StartCoroutine(instance.TestNetwork());
        }
    }

    /// <summary>
    /// Forces the offline state and notifies subscribers with false without running a test.
    /// </summary>
    public static void GettingPacksFailed()
    {
        _connected = false;
		if (OnNetworkConnectivity != null) OnNetworkConnectivity(false);
        PromptManager.AlertPrompt("An error occurred authenticating your allowed content. Try restarting your Launcher.\nIf this problem persists, reach out to the developers.");
    }

	/// <summary>
	/// True only after at least one test has finished with success and Update has not cleared the
	/// result since.
	/// </summary>
	public static bool connected
	{
		get { return _connected && _testedConnection; }
	}
}
