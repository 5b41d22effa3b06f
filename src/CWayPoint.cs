using UnityEngine;

/// <summary>
/// One point of the AI cars' path; the container's children, in order, make the track. The points
/// ticked as start and end in the inspector are kept for every car.
/// </summary>
public class CWayPoint : MonoBehaviour {

	public static CWayPoint m_vStartWaypoint;
	public static CWayPoint m_vEndWaypoint;

	public bool m_bIsStartWaypoint;
	public bool m_bIsEndWaypoint;

	void Awake()
	{
		if(m_bIsStartWaypoint)
			m_vStartWaypoint = this;

		if(m_bIsEndWaypoint)
			m_vEndWaypoint = this;
	}
}
