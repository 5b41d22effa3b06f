// Stand-in for the vehicle-physics kit's CarController (not the vendor's code): each physics step
// it takes the subclass's input into public fields; no forces are simulated. It keeps the car's
// starting pose for RespawnCarOnTrack.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	public Drivetrain drivetrain;
	public bool ABS = true;
	public bool TCS = true;
	public bool ESP = true;
	public int nosTime;

	public float throttle; // stand-in only
	public float brake; // stand-in only
	public float steering; // stand-in only
	public float handbrake; // stand-in only

	Vector3 m_vStartPosition;
	Quaternion m_qStartRotation;

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);

	protected void Start()
	{
		drivetrain = GetComponent<Drivetrain>();
		m_vStartPosition = transform.position;
		m_qStartRotation = transform.rotation;
	}

	protected void FixedUpdate()
	{
		float clutch;
		bool startEngine;
		int gear;
		GetInput(out throttle, out brake, out steering, out handbrake, out clutch, out startEngine, out gear);
	}

	public int GetNosTime()
	{
		return nosTime;
	}

	/// <summary>Back at the starting pose, standing still.</summary>
	public void RespawnCarOnTrack()
	{
		transform.position = m_vStartPosition;
		transform.rotation = m_qStartRotation;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		drivetrain.velo = 0f;
	}
}
