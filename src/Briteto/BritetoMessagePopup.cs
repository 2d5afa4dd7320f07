using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// The popup that shows one message: its heading, body and image, with OK and No thanks buttons.
	/// </summary>
	public class BritetoMessagePopup : MonoBehaviour
	{
		public Button ButtonOK;
		public Button ButtonURLNoThanks;
		public Text m_heading;
		public Text m_body;
		public RawImage m_image;

		public BritetoMessage BritetoMsg;

		public void SetupMessage(BritetoMessage msg)
		{
			BritetoMsg = msg;
			m_heading.text = msg.heading;
			m_body.text = msg.body;
			m_image.texture = msg.image;
			m_image.gameObject.SetActive(msg.image != null);
		}
	}
}
