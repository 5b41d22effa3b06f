// Stand-in for NGUI's NGUITools helpers (not NGUI's code): AddChild and PlaySound.
using UnityEngine;

public static class NGUITools
{
	static GameObject s_SoundObject;

	/// <summary>Instantiates prefab under parent with an identity local pose and parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>Plays clip on the main camera's AudioSource, or on a kept object's when there is no main camera.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		GameObject go;
		if (Camera.main)
			go = Camera.main.gameObject;
		else
		{
			if (!s_SoundObject)
			{
				s_SoundObject = new GameObject("NGUITools Sound");
				Object.DontDestroyOnLoad(s_SoundObject);
			}
			go = s_SoundObject;
		}
		AudioSource source = go.GetComponent<AudioSource>();
		if (!source)
			source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		return source;
	}
}
