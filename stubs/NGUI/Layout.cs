// Stand-in for NGUI's layout and scrolling components (not NGUI's code): a table that stacks its
// children, a centring helper, and components that only hold what the scripts set.
using UnityEngine;

/// <summary>Lays its active children out in a column, top down, in their sibling order.</summary>
public class UITable : MonoBehaviour
{
	const float k_RowHeight = 60f;

	public bool repositionNow;

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			child.localPosition = new Vector3(0f, y, 0f);
			y -= k_RowHeight;
		}
	}
}

/// <summary>Centres a scroll view on one child and reports it.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback();

	public GameObject centeredObject;
	public OnCenterCallback onFinished;

	// stand-in only: the host ends a swipe on a page with this.
	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		if (onFinished != null)
			onFinished();
	}
}

/// <summary>Anchors a widget to a screen edge of uiCamera.</summary>
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public bool runOnlyOnce;
}

/// <summary>Stretches a widget to uiCamera's screen.</summary>
public class UIStretch : MonoBehaviour
{
	public Camera uiCamera;
	public bool runOnlyOnce;
}

/// <summary>The root of a UI hierarchy.</summary>
public class UIRoot : MonoBehaviour
{
}

/// <summary>Wraps a scroll view's children around as it scrolls.</summary>
public class UIWrapContent : MonoBehaviour
{
}

/// <summary>A scrollable area.</summary>
public class UIScrollView : MonoBehaviour
{
}

/// <summary>Passes drags on its object to scrollView.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
