/*
 * Animates a sprite's local position and scale. Each frame, a timed Offset plus an optional sine
 * pulse sets the position, and a timed SizeRate scales the size captured by Initialize. Initialize
 * must run first; otherwise DefaultSize is zero and the scale stays zero.
 */
using UnityEngine;

public class ImageMove : MonoBehaviour
{
	public TimeVector3 Offset = new TimeVector3();
	public TimeFloat SizeRate = new TimeFloat(1);

	public Vector3 PulseDirection;
	public float PulseFreq;

	Vector3 DefaultSize;

	float PulseTime;

	public void Initialize()
	{
		DefaultSize = transform.localScale;
	}

	void Update()
	{
		PulseTime += Time.deltaTime;

		// PulseDirection already includes the amplitude, so the position swings between plus and
		// minus that vector around Offset.
		transform.localPosition = Offset.Value + PulseDirection * Mathf.Sin (PulseTime * PulseFreq);

		transform.localScale = DefaultSize * SizeRate.Value;
	}

	public void Move( Vector3 v, float timeToFade)
	{
		Offset.Start (timeToFade, v);
	}

	/// <summary>
	///  キャラの大きさを変える
	/// </summary>
	/// <param name="size">0-1範囲指定 1は等倍 準備の無い場合は、通常用のサイズから遷移する</param>
	///  <param name="time">遷移時間</param>
	public void SetSize(float size,float time)
	{
		SizeRate.Start (time, size);
	}

	public void Pulse(Vector3 direction, float amp, float freq, float count)
	{
		// The call is ignored while loading, so no pulse is replayed then.
		if (CM.commandProcessor.LoadingMode) {
			return;
		}
		PulseDirection = direction * amp;
		PulseFreq = freq;
		PulseTime = 0;

		// This is the time for count full cycles at freq radians per second: freq 2π and count 3
		// give 3 seconds. A count of 0 starts no stop timer, so the pulse keeps running.
		float time = (Mathf.PI * 2.0f) / freq * count;
		if (time != 0)
		{
			StartCoroutine ("StopPulse", time);
		}
	}

	System.Collections.IEnumerator StopPulse(float time)
	{
		yield return new WaitForSeconds (time);
		PulseDirection = Vector3.zero;
	}


	public void Reset()
	{
		Offset.Reset (Vector3.zero);
		SizeRate.Reset (1);
		// Position is zeroed at once; Update then applies Offset and any pulse still running.
		transform.localPosition = Vector3.zero;
	}
}
