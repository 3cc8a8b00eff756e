/*
 * Keeps the window at a fixed aspect ratio and switches between full screen and window. Update
 * calls LockAspect only once the pixel area has stayed the same for more than 10 frames, so a
 * resize in progress is not fought. LastReso holds the last window size, to restore it when
 * leaving full screen. A window as wide as the display is switched to full screen.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour
{

	/// <summary>
	/// 16:9.
	/// </summary>
	public float _aspect = 1.7777777f;
	public float CurrentAspectRatio
	{
		set
		{
			_aspect = value;
			if (!Screen.fullScreen)
			{
				// In a window the width is kept: 1280 wide at 16/9 gives 720 high. In full screen
				// the height is kept instead.
				Screen.SetResolution(Screen.width, (int)(Screen.width / CurrentAspectRatio), false);
				LastReso.x = Screen.width;
				LastReso.y = (int)(Screen.width / CurrentAspectRatio);
			}
			else
			{
				Screen.SetResolution((int)(Screen.height * CurrentAspectRatio), Screen.height, true);
			}

		}

		get
		{
			return _aspect;
		}
	}

	public Vector2 LastReso;
	int res;
	int sameResCount = 10;

	void Awake()
	{
		CM.screenManager = this;
	}

	private void LockAspect()
	{
		// Acts only on a window narrower than the display. A width change takes precedence, and
		// otherwise a height change sets the width.
		if (!Screen.fullScreen)
		{
			if (Screen.currentResolution.width != Screen.width)
			{
				if ((int)LastReso.x != Screen.width)
				{
					Screen.SetResolution(Screen.width, (int)(Screen.width / CurrentAspectRatio), false);
					LastReso.x = Screen.width;
					LastReso.y = (int)(Screen.width / CurrentAspectRatio);
				}
				else if ((int)LastReso.y != Screen.height)
				{
					Screen.SetResolution((int)(Screen.height * CurrentAspectRatio), Screen.height, false);
					LastReso.x = (int)(Screen.height * CurrentAspectRatio);
					LastReso.y = Screen.height;
				}
			}
		}
	}

	void Start()
	{
		if (Screen.fullScreen)
		{
			// Starting in full screen, the window size to return to defaults to 800×450.
			LastReso.x = 800;
			LastReso.y = 450;
		}
		else
		{
			LastReso.x = Screen.width;
			LastReso.y = Screen.height;
		}
	}

	private void Update()
	{
		// Also invokes the full-screen button's onClick listeners, alongside switching.
		if (Screen.currentResolution.width == Screen.width && !Screen.fullScreen)
		{
			SwitchFullscreen(true);
			CM.configPanel.bt_FullScreen.onClick.Invoke();
		}

		int reso = Screen.width * Screen.height;
		if (reso == res)
		{
			sameResCount++;
		}
		else
		{
			res = reso;
			// The first frame reads an area different from the initial 0, so at least 11 steady
			// frames are needed before LockAspect runs.
			sameResCount = 0;
		}
		if (sameResCount > 10) { this.LockAspect(); }
	}

	public void SwitchFullscreen()
	{
		if (!Screen.fullScreen)
		{
			CM.configPanel.bt_FullScreen.onClick.Invoke();
		}
		else
		{
			CM.configPanel.bt_WindowMode.onClick.Invoke();
		}
		//コンフィグ画面開いてない時用
		this.SwitchFullscreen(!Screen.fullScreen);
	}

	public void SwitchFullscreen(bool b)
	{
		if (b)
		{
			// Stores the window size only when it is smaller than the display, so it can be
			// restored later.
			if (Screen.width != Screen.currentResolution.width)
			{
				LastReso.x = Screen.width;
				LastReso.y = Screen.height;
			}
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);


		}
		else
		{
			// Going back to a window as large as the display would change nothing visible, so the
			// stored size is halved.
			if ((LastReso.x == Screen.currentResolution.width) && (LastReso.y == Screen.currentResolution.height))
			{
				// A 1920×1080 display gives a 960×540 window.
				LastReso.x /= 2;
				LastReso.y /= 2;
			}
			Screen.SetResolution((int)LastReso.x, (int)LastReso.y, false);
		}
	}
}
