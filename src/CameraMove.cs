/*
 * Drives the attached camera from timed values: Move, Zoom, Roll and RandomShake each start one of
 * them, and Update reads them every frame to set field of view, local position and roll. While the
 * shake timer reads below 1, a random offset of up to RandomOffset on each axis is added to the
 * moved position. Reset puts all four values back to their resting state.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
	TimeFloat m_Time = new TimeFloat(1);
	TimeVector3 m_Move = new TimeVector3();

	public int MaxFov = 30;
	public int MinFov = 10;

	TimeFloat m_fov = new TimeFloat();

	TimeFloat m_Roll = new TimeFloat(0);
	public float MaxRotation = 30;

	float RandomOffset;

	Vector3 CameraPosBeforeShake;

	void Awake()
	{
		CM.cameraMove = this;
	}

	Camera cam;

	void Start()
	{
		cam = GetComponent<Camera> ();
	}

	public void RandomShake(float offset, float time)
	{
		m_Time.Start(time);
		RandomOffset = offset;
	}

	public void Move(Vector3 pos, float time)
	{
		m_Move.Start(time, pos);
	}

	public void Zoom(float zooming, float time)
	{
		m_fov.Start (time, zooming);
	}

	public void Roll(float rot, float time)
	{
		m_Roll.Start (time, rot);
	}

	void Update()
	{
		// A zoom value of 0 gives MaxFov and 1 gives MinFov, e.g. 0.5 gives 20 with the default
		// limits 10 and 30.
		cam.fieldOfView = Mathf.Lerp(MinFov, MaxFov, 1 - m_fov.Value);

		CameraPosBeforeShake = m_Move.Value;

		if (m_Time.Value < 1) {
			float x = Random.Range (-1f, 1);
			float y = Random.Range (-1f, 1);
			float z = Random.Range (-1f, 1);
			transform.localPosition = CameraPosBeforeShake + new Vector3 (x, y, z) * RandomOffset;
		} else {
			transform.localPosition = CameraPosBeforeShake;
		}
		// The roll value is scaled by MaxRotation and negated, so a value of 1 tilts the camera
		// -30 degrees about z by default.
		transform.localRotation = Quaternion.Euler(0, 0, -m_Roll.Value * MaxRotation);
	}

	public void Reset()
	{
		m_fov.Reset (0);
		m_Roll.Reset (0);
		m_Move.Reset (Vector3.zero);
		m_Time.Reset (1);
	}
}
