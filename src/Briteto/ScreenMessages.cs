/*
 * Runs the on-screen sequence of message popups held by BritetoMessageManager. Messages come from
 * a download or from objects passed in. DisplayAllMessagesCoroutine waits until the manager
 * reports them ready, parks them left of the screen and starts the sequence. Each MessageSlideIn
 * slides the previous popup out to the right and the next one in from the left, then wires both
 * popup buttons to call it again. When the list runs out, the background is hidden.
 */
using UnityEngine;
using System.Collections;

namespace Briteto
{
	public class ScreenMessages : MonoBehaviour
	{
		const string NOTIFICATION_SOUND_NAME = "MU_sting_notification";

		public GameObject Background;

		/// <summary>
		/// Stays true from the first slide-in until the sequence ends, so a later
		/// DisplayAllMessages call only re-parks popups and does not start a second sequence.
		/// </summary>
		private bool displayingMessages = false;

		public void GetMessages()
		{
			BritetoMessageManager.Instance.DatabaseURL = "http://messages.example/flipper/index.php";
			StartCoroutine(DownloadOnlineMessages());
		}

		IEnumerator DownloadOnlineMessages(bool showMessagesImmediately = true)
		{
			var messageManager = BritetoMessageManager.Instance;
			yield return messageManager.DownloadMessages();

			// A failed query ends the coroutine here without displaying anything.
			if (messageManager.www.queryFailed)
				yield break;

			if (showMessagesImmediately)
				yield return DisplayAllMessages();
		}

		public void AddOfflineMessages(BritetoMessage msg, bool showMessagesImmediately = true)
		{
			AddOfflineMessages(new[]{ msg }, showMessagesImmediately);
		}

		public void AddOfflineMessages(BritetoMessage[] messages, bool showMessagesImmediately = true)
		{
			// The display waits for image preparation, so it can start right after the messages
			// are added.
			BritetoMessageManager.Instance.AddBritetoMessageArray(messages);
			if (showMessagesImmediately)
				DisplayAllMessages();
		}

		public Coroutine DisplayAllMessages()
		{
			return StartCoroutine(DisplayAllMessagesCoroutine());
		}

		IEnumerator DisplayAllMessagesCoroutine()
		{
			var messageManager = BritetoMessageManager.Instance;
			while (!messageManager.messagesReady)
			{
				yield return null;
			}

			// Make sure messages are offscreen
			var startIndex = messageManager.messageDisplayedIndex <= 0 ? 0 : messageManager.messageDisplayedIndex;

			for (int i = startIndex; i < messageManager.MessagePopups.Count; i++)
			{
				GameObject msgPopup = messageManager.MessagePopups[i];
				RectTransform rect = msgPopup.GetComponent<RectTransform>();
				rect.anchoredPosition = Vector3.zero;
				// An anchor x of -0.5 puts the popup's center half a parent width left of the
				// parent.
				rect.anchorMin = new Vector2(-0.5f, 0.5f);
				rect.anchorMax = new Vector2(-0.5f, 0.5f);
				msgPopup.SetActive(false);
			}

			if (messageManager.MessagePopups.Count > 0)
				Background.SetActive(true);

			if (!displayingMessages)
				ShowNextMessage();
		}

		public void ShowNextMessage()
		{
			StartCoroutine(MessageSlideIn());
		}

		public IEnumerator MessageSlideIn()
		{
			var duration = 0.25f;
			var messageManager = BritetoMessageManager.Instance;
			// Roll out last
			if (messageManager.messageDisplayedIndex > 0)
			{
				GameObject oldMsgPopup = messageManager.MessagePopups[messageManager.messageDisplayedIndex-1];
				RectTransform oldRect = oldMsgPopup.GetComponent<RectTransform>();
				TransitionManager.StartTransition( (anchor) => oldRect.anchorMin = (Vector2)anchor, new object[]{ new Vector2( 0.5f, 0.5f), new Vector2( 1.5f, 0.5f) }, duration, TransitionManager.TransitionSmooth, 1, 0f, null);
				TransitionManager.StartTransition( (anchor) => oldRect.anchorMax = (Vector2)anchor, new object[]{ new Vector2( 0.5f, 0.5f), new Vector2( 1.5f, 0.5f) }, duration, TransitionManager.TransitionSmooth, 1, 0f, null);
				// The departing popup stops advancing the sequence if either of its buttons is
				// clicked during its slide-out.
				oldMsgPopup.GetComponent<BritetoMessagePopup>().ButtonOK.onClick.RemoveAllListeners();
				oldMsgPopup.GetComponent<BritetoMessagePopup>().ButtonURLNoThanks.onClick.RemoveAllListeners();
			}

			// Example with two popups: the first call moves the index from -1 to 0, shows popup 0
			// and leaves the index at 1. The first click slides popup 0 out and shows popup 1,
			// leaving 2. The next click slides popup 1 out and arrives here.
			if (messageManager.messageDisplayedIndex >= messageManager.MessagePopups.Count)
			{
				messageManager.MessagePopups.Clear();
				// Waiting the transition time lets the last popup finish sliding out before the
				// background is hidden.
				yield return new WaitForSeconds(duration);
				displayingMessages = false;
				Background.SetActive(false);
				messageManager.messageDisplayedIndex = -1;
				// Popups added during the wait start a new sequence.
				if (messageManager.MessagePopups.Count > 0)
					DisplayAllMessages();

				yield break;
			}
			else if (messageManager.messageDisplayedIndex < 0)
			{
				messageManager.messageDisplayedIndex = 0;
			}

			displayingMessages = true;

			// Slide next message in from the left
			GameObject msgPopup = messageManager.MessagePopups[messageManager.messageDisplayedIndex];
			messageManager.messageDisplayedIndex++;
			msgPopup.SetActive(true);

			RectTransform rect = msgPopup.GetComponent<RectTransform>();
			TransitionManager.StartTransition( (anchor) => rect.anchorMin = (Vector2)anchor, new object[]{ new Vector2( -0.5f, 0.5f), new Vector2( 0.5f, 0.5f) }, duration, TransitionManager.TransitionSmooth, 1, 0f, null);
			TransitionManager.StartTransition( (anchor) => rect.anchorMax = (Vector2)anchor, new object[]{ new Vector2( -0.5f, 0.5f), new Vector2( 0.5f, 0.5f) }, duration, TransitionManager.TransitionSmooth, 1, 0f, null);

			var popup = msgPopup.GetComponent<BritetoMessagePopup>();
			// Clearing first leaves ShowNextMessage as the only listener added from code.
			popup.ButtonOK.onClick.RemoveAllListeners();
			popup.ButtonOK.onClick.AddListener(ShowNextMessage);
			popup.ButtonURLNoThanks.onClick.RemoveAllListeners();
			popup.ButtonURLNoThanks.onClick.AddListener(ShowNextMessage);

			// The id is saved as each popup appears, so the next DownloadMessages passes the id of
			// the most recently shown message.
			PlayerPrefs.SetInt("lastMsgID", popup.BritetoMsg.id);
			PlayerPrefs.Save();
		}
	}
}
