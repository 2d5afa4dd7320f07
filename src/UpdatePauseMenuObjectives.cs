using UnityEngine;

public class UpdatePauseMenuObjectives : MonoBehaviour
{
	public GameObject m_objectivePanel;
	public UIObjective[] m_objectives;
	
	private User m_user;
	
	
	private void Start ()
	{
		m_user = User.Instance;

		UpdateObjectivesToCurrentBattle();
	}

	/// <summary>
	/// OnEnable runs before Start, so User.Instance is fetched here as well.
	/// </summary>
	private void OnEnable()
	{
		if(m_user == null)
			m_user = User.Instance;

		UpdateObjectivesToCurrentBattle();
	}

	void UpdateObjectivesToCurrentBattle()
	{
		Battle battle = m_user.m_currentBattle;

		// If there is no battle, don't show objectives
		if(battle == null)
		{
			TDebug.LogWarning("No battle present on the user, disabling objectives");
			// Turns off this whole object, so a later enable is needed to update again.
			gameObject.SetActive(false);
			return;
		}
		
		if(battle.m_isGate)
		{
			// If there is a current battle, but it is a gate, we should still not show objectives
			if(m_objectivePanel.activeInHierarchy)
				m_objectivePanel.SetActive(false);

			return;
		}
		else
		{
			if(m_objectivePanel.activeInHierarchy == false)
				m_objectivePanel.SetActive(true);
		}
		
		// More battle objectives than UI slots is logged, and only the first m_objectives.Length
		// are shown.
		int numObjectives = battle.m_objectives.Length;
		if(numObjectives > m_objectives.Length)
		{
			TDebug.LogError("UpdatePauseMenuObjectives: There is not enough objectives set for every objective in this battle!");
			numObjectives = m_objectives.Length;
		}
		
		for(int i = 0; i < numObjectives; i++)
		{
			Objective objective = battle.m_objectives[i];
			
			m_objectives[i].m_icon.SetSprite(objective.GetIcon());

			// update cosmetic state and pass objective to text object
			if(objective.m_complete)
			{
				m_objectives[i].m_star.color = Color.white;
				m_objectives[i].m_text.color = Color.yellow;
				// _Bri is a material parameter on the icon's shader; setting it gives each icon
				// its own material.
				m_objectives[i].m_icon.GetComponent<Renderer>().material.SetFloat("_Bri", 0.75f);
				m_objectives[i].m_icon.color = Color.yellow;
			}
			else
			{
				m_objectives[i].m_star.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
				m_objectives[i].m_text.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				m_objectives[i].m_icon.GetComponent<Renderer>().material.SetFloat("_Bri", 0.0f);
				m_objectives[i].m_icon.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
			}
			
			// Passes the index so each objective builds its own text.
			m_objectives[i].m_text.text = battle.m_objectives[i].GetString(m_user.m_currentBattle.m_id, i);
		}
	}
}
