using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Interpreter : MonoBehaviour
{
	/// <summary>
	/// Set only through SetSkip and SetAuto; Update and Next read them to drive automatic
	/// advancing.
	/// </summary>
	bool SkipNow = false;
	bool AutoNow = false;
	/// <summary>
	/// Seconds between skip steps, scaled by (1 - SkipSpeed slider): 0.02 with the slider at 0.5
	/// gives at most one Next per 0.01 s.
	/// </summary>
	public float SkipInterval = 0.02f;
	/// <summary>
	/// Seconds to wait after the text has finished typing, scaled the same way: 5 with the
	/// AutoSpeed slider at 0.6 gives 2 s.
	/// </summary>
	public float AutoInterval = 5.0f;
	public bool WaitFlag = false;//なにかを待つときはtrue
	/// <summary>
	/// While true, Next records no position and does not show text lines; it keeps reading until a
	/// command clears the flag or the script ends.
	/// </summary>
	public bool bSkipRegion = false;//バックログをつくるのをスキップ
	public bool editMode = true;
	/// <summary>
	/// Appended to Application.dataPath; every .txt file below it, subfolders included, is loaded.
	/// </summary>
	public string AssetPath = "\\000_Data\\Script";
	public string MacroPath = "\\000_Data\\Script";
	/// <summary>
	/// Compared with ScriptData.name, which is the file name without extension.
	/// </summary>
	public string FirstScriptIdx = "00000";
	private float LastSkipTime = 0;
	/// <summary>
	/// Zero means no finish time has been stamped yet for the current text.
	/// </summary>
	private float LastAutoTime = 0;
	private bool showCommands = true;

	private Vector2 scrollPosition;
	private Vector2 scrollPosition2;

	public bool GetSkip()
	{
		return this.SkipNow;
	}

	/// <summary>
	/// Sorted by name in UpdateData; CurrentScript is an index into it.
	/// </summary>
	public List<ScriptData> data;
	public List<MacroData> macroData;

	public void Awake()
	{
		CM.interpreter = this;
	}

	/// <summary>
	/// While skip or auto runs, the first right click only stops both; otherwise it fades the text
	/// window out over 0.15 s.
	/// </summary>
	private void OnRightButtonUP()
	{
		if (SkipNow || AutoNow)
		{
			CM.commandProcessor.StopSkip();
			CM.commandProcessor.StopAuto();
			return;
		}
		if (GlobalData.Instance.GetEnableScreenButton())
		{
			CM.textWindow.SetUserOpacity(0, 0.15f);
		}
	}

	/// <summary>
	/// Ignored while a UI object is selected. If the window was hidden by a right click, the click
	/// only brings it back. Otherwise it autosaves, advances and cancels skip and auto.
	/// </summary>
	private void OnLeftButtonUp()
	{
		if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
		{
			return;
		}
		if (CM.textWindow.GetUserOpacity() < 1.0f)
		{
			CM.textWindow.SetUserOpacity(1, 0.2f);
			return;
		}
		if (GlobalData.Instance.GetEnableScreenButton() &&
			GlobalData.Instance.GetEnableScreenButtonByChoice())
		{
			CM.savePanel.AutoSave();
			Next();
			CM.commandProcessor.StopSkip();
			CM.commandProcessor.StopAuto();
		}
	}

	public int GetCurrentLine()
	{
		return CurrentLine;
	}

	public string GetCurrentPosition()
	{
		// Gives for example "File:00000,Line: 12,11", where the last number is the line Next last
		// started from.
		return "File:" + data[CurrentScript].name + ",Line: " + CurrentLine + "," + LastLine;
	}

	public string GetCurrentScene()
	{
		return data[CurrentScript].name;
	}

	public int GetLastLine()
	{
		return LastLine;
	}

	/// <summary>
	/// Each line position Next started from outside skip regions, appended in order; LoadLast
	/// counts back from its end.
	/// </summary>
	public List<int> LastLineCollection;
	public RectTransform DebugInfo;

	/// <summary>
	/// Outside edit mode, data and macroData keep their serialized contents and no files are read.
	/// </summary>
	private void LoadOnStart()
	{
		if (editMode)
		{
			UpdateData();
		}
	}

	public void Start()
	{
		LoadOnStart();

		// Must come after LoadOnStart, because OpenScript searches data by name.
		OpenScript(FirstScriptIdx);

		CM.inputManager.OnLeftButtonUp += OnLeftButtonUp;
		CM.inputManager.OnRightButtonUp += OnRightButtonUP;
		showCommands = false;

		if (editMode)
		{
			this.DebugInfo.gameObject.SetActive(true);
		}
	}

	int CurrentScript = 0;
	int CurrentLine = 0;
	int LastLine = 0;

	public void Update()
	{
		if (Input.GetButtonUp("Next"))
		{
			OnLeftButtonUp();
		}

		// EditMode
		if (editMode)
		{
			// Every 120th frame the script and macro files are checked for changes.
			if ((Time.frameCount % 120) == 0)
			{
				// check new data
				CheckNew();
			}
		}

		// Skip
		bool bSkip = (Input.GetKey(KeyCode.LeftControl)) || (Input.GetKey(KeyCode.RightControl));
		// Scrolling the wheel down (negative y) counts the same as holding Ctrl.
		bSkip = bSkip || Input.mouseScrollDelta.y < 0;

		if (GlobalData.Instance.GetEnableScreenButton() &&
			GlobalData.Instance.GetEnableScreenButtonByChoice())
		{
			// At most one Next per frame. With the slider at 1 the threshold is 0, so skipping
			// advances every frame.
			if ((bSkip || this.SkipNow) && ((Time.time - LastSkipTime) > (this.SkipInterval * (1 - CM.configPanel.SkipSpeed.value))))
			{
				this.LastSkipTime = Time.time;
				this.Next();
			}
		}
		//Auto
		if (GlobalData.Instance.GetEnableScreenButton() &&
			GlobalData.Instance.GetEnableScreenButtonByChoice())
		{
			if (this.AutoNow && CM.textWindow.isFinished())
			{
				// The first frame the text is finished stamps the time; the interval counts from
				// then.
				if (CM.textWindow.isFinished() && LastAutoTime == 0)
				{
					LastAutoTime = Time.time;
				}

				if (CM.textWindow.isFinished() && (Time.time - LastAutoTime) > (this.AutoInterval * (1 - CM.configPanel.AutoSpeed.value)))
				{
					// Reset to the zero sentinel so the next text gets a fresh stamp.
					LastAutoTime = 0;
					this.Next();
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.C))
		{
			showCommands = !showCommands;
		}
	}

	/// <summary>
	/// Replays the script from its start up to the target line so every command before it takes
	/// effect, with the selection window hidden meanwhile. The replay runs with the given
	/// parameters (as GetAllParams writes them) and regions, so the blocks they select run as
	/// they did; none are given for a new start.
	/// </summary>
	public void Load(string file, int line, string param = "", List<string> regions = null)
	{
		GlobalData.Instance.ReadAllParams(param);
		ResetALL();

		CM.commandProcessor.LoadingMode = true;
		CM.commandProcessor.ShowSelection = false;//ロードしてるときはセレクションウィンドウださない



		OpenScript(file);
		// Set after OpenScript, which clears RegionString.
		GlobalData.Instance.RegionString = regions ?? new List<string>();

		// Each Next also records LastLine, and one call may advance several lines through
		// commands, so CurrentLine can end past the target. A target past the script's end stops
		// at the end.
		while (CurrentLine < line && CurrentLine < data[CurrentScript].lines.Count)
		{
			Next();
		}
		CM.commandProcessor.ShowSelection = true;//ロードし終わったら表示

		// Completes any half-typed text and drops the backlog written during the replay. The final
		// Next then shows the line at the target normally.
		CM.textWindow.Finish();
		CM.backlog.Clear();
		Next();

		CM.commandProcessor.LoadingMode = false;
	}

	public void LoadLast(int num)
	{
		UpdateData();

		if (LastLineCollection.Count <= num)
		{//文頭
			Load(data[CurrentScript].name, 0, GlobalData.Instance.GetAllParams(), GlobalData.Instance.RegionString);
			return;
		}

		Load(data[CurrentScript].name, LastLineCollection[LastLineCollection.Count - num - 1], GlobalData.Instance.GetAllParams(), GlobalData.Instance.RegionString);
	}

	/// <summary>
	/// Resets the display subsystems and LastLine only; CurrentScript, CurrentLine and
	/// LastLineCollection keep their values.
	/// </summary>
	public void ResetALL()
	{
		CM.textWindow.Reset();
		CM.charaManager.Reset();
		CM.stillManager.Reset();

		CM.overlayEffect.Reset();
		CM.selectButtonPanel.Reset();
		CM.audioManager.Reset();


		CM.cameraMove.Reset();

		LastLine = 0;
	}

	public void Next()
	{
		// Each advance clears the wait and shows the window at once, even after a right click hid
		// it.
		WaitFlag = false;
		CM.textWindow.SetUserOpacity(1, 0);

		// A call made while text is still typing only completes it, without advancing.
		if (!CM.textWindow.isFinished())
		{
			CM.textWindow.Finish();
			return;
		}

		if (!bSkipRegion)
		{
			LastLine = CurrentLine;
			LastLineCollection.Add(LastLine);
		}

		// At the script's end nothing further happens, though the position is still recorded
		// above.
		if (data[CurrentScript].lines.Count <= CurrentLine)
		{
			return;
		}

		string Line = data[CurrentScript].lines[CurrentLine];
		CurrentLine++;
		// For lines ["@a", "@b", "Hello"] from 0, both commands run and the loop stops with Line
		// "Hello" and CurrentLine 3.
		while (CM.commandProcessor.ProcessCommand(Line))//コマンド以外の行がみつかるまでループ
		{
			if (CurrentLine >= data[CurrentScript].lines.Count)
			{
				break;
			}
			Line = data[CurrentScript].lines[CurrentLine];
			CurrentLine++;
		}

		// The loop can end at the script's end with a command or comment in Line, which is then
		// not shown.
		if (CM.commandProcessor.isComment(Line))
		{
		}
		else if (CM.commandProcessor.isCommand(Line))
		{
		}
		else
		{
			//コマンドが見つからなければメッセージを表示する							

			//リージョンテキストボタン処理中はテキスト出力をキャンセル
			if (!bSkipRegion)
			{
				//名前付き音声用処理
				string[] elements = Line.Split(":".ToCharArray());
				string Voice = "";
				string Text = "";
				string Name = "";
				switch (elements.Length)
				{
					case 1://テキストのみ
						Text = elements[0];
						break;
					case 2://名前とテキスト
						Name = elements[0];
						Text = elements[1];
						break;
					case 3://名前とテキストと音声
						Name = elements[0];
						Text = elements[1];
						Voice = elements[2];
						break;
				}

				//テキスト表示
				CM.textWindow.SetText(Text);

				// A failing voice is only logged with the position, so the text and name are still
				// set.
				try
				{
					//スキップ中じゃなくても、音声がなければ(nullだったら)画面は止める
					if (!string.IsNullOrEmpty(Voice))
					{
						CM.audioManager.PlayVoice(Voice, 0);
					}
					else if (CM.configPanel.config.SyncVoice)
					{
						CM.audioManager.StopVoice();
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("エラー:" + e.Message + GetCurrentPosition());
				}

				//名前セット
				CM.nameWindow.SetName(Name);

				//既読管理
				string currentScript = data[CurrentScript].name + "@@" + CurrentLine;
				bool UnreadLine = !CM.systemSave.isContainKidoku(currentScript);

				//未読行まで来たらスキップしない
				if (UnreadLine && SkipNow && !CM.configPanel.config.SkipALL)
				{
					CM.commandProcessor.StopSkip();
				}

				// The system save is written only when a line was newly marked as read.
				if (!SkipNow)
				{ //スキップ中は既読にしない
					CM.textEnd.SetKidoku(!UnreadLine);
					CM.systemSave.AddKidoku(currentScript);
					if (UnreadLine) {
						CM.systemSave.Save();
					}
				}

				//バックログに追加
				CM.backlog.AddText(Name + (string.IsNullOrEmpty(Name) ? "" : ":") + Text, Voice);
			}
			else
			{
				//テキストがなくなるまで読む
				Next();
			}
		}
	}

	/// <summary>
	/// Unlike OpenScript it always selects data[0], clears the parameters and resets the position
	/// without searching.
	/// </summary>
	public void OpenStartScript(){
		GlobalData.Instance.RegionString = new List<string>();
		CM.interpreter.bSkipRegion = false;
		ResetALL();

		LastLine = 0;
		CurrentScript = 0;
		CurrentLine = 0;
		GlobalData.Instance.ResetAllParams();
	}

	/// <summary>
	/// If no script name matches, CurrentScript and CurrentLine keep their values.
	/// </summary>
	public void OpenScript(string scriptIdx)
	{
		GlobalData.Instance.RegionString = new List<string>();
		CM.interpreter.bSkipRegion = false;
		ResetALL();

		LastLine = 0;
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].name.CompareTo(scriptIdx) == 0)
			{
				CurrentScript = i;
				CurrentLine = 0;
				break;
			}
		}
	}

	public void Error()
	{
		Debug.LogError("エラー：" + data[CurrentScript].name + "," + CurrentLine + "," + data[CurrentScript].lines[CurrentLine]);
	}

	/// <summary>
	/// Any changed macro forces every script to reload, since their expansions may differ. Any
	/// reload replays to the last recorded position with the current parameters and regions.
	/// </summary>
	public void CheckNew()
	{
		bool forceReload = false;
		for (int i = 0; i < macroData.Count; i++)
		{
			if (macroData[i].checkReload())
			{
				forceReload = true;
			}
		}

		bool needReload = false;

		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].checkReload(forceReload, macroData))
			{
				needReload = true;
			}
		}
		if (needReload)
		{
			int lastline = 0;
			if (LastLineCollection.Count > 0)
			{
				lastline = LastLineCollection[LastLineCollection.Count - 1];
			}
			this.Load(data[CurrentScript].name, lastline, GlobalData.Instance.GetAllParams(), GlobalData.Instance.RegionString);
		}
	}

	public void UpdateData()
	{
		// Macros are loaded first because ScriptData expands them while reading.
		string scriptpath = Application.dataPath + MacroPath;
		this.macroData = new List<MacroData>();
		string[] files = System.IO.Directory.GetFiles(scriptpath, "*.txt", System.IO.SearchOption.AllDirectories);//✕ TopDirectoryOnly ○ AllDirectories
		foreach (string f in files)
		{
			var info = new System.IO.FileInfo(f);
			MacroData newdata = new MacroData(info.FullName);
			this.macroData.Add(newdata);
		}

		scriptpath = Application.dataPath + AssetPath;
		this.data = new List<ScriptData>();
		files = System.IO.Directory.GetFiles(scriptpath, "*.txt", System.IO.SearchOption.AllDirectories);
		// Sorted by name in natural order, so data[0] is the first script whatever the file system's order.
		System.Array.Sort(files, new LogicalStringComparer());
		foreach (string f in files)
		{
			var info = new System.IO.FileInfo(f);
			ScriptData newdata = new ScriptData(info.FullName, macroData);
			this.data.Add(newdata);
		}
	}

	public void OnGUI()
	{

	}

	public void SetSkip(bool b)
	{
		this.SkipNow = b;
	}

	public void SetAuto(bool b)
	{
		this.AutoNow = b;
	}

	public void OpenCurrentScriptInOtherProgram()
	{
		// Opens the file with the operating system's default handler for its type.
		System.Diagnostics.Process.Start(data[CurrentScript].fullPath);
	}

}
