/*
 * Holds per-event overrides for volume, pitch, their variances and fade times, sent with audio
 * events. The parameterless constructor leaves every field at -1.
 */
using UnityEngine;

[System.Serializable]
public class AudioParams
{
    public float m_volume               = -1.0f;
    public float m_volumeVariance       = -1.0f;

    public float m_pitch                = -1.0f;
    public float m_pitchVariance        = -1.0f;

    public float m_fadeInTime           = -1.0f;
    public float m_fadeOutTime          = -1.0f;

	public AudioParams(){}

    public AudioParams(float vol, float volVar, float pitch, float pVar, float fInT, float fOutT){
        m_volume = vol;
        m_volumeVariance = volVar;

        m_pitch = pitch;
        m_pitchVariance = pVar;

        m_fadeInTime = fInT;
        m_fadeOutTime = fOutT;
    }
}
