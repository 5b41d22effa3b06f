using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Race data of the chapter, read from Resources/LevelProgression.xml: one Race element per race
/// with the attributes name ("Race1".."Race60"), type ("sprint" or "circuit"), respect, cash and
/// locked. The file is read on the first query.
/// </summary>
public class LevelProgressionManager : MonoBehaviour
{
	private const string RACEDATAFILE = "LevelProgression";
	private Dictionary<string, XmlElement> m_Races;

	XmlElement GetRace (string raceName)
	{
		if (m_Races == null) {
			TextAsset raceData = (TextAsset)Resources.Load (RACEDATAFILE);
			XmlDocument doc = new XmlDocument ();
			doc.LoadXml (raceData.text);
			m_Races = new Dictionary<string, XmlElement> ();
			foreach (XmlElement race in doc.DocumentElement.GetElementsByTagName ("Race"))
				m_Races [race.GetAttribute ("name")] = race;
		}
		return m_Races [raceName];
	}

	public string GetRaceType (string raceName)
	{
		return GetRace (raceName).GetAttribute ("type");
	}

	public int GetRespectEarned (string raceName)
	{
		return int.Parse (GetRace (raceName).GetAttribute ("respect"));
	}

	public int GetCashEarned (string raceName)
	{
		return int.Parse (GetRace (raceName).GetAttribute ("cash"));
	}

	public bool IsRaceLocked (string raceName)
	{
		return bool.Parse (GetRace (raceName).GetAttribute ("locked"));
	}
}
