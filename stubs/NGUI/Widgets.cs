// Stand-in for NGUI's widgets (not NGUI's code): UILabel, UISprite, UIPanel and UISlider keep the
// values the scripts set; nothing is drawn.
using UnityEngine;

/// <summary>A text widget: its text and colour.</summary>
public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

/// <summary>A sprite widget: the atlas sprite's name and its tint.</summary>
public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
}

/// <summary>A panel of widgets; its alpha stays within 0..1.</summary>
public class UIPanel : MonoBehaviour
{
	[SerializeField] float m_Alpha = 1f;

	public float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = Mathf.Clamp01(value); }
	}

	/// <summary>Rebuilds the panel's draw calls; nothing is drawn here, so nothing is rebuilt.</summary>
	public void Refresh()
	{
	}
}

/// <summary>A slider or progress bar; its value stays within 0..1.</summary>
public class UISlider : MonoBehaviour
{
	[SerializeField] float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}
