using System.Collections;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Asks the message server for the messages newer than an id and hands the answer to its owner.
	/// </summary>
	public class BritetoWWW
	{
		public string url;
		public bool queryFailed;

		BritetoMessageManager m_owner;

		public BritetoWWW(BritetoMessageManager manager)
		{
			m_owner = manager;
		}

		public IEnumerator GetMessages(int lastMessageId)
		{
			queryFailed = false;
			WWW www = new WWW(url + (url.Contains("?") ? "&" : "?") + "lastMsgID=" + lastMessageId);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				queryFailed = true;
				TDebug.LogWarning("Message query failed: " + www.error);
				yield break;
			}

			m_owner.AddJSONMessages(www.text);
			m_owner.ConcludeDownload();
		}
	}
}
