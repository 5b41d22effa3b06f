// Stand-in for the race kit's Race_Camera (not the vendor's code): holds the camera-change request.
using UnityEngine;

namespace RacingGameKit
{
	public class Race_Camera : MonoBehaviour
	{
		public bool camWillChange;
	}
}
