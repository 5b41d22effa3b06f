// Stand-in for the vehicle-physics kit's NoBtnMobileCarController (not the vendor's code): a
// mobile controller that drives on by itself; the HUD's flags brake, handbrake and steer it.
public class NoBtnMobileCarController : CarController
{
	public bool brakeApplied;
	public bool handBrakeApplied;
	public bool leftPressed;
	public bool rightPressed;
	public int nosCount;

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		throttleInput = brakeApplied ? 0f : 1f;
		brakeInput = brakeApplied ? 1f : 0f;
		steerInput = (rightPressed ? 1f : 0f) - (leftPressed ? 1f : 0f);
		handbrakeInput = handBrakeApplied ? 1f : 0f;
		clutchInput = 0f;
		startEngineInput = true;
		targetGear = drivetrain.gear;
	}

	public void ApplyNitro()
	{
		nosCount++;
		drivetrain.isNOSOn = true;
	}
}
