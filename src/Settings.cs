/// <summary>
/// Lazily created singleton holding the audio message logging switch, off by default.
/// </summary>
public class Settings
{
	static Settings s_instance;

	public static Settings Instance
	{
		get { return s_instance ?? (s_instance = new Settings()); }
	}

	public bool m_logAudioMessages = false;
}
