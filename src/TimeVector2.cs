/*
 * Vector2 that eases from m_A to m_B by reading an inner TimeFloat that runs from 0 to 1 over the
 * duration; the two-argument Start continues from the current value.
 */
using UnityEngine;

public class TimeVector2
{
    Vector2 m_A;
    Vector2 m_B;

    TimeFloat alpha = new TimeFloat();

    public TimeVector2()
    {
        m_A = m_B = Vector2.zero;
    }
    
    public void Start(float duration, Vector3 A, Vector2 B)
    {
        if(CM.commandProcessor.LoadingMode)
        {
            duration = 0;
        }
        m_A = A;
        m_B = B;
        alpha.Start(duration);
    }

    public void Start(float duration, Vector2 B)
    {
        Start(duration, Value, B);
    }

    public void Reset(Vector2 V)
    {
        Start(1f, V, V);
    }


    public Vector2 Value
    {
        get { return Vector2.Lerp(m_A, m_B, alpha.Value); }
    }
}
