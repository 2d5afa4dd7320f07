/*
 * Keeps a list of messages and a list of popup objects built from them, filled from a downloaded
 * JSON array or from message objects passed in. Each message gets an inactive popup under this
 * object and a PrepareMessage coroutine that may fetch its image. A counter tracks preparations
 * still running, and messagesReady turns true when it reaches zero. ConcludeDownload then runs the
 * stored callback, and GetPopupMessage and ClosePopup show and remove popups one at a time, newest
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Briteto
{
	public class BritetoMessageManager : MonoBehaviour
	{
		public string DatabaseURL;
		/// <summary>
		/// Kept index-aligned with MessagePopups: each add appends to both lists, and ClosePopup
		/// removes the same index from both.
		/// </summary>
		public List<BritetoMessage> messages = new List<BritetoMessage>();
		public GameObject MessagePrefab;
		public List<GameObject> MessagePopups = new List<GameObject>();

		public BritetoWWW www;

		public static BritetoMessageManager Instance {set;get;}

		/// <summary>
		/// -1 means nothing is displayed. GetPopupMessage and ClosePopup treat it as the index of
		/// the shown popup, while ScreenMessages treats it as the index of the next popup to slide
		/// in.
		/// </summary>
		public int messageDisplayedIndex = -1;
	 	public bool messagesReady = false;

		private int messagesQueued = 0;

		System.Action displayMessageCallback;
		bool initialConcludeCall = false;

		void Awake()
		{
			Instance = this;
		}

		public Coroutine DownloadMessages(System.Action callback = null)
		{
			displayMessageCallback = callback;

			// The URL is copied into www only when www is first created, so a DatabaseURL set
			// after the first download never reaches it.
			if (www == null)
			{
				www = new BritetoWWW(this);
                if (string.IsNullOrEmpty(DatabaseURL))
                {
                    var web = new Web();
                    DatabaseURL = web.HostIP;
                }
                www.url = DatabaseURL;
			}

			// The id saved by an earlier display, or 0 if none has been saved, is passed to the
			// request.
			int lastMessageId = PlayerPrefs.GetInt("lastMsgID", 0);
			return StartCoroutine(www.GetMessages(lastMessageId));
		}

		/// <summary>
		/// If preparation is still pending, the call is remembered so that PrepareMessage calls
		/// back here once the counter empties; otherwise the stored callback runs now.
		/// </summary>
		public void ConcludeDownload()
		{
			if(!messagesReady)
				initialConcludeCall = true;

			if(messagesReady && displayMessageCallback != null)
				displayMessageCallback();
		}

		public void AddJSONMessages(string http)
		{
			messagesReady = false;

			JArray jsonMessages = JArray.Parse(http);
			// Every message is counted before any popup is created, because an image-less message
			// is decremented synchronously inside StartCoroutine.
			messagesQueued += jsonMessages.Count;
			for(int i=0; i<jsonMessages.Count; ++i)
			{
				BritetoMessage msg = new BritetoMessage();
				msg.id = (int)jsonMessages[i]["id"];
				msg.heading = jsonMessages[i]["heading"].ToString();
				msg.body = jsonMessages[i]["body"].ToString();
				msg.imageUrl = jsonMessages[i]["img"].ToString();
				msg.url = jsonMessages[i]["url"].ToString();
				msg.data = jsonMessages[i]["data"].ToString();
				CreateMessagePopup(msg);
			}
		}

		public void AddBritetoMessageArray(BritetoMessage[] messages)
		{
			for (int i = 0; i < messages.Length; i++)
				AddBritetoMessage(messages[i]);
		}

		public void AddBritetoMessage(BritetoMessage message)
		{
			messagesReady = false;
			messagesQueued++;
			CreateMessagePopup(message);
		}

		void CreateMessagePopup(BritetoMessage msg)
		{
			messages.Add(msg);

			GameObject instMsgPopup = GameObject.Instantiate(MessagePrefab);
			instMsgPopup.SetActive(false);

			MessagePopups.Add(instMsgPopup);

			instMsgPopup.transform.SetParent(transform);
			instMsgPopup.transform.localPosition = Vector3.zero;
			instMsgPopup.transform.localRotation = Quaternion.identity;
			instMsgPopup.transform.localScale = Vector3.one;

			// The index is the message's position right after the append. For a message without an
			// image, the coroutine runs to completion inside this call, before the offsets below
			// are set.
			StartCoroutine(PrepareMessage(msg.imageUrl, messages.Count-1, instMsgPopup));

			RectTransform rect = instMsgPopup.GetComponent<RectTransform>();
			// Insets the popup 100 units from the bottom and top of its parent, at full width.
			rect.offsetMin = new Vector2(0f, 100f);
			rect.offsetMax = new Vector2(0f, -100f);
		}

		IEnumerator PrepareMessage(string imageUrl, int messageIndex, GameObject popupObj)
		{
			var msg = messages[messageIndex];
			if (msg.imageUrl != null && msg.imageUrl != string.Empty)
			{
				WWW www = new WWW(imageUrl);
				yield return www;
				msg.image = www.texture;
			}
			messagesQueued--;

			popupObj.GetComponent<BritetoMessagePopup>().SetupMessage(msg);

			// Example: three queued messages, one with an image. The two without images bring the
			// counter from 3 to 1 at once, and the image download brings it to 0, which marks
			// everything ready.
			if (messagesQueued == 0)
			{
				messagesReady = true;
				if (initialConcludeCall)
					ConcludeDownload();
			}
		}

		public List<BritetoMessage> GetMessages()
		{
			return messages;
		}

		public GameObject GetPopupMessage()
		{
			if (messageDisplayedIndex == -1 && messagesReady && MessagePopups.Count > 0)
			{
				messageDisplayedIndex = MessagePopups.Count - 1;
				var msg = MessagePopups[messageDisplayedIndex];
				msg.SetActive(true);

				return msg;
			}

			return null;
		}

		public void ClosePopup()
		{
			// Example: with three popups, GetPopupMessage shows index 2. Closing it removes index
			// 2 from both lists and resets the index, so the callback can call GetPopupMessage
			// again to show index 1.
			if (messageDisplayedIndex != -1)
			{
				MessagePopups.RemoveAt(messageDisplayedIndex);
				messages.RemoveAt(messageDisplayedIndex);

				messageDisplayedIndex = -1;
				if (displayMessageCallback != null)
					displayMessageCallback();

				if (MessagePopups.Count == 0)
				{
					messagesReady = false;
					displayMessageCallback = null;
				}
			}
		}

		/// <summary>
		/// Leaves the counter and messagesReady unchanged.
		/// </summary>
		public void ClearMessages()
		{
			foreach (GameObject popup in MessagePopups)
				Destroy(popup);
			MessagePopups.Clear();
			messages.Clear();
			Instance.messageDisplayedIndex = -1;
		}

		public void DebugDisplayMessages()
		{
			// Logs every message and saves the largest id seen, counting the one already stored,
			// as lastMsgID.
			int lastMessageId = PlayerPrefs.GetInt("lastMsgID", 0);
			for(int i=0;i<messages.Count;++i)
			{
				Debug.Log("Message : " + messages[i].id + "\t" +
					messages[i].heading + "\t" +
					messages[i].body + "\t" +
					messages[i].imageUrl + "\t" +
					messages[i].data);

				lastMessageId = Mathf.Max(messages[i].id, lastMessageId);
			}

			PlayerPrefs.SetInt("lastMsgID", lastMessageId);
			PlayerPrefs.Save();
		}

		void OnDestroy()
		{
			Instance = null;
		}

		#region  Legacy
		public string GetPlatform()
		{
			string temp = Application.platform.ToString();
			temp = "Android";
			return temp;
		}

		#endregion
	}
}
