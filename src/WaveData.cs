/*
 * Holds the parameters of a sine wave and maps a sample time to a point, where x advances linearly
 * with time and y oscillates around the offset.
 */
using UnityEngine;

public class WaveData
{
    public float m_Amplitude;
    public float m_Frequency;
    public Vector2 m_Offset;

    public float m_OffsetModifX;

    public float m_StartOffset;

    /// <summary>
    /// Copies only amplitude, frequency and offset; m_OffsetModifX and m_StartOffset start at zero
    /// in the copy.
    /// </summary>
    public WaveData(WaveData data)
    {
        this.m_Amplitude = data.m_Amplitude;
        this.m_Frequency = data.m_Frequency;
        this.m_Offset = data.m_Offset;
    }

    public WaveData(float Amplitude, float Frequency, Vector2 Offset)
    {
        this.m_Amplitude = Amplitude;
        this.m_Frequency = Frequency;
        this.m_Offset = Offset;
    }

    public WaveData(float Amplitude, float Frequency)
    {
        this.m_Amplitude = Amplitude;
        this.m_Frequency = Frequency;
        this.m_Offset = new Vector2(0, 0);
    }

    public WaveData()
    {
        this.m_Amplitude = 0;
        this.m_Frequency = 0;
        this.m_Offset = new Vector2(0, 0);
    }


    public Vector2 GetPosForTime(float time)
    {
        Vector2 ToReturn;
        // Example: amplitude 2, frequency 1, zero offsets and time π/2 give (π/2, 2).
        ToReturn.x = this.m_Offset.x + m_OffsetModifX  + time;
        ToReturn.y = this.m_Amplitude * Mathf.Sin(this.m_Frequency * time + this.m_StartOffset) + this.m_Offset.y;
        return ToReturn;
    }
}
