// Stand-in for the NGUI widget kit: not NGUI, only the widgets and members the game's scripts and
// the start call. Nothing is drawn; the widgets keep the values the scripts set and read, and a
// tween runs its factor over its duration while it is enabled.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
}

public class UITexture : MonoBehaviour { }

public class UIGrid : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }

public class UIPopupList : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
	public static UIButton current;
}

// Setting a new value calls onChange with UIToggle.current set to this toggle.
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public Action onChange;
	bool state;

	public bool value
	{
		get { return state; }
		set
		{
			if (state == value) return;
			state = value;
			UIToggle previous = current;
			current = this;
			if (onChange != null) onChange();
			current = previous;
		}
	}
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 800, manualHeight = 450;
}

public class UICamera : MonoBehaviour
{
	public static bool isOverUI;
}

public class UITweener : MonoBehaviour
{
	public float duration = 1, factor;
	int direction = 1;

	public void Play(bool forward = true)
	{
		direction = forward ? 1 : -1;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void ResetToBeginning() { factor = direction > 0 ? 0 : 1; }

	public void Update()
	{
		factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
		if (factor == (direction > 0 ? 1 : 0)) enabled = false;
	}
}

public class TweenAlpha : UITweener { }

public class TweenScale : UITweener { }
