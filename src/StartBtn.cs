/*
 * Shows an on-screen Start Race button that sends a StartRace RPC through the server to every
 * client, enabling the RaceActivator's RaceCoordinator, and hides the StartButton object.
 */
using UnityEngine;

public class StartBtn : Photon.MonoBehaviour
{
	RaceCoordinator RaceActivator;
    HOFPauseMenu PauseMenu;
	void Awake ()
	{
	   // Needs a scene object named RaceActivator; without it Find returns null and GetComponent
	   // throws.
	   RaceActivator=GameObject.Find("RaceActivator").GetComponent<RaceCoordinator>();
	}
	void OnGUI()
	{
		if(GUI.Button(new Rect(20f,20f,100f,50f),"Start Race"))
		{
			photonView.RPC("StartRace",PhotonTargets.AllViaServer);
			GameObject.Find("StartButton").SetActive(false);
		}
	}
	
	[PunRPC]
	void StartRace()
	{
        Debug.Log("Start Race>>>>>>>>>>>>");
		RaceActivator.enabled=true;
	}

    void EnablePause()
    {
        PauseMenu.enabled = true;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
