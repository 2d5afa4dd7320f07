using UnityEngine;

/// <summary>
/// Holds audio event packages in the scene below AudioManager, which copies them into its dictionary.
/// </summary>
public class AudioClipPackageHolder : MonoBehaviour
{
	public AudioEventPackage[] m_audioClipPackages;
}
