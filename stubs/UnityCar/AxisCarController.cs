// Stand-in for the vehicle-physics kit's AxisCarController (not the vendor's code): with no input
// axes here it drives on at full throttle; ApplyNitro counts the nitro uses.
public class AxisCarController : CarController
{
	public int nosCounter;

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		throttleInput = 1f;
		brakeInput = steerInput = handbrakeInput = clutchInput = 0f;
		startEngineInput = true;
		targetGear = drivetrain.gear;
	}

	public void ApplyNitro()
	{
		nosCounter++;
		drivetrain.isNOSOn = true;
	}
}
