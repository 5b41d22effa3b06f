// Stand-in for the vehicle-physics kit's Axles (not the vendor's code): the wheels of each axle.
using UnityEngine;

public class Axles : MonoBehaviour
{
	public Axle frontAxle = new Axle();
}

[System.Serializable]
public class Axle
{
	public Transform leftWheel;
	public Transform rightWheel;
}
