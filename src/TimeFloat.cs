/*
 * Time-based float that moves from m_A to m_B, either linearly over a duration or as a sine pulse.
 * Value is computed from Time.time on each read, so callers simply poll it. In the command
 * processor's loading mode, linear transitions finish at once.
 */
using UnityEngine;

public class TimeFloat
{
    /// <summary>
    /// A fresh instance still returns m_B despite this start time, because m_duration is 0.
    /// </summary>
    private float ST = float.MaxValue;
    private bool isPulse;
    private float pulseSpeed;
    private float m_duration;

    public float m_A;
    public float m_B;

    public TimeFloat()
    {
        m_A = m_B = 0;
    }
    
    public TimeFloat(float f)
    {
        m_A = m_B = f;
    }

    public void Start(float duration, float A, float B)
    {
        isPulse = false;
        if(CM.commandProcessor.LoadingMode)
        {
            duration = 0;
        }
        ST = Time.time;
        m_duration = duration;
        m_A = A;
        m_B = B;
    }

    public void Start(float duration)
    {
        Start(duration, 0.0f, 1.0f);
    }

    public void Start(float duration, float B)
    {
        Start(duration, Value, B);
    }

    public void Pulse(float count, float A, float B, float Speed)
    {
        if(CM.commandProcessor.LoadingMode)
        {
            m_duration = 0;
            count = 0;
        }
        m_duration = Mathf.PI * 2 * (1.0f / Speed) * count;
        ST = Time.time;
        pulseSpeed = Speed;
        isPulse = true;
        m_A = A;
        m_B = B;
    }

    public void Reset(float V)
    {
        Start(1f, V, V);
    }
    
    public float Value
    {
        get
        {
            if (isPulse)
            {
                float PI05 = Mathf.PI * 1.5f;
                // Starting at phase 1.5π makes alpha begin at 0, peak at 1 after π/Speed seconds,
                // and return to 0 after each full cycle of 2π/Speed.
                float t = Mathf.Clamp(Time.time - ST, 0, m_duration) * pulseSpeed;
                float alpha = (Mathf.Sin(PI05 + t) + 1) * 0.5f;
                return Mathf.Lerp(m_A, m_B, alpha);
            }

            if(m_duration == 0) { return m_B; }

            float rate = Mathf.Clamp01((Time.time - ST) / m_duration);
            return Mathf.Lerp(m_A, m_B, rate);
        }
    }
}
