using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The game's texts by code, loaded from the Resources file Localisation; initialized once loaded.
/// An unknown code gives the code back.
/// </summary>
public class LocalisationManager : MonoBehaviour
{
	public static LocalisationManager Instance { get; private set; }

	public bool initialized;

	Dictionary<string, string> m_strings = new Dictionary<string, string>();

	void Awake()
	{
		Instance = this;
		StartCoroutine(Load());
	}

	IEnumerator Load()
	{
		ResourceRequest request = Resources.LoadAsync<TextAsset>("Localisation");
		yield return request;

		TextAsset asset = request.asset as TextAsset;
		if (asset == null)
		{
			TDebug.LogError("Localisation file missing");
			yield break;
		}
		m_strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
		initialized = true;
	}

	public string GetString(string code)
	{
		string text;
		return m_strings.TryGetValue(code, out text) ? text : code;
	}
}
