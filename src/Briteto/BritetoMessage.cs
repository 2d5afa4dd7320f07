using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// One in-game message, from the message server or made by the game.
	/// </summary>
	public class BritetoMessage
	{
		public int id;
		public string heading;
		public string body;
		public string imageUrl;
		public string url;
		public string data;
		public Texture2D image;
	}
}
