/*
 * Gives the object one random color at start: it picks a hex string from CarManager's colors,
 * converts it to an opaque Color32 and passes it to the required ChangeMeshColor.
 */
using UnityEngine;


[RequireComponent(typeof(ChangeMeshColor))]
public class RandomColorChoser : MonoBehaviour {

	public RandomColorChoser() {
	}
	[HideInInspector]
	public int carID;
	private ChangeMeshColor changeMeshColor;
	private string randomColor;

	void Start () 
	{

		changeMeshColor = GetComponent<ChangeMeshColor>();
		// Integer Random.Range excludes its upper bound, so every index of colors can be chosen.
		randomColor =  CarManager.instance.colors[Random.Range(0, CarManager.instance.colors.Length)];
		Color32 nextColor = HexToColor(randomColor);
		changeMeshColor.isSharedMesh = false;
		changeMeshColor.UpdateMeshColor(nextColor);
	}

	//Convert color 32 to htmlcolor
	string ColorToHex(Color32 color)
	{
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}

	//Convert htmlcolor to color32
	Color32 HexToColor(string hex)
	{
		try {
			// Reads the first six characters as RRGGBB, e.g. "0A0B0C" gives 10, 11, 12; null,
			// short or non-hex input returns gray instead.
			byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
			return new Color32(r,g,b, 255);
		}catch(System.Exception)
		{
			return Color.gray;
		}


	}
}
