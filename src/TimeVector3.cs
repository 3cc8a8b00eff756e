/*
 * Vector3 that lerps between m_A and m_B using an inner TimeFloat going from 0 to 1 over the
 * duration; Reset pins the value to a single vector.
 */
using UnityEngine;

public class TimeVector3
{
    Vector3 m_A;
    Vector3 m_B;

    TimeFloat alpha = new TimeFloat();

    public TimeVector3()
    {
        m_A = m_B = Vector3.zero;
    }
    
    public void Start(float duration, Vector3 A, Vector3 B)
    {
        if(CM.commandProcessor.LoadingMode)
        {
            duration = 0;
        }
        m_A = A;
        m_B = B;
        alpha.Start(duration);
    }

    public void Start(float duration, Vector3 B)
    {
        Start(duration, Value, B);
    }

    public void Reset(Vector3 V)
    {
        Start(1f, V, V);
    }


    public Vector3 Value
    {
        get { return Vector3.Lerp(m_A, m_B, alpha.Value); }
    }
}
