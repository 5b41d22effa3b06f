// Stand-in for the vehicle-physics kit's Drivetrain (not the vendor's code): gear, speed and NOS.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	public int gear;
	public float velo;
	public bool isNOSActivatedInTheCar;
	public bool isNOSOn;
}
