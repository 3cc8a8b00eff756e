/*
 * A static registry through which components reach each other. Each component assigns itself in
 * Awake; AudioManager, Backlog and CharacterManager do this here. Other code reads the properties
 * later, for example Backlog subscribing to CM.inputManager in Start. Unity runs Awake on objects
 * active at scene load before any Start, so reads made in Start find those components. Reads made
 * inside another Awake depend on script order.
 */
using UnityEngine;

public static class CM
{
	public static WindowQuitButton windowQuitButton
	{
		get;
		set;
	}

	public static MovieManager movieManager
	{
		get;
		set;
	}

	public static DebugInfo debugInfo
	{
		get;
		set;
	}

	public static TextEnd textEnd
	{
		get;
		set;
	}

	public static SystemSave systemSave
	{
		get;
		set;
	}

	public static SoundPlayer soundPlayer
	{
		get;
		set;
	}

	public static ConfigPanel configPanel
	{
		get;
		set;
	}

	public static SavePanel savePanel
	{
		get;
		set;
	}

	public static AutoSave autoSave
	{
		get;
		set;
	}

	public static SkipButton skipButton
	{
		get;
		set;
	}

	public static AutoButton autoButton
	{
		get;
		set;
	}

	public static Interpreter interpreter
	{
		get;
		set;
	}

	public static Backlog backlog
	{
		get;
		set;
	}

	public static InputManager inputManager
	{
		get;
		set;
	}

	public static AudioManager audioManager
	{
		get;
		set;
	}

	public static TextWindow textWindow
	{
		get;
		set;
	}

	public static CharaNameWindow nameWindow
	{
		get;
		set;
	}

	public static StillManager stillManager
	{
		get;
		set;
	}

	/// <summary>
	/// Has the same type as stillManager, but the two properties are set independently.
	/// </summary>
	public static StillManager bgManager2
	{
		get;
		set;
	}

	public static CharacterManager charaManager
	{
		get;
		set;
	}

	public static CommandProcessor commandProcessor
	{
		get;
		set;
	}

	public static OverlayEffect overlayEffect
	{
		get;
		set;
	}

	public static CameraMove cameraMove
	{
		get;
		set;
	}

	public static SelectButtonPanel selectButtonPanel
	{
		get;
		set;
	}

	public static ScreenManager screenManager
	{
		get;
		set;
	}
}
