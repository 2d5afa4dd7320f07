public class NetworkManager
{
	static NetworkManager s_instance;

	public static NetworkManager Instance
	{
		get { return s_instance ?? (s_instance = new NetworkManager()); }
	}

	/// <summary>
	/// Signed in to the platform's game service.
	/// </summary>
	public bool PlatformConnected()
	{
		return UM_GameServiceManager.instance.IsSignedIn;
	}
}
