/*
 * Passes each message straight to Unity's Debug log at the matching severity.
 */
using UnityEngine;

/// <summary>
/// The game's logging.
/// </summary>
public static class TDebug
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
