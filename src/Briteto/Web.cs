namespace Briteto
{
	public class Web
	{
		/// <summary>
		/// The message server: the setting MESSAGE_SERVER, else the stand-in server on this machine.
		/// </summary>
		public string HostIP = System.Environment.GetEnvironmentVariable("MESSAGE_SERVER") ?? "http://127.0.0.1:8080/";
	}
}
