/*
 * Runs the options screen. It loads ConfigData from a binary file, mirrors its values onto pairs
 * of toggle buttons and onto sliders, writes each click or slider change back into that
 * ConfigData, and saves it when the panel is hidden. Button groups show their state only through
 * sprite swaps, which ApplySystemButtonView redraws from config, so handlers change config first
 * and redraw afterwards. Screen mode and aspect go through CM.screenManager, and two confirmation
 * dialogs restore the system or volume defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using System;

public class ConfigPanel : FadeinPanel {

  /// <summary>
  /// Null until Start runs; every handler below dereferences it.
  /// </summary>
  [HideInInspector]
  public ConfigData config;

  public Sprite NormalButtonSprite;
  public Sprite SelectedButtonSprite;

  public Button bt_WindowMode;
  public Button bt_FullScreen;

  public Button bt_screen4_3;
  public Button bt_screen16_10;
  public Button bt_screen16_9;

  public Button bt_Cursor5s;
  public Button bt_Cursor10s;
  public Button bt_CursorAllways;

  public Button bt_SkipAll;
  public Button bt_SkipOnly;

  public Button bt_SyncVoiceYes;
  public Button bt_SyncVoiceNo;

  public Slider MessageSpeed;
  public Slider AutoSpeed;
  public Slider SkipSpeed;

  public Slider WindowOpacity;
  public Slider MasterVolume;
  public Slider BGMVolume;
  public Slider SEVolume;
  public Slider VoiceVolume;

  /// <summary>
  /// The order of these sliders is the order of the per-character values in
  /// ConfigData.CharacterVolumes and in the saved file.
  /// </summary>
  public List<CharacterVoiceVolume> characterVoiceVolumes;

  public Button SystemDefaultButton;
  public Button VolumeDefaultButton;

  public MessageDialog DefaultSystemDialog;
  public MessageDialog DefaultVolumeDialog;

  /// <summary>
  /// Each group is reset to the normal sprite before the button matching config is marked, so at
  /// most one button per group shows as selected. The fullscreen pair is read from
  /// Screen.fullScreen, not from config.
  /// </summary>
  void ApplySystemButtonView() {
    bt_FullScreen.image.sprite = NormalButtonSprite;
    bt_WindowMode.image.sprite = NormalButtonSprite;
    if (Screen.fullScreen) {
      bt_FullScreen.image.sprite = SelectedButtonSprite;
    } else {
      bt_WindowMode.image.sprite = SelectedButtonSprite;
    }

    bt_screen16_9.image.sprite = NormalButtonSprite;
    bt_screen16_10.image.sprite = NormalButtonSprite;
    bt_screen4_3.image.sprite = NormalButtonSprite;
    switch (config.Aspect) {
      case 0:
        bt_screen16_9.image.sprite = SelectedButtonSprite;
        break;
      case 1:
        bt_screen16_10.image.sprite = SelectedButtonSprite;
        break;
      case 2:
        bt_screen4_3.image.sprite = SelectedButtonSprite;
        break;
    }

    bt_Cursor5s.image.sprite = NormalButtonSprite;
    bt_Cursor10s.image.sprite = NormalButtonSprite;
    bt_CursorAllways.image.sprite = NormalButtonSprite;
    // Any CursorTime other than 5 or 10 marks the always button.
    switch (config.CursorTime) {
      case 5:
        bt_Cursor5s.image.sprite = SelectedButtonSprite;
        break;
      case 10:
        bt_Cursor10s.image.sprite = SelectedButtonSprite;
        break;
      default:
        bt_CursorAllways.image.sprite = SelectedButtonSprite;
        break;
    }

    bt_SkipAll.image.sprite = NormalButtonSprite;
    bt_SkipOnly.image.sprite = NormalButtonSprite;
    if (config.SkipALL) {
      bt_SkipAll.image.sprite = SelectedButtonSprite;
    } else {
      bt_SkipOnly.image.sprite = SelectedButtonSprite;
    }

    bt_SyncVoiceYes.image.sprite = NormalButtonSprite;
    bt_SyncVoiceNo.image.sprite = NormalButtonSprite;
    if (config.SyncVoice) {
      bt_SyncVoiceYes.image.sprite = SelectedButtonSprite;
    } else {
      bt_SyncVoiceNo.image.sprite = SelectedButtonSprite;
    }

    // Setting a slider's value raises onValueChanged when the value differs, so once Start has
    // added the listeners, the same number is written straight back into config.
    MessageSpeed.value = config.MessageSpeed;
    AutoSpeed.value = config.AutoSpeed;
    SkipSpeed.value = config.SkipSpeed;
    WindowOpacity.value = config.WindowOpacity;
  }
  /// <summary>
  /// Only the behaviour settings are copied from a fresh ConfigData; Aspect and the screen mode are
  /// left as they are.
  /// </summary>
  void SystemDefault() {
    var basis = new ConfigData();
    config.CursorTime = basis.CursorTime;
    config.SkipALL = basis.SkipALL;
    config.SkipSpeed = basis.SkipSpeed;
    config.MessageSpeed = basis.MessageSpeed;
    config.AutoSpeed = basis.AutoSpeed;
    config.WindowOpacity = basis.WindowOpacity;
    config.SyncVoice = basis.SyncVoice;
    ApplySystemButtonView();
  }

  void ApplyVolumeView() {
    MasterVolume.value = config.MasterVolume;
    BGMVolume.value = config.BGMVolume;
    SEVolume.value = config.SEVolume;
    VoiceVolume.value = config.VoiceVolume;
    // Character sliders are filled only when the saved list holds one value per slider. A file
    // with 3 values and 4 sliders leaves every character slider at its scene value.
    if (characterVoiceVolumes.Count == config.CharacterVolumes.Count)
    {
      for (int i = 0; i < characterVoiceVolumes.Count; i++)
      {
        characterVoiceVolumes[i].Volume.value = config.CharacterVolumes[i];
      }
    }
    
  }
  /// <summary>
  /// Master, BGM, SE and voice are set to 1.0, the same values ConfigData's field initialisers
  /// give.
  /// </summary>
  void VolumeDefault() {
    config.MasterVolume = 1.0f;
    config.BGMVolume = 1.0f;
    config.SEVolume = 1.0f;
    config.VoiceVolume = 1.0f;
    // One default per slider, so ApplyVolumeView resets them all whatever the file held.
    config.CharacterVolumes.Clear();
    for (int i = 0; i < characterVoiceVolumes.Count; i++) {
      config.CharacterVolumes.Add(1.0f);
    }

    ApplyVolumeView();
  }
  /// <summary>
  /// Registering in Awake sets CM.configPanel before the Start methods of other objects in the same
  /// scene run.
  /// </summary>
  void Awake() {
    CM.configPanel = this;
  }

  void Start() {
    base.Start();

    // Defaults of 1.0 per slider are added first. With no file, Load returns early and
    // ApplyVolumeView still finds one value per slider; a file that exists replaces the list with
    // whatever it holds.
    config = new ConfigData();
    for (int i = 0; i < characterVoiceVolumes.Count; i++) {
      config.CharacterVolumes.Add(1.0f);
    }
    // Any read error, such as a file shorter than the fixed header, discards the partly read
    // values. A fresh ConfigData is used instead, and its character list is empty, so the
    // character sliders keep their scene values.
    try {
      config.Load();
    } catch (Exception) {
      config = new ConfigData();
    }
    // The saved aspect is handed to the screen manager: 0 is 16:9, 1 is 16:10 and 2 is 4:3.
    CM.screenManager._aspect = new[] { 16f / 9f, 16f / 10f, 1.3333333f }[config.Aspect];
    bt_WindowMode.onClick.AddListener(new UnityAction(window));
    bt_FullScreen.onClick.AddListener(new UnityAction(fullscreen));
    bt_screen16_9.onClick.AddListener(new UnityAction(aspect169));
    bt_screen16_10.onClick.AddListener(new UnityAction(aspect1610));
    bt_screen4_3.onClick.AddListener(new UnityAction(aspect43));

    bt_Cursor5s.onClick.AddListener(new UnityAction(Cursor5s));
    bt_Cursor10s.onClick.AddListener(new UnityAction(Cursor10s));
    bt_CursorAllways.onClick.AddListener(new UnityAction(CursorAllways));
    bt_SkipAll.onClick.AddListener(new UnityAction(SkipALL));
    bt_SkipOnly.onClick.AddListener(new UnityAction(SkipOnly));
    bt_SyncVoiceYes.onClick.AddListener(new UnityAction(SyncVoiceYes));
    bt_SyncVoiceNo.onClick.AddListener(new UnityAction(SyncVoiceNo));
    MessageSpeed.onValueChanged.AddListener(new UnityAction<float>(messageSpeed));
    AutoSpeed.onValueChanged.AddListener(new UnityAction<float>(autoSpeed));
    SkipSpeed.onValueChanged.AddListener(new UnityAction<float>(skipSpeed));
    WindowOpacity.onValueChanged.AddListener(new UnityAction<float>(windowOpacity));

    // Sprite
    ApplySystemButtonView();
    // RemoveAllListeners clears only listeners added from script. The Yes button then runs these
    // two in order: apply the defaults, then hide the dialog.
    DefaultSystemDialog.YesButton.onClick.RemoveAllListeners();
    DefaultSystemDialog.YesButton.onClick.AddListener(new UnityAction(SystemDefault));
    DefaultSystemDialog.YesButton.onClick.AddListener(new UnityAction(DefaultSystemDialog.Hide));
    SystemDefaultButton.onClick.AddListener(new UnityAction(DefaultSystemDialog.Show));

    // Volume
    MasterVolume.onValueChanged.AddListener(new UnityAction<float>(masterVolume));
    BGMVolume.onValueChanged.AddListener(new UnityAction<float>(bgmVolume));
    SEVolume.onValueChanged.AddListener(new UnityAction<float>(seVolume));
    VoiceVolume.onValueChanged.AddListener(new UnityAction<float>(voiceVolume));
    ApplyVolumeView();
    DefaultVolumeDialog.YesButton.onClick.RemoveAllListeners();
    DefaultVolumeDialog.YesButton.onClick.AddListener(new UnityAction(VolumeDefault));
    DefaultVolumeDialog.YesButton.onClick.AddListener(new UnityAction(DefaultVolumeDialog.Hide));
    VolumeDefaultButton.onClick.AddListener(new UnityAction(DefaultVolumeDialog.Show));

    // A right mouse release can close the panel through OnRightButtonUp.
    CM.inputManager.OnRightButtonUp += OnRightButtonUp;

  }
  void OnRightButtonUp() {
    // Closes only while the panel is visible and GlobalData's isTopMostScreenGuard accepts this
    // transform.
    if (visible && GlobalData.Instance.isTopMostScreenGuard(transform)) {
      Hide();
    }
  }

  /// <summary>
  /// The sprites are set from the requested mode, not read back from Screen.fullScreen.
  /// </summary>
  void window() {
    CM.screenManager.SwitchFullscreen(false);
    bt_WindowMode.image.sprite = SelectedButtonSprite;
    bt_FullScreen.image.sprite = NormalButtonSprite;
  }
  void fullscreen() {
    CM.screenManager.SwitchFullscreen(true);
    bt_WindowMode.image.sprite = NormalButtonSprite;
    bt_FullScreen.image.sprite = SelectedButtonSprite;
  }

  /// <summary>
  /// Each aspect choice stores its index, forces windowed mode, then applies the ratio through
  /// setAspect. The index and the ratio must agree with the array in Start.
  /// </summary>
  void aspect43() {
    config.Aspect = 2;
    window();
    // The coroutine is started by name, so renaming setAspect breaks this at run time with no
    // compile error.
    StartCoroutine("setAspect", 1.3333333f);
  }
  void aspect169() {
    config.Aspect = 0;
    window();
    StartCoroutine("setAspect", 16f / 9f);
  }
  void aspect1610() {
    config.Aspect = 1;
    window();
    StartCoroutine("setAspect", 16f / 10f);
  }
  /// <summary>
  /// Waits one frame after window() before setting the ratio and redrawing, so the redraw reads
  /// screen state from the following frame.
  /// </summary>
  IEnumerator setAspect(float f) {
    yield return null;
    CM.screenManager.CurrentAspectRatio = f;
    ApplySystemButtonView();
  }
  /// <summary>
  /// The slider handlers store the raw slider value; its range comes from the slider's own min and
  /// max.
  /// </summary>
  void messageSpeed(float f) {
    config.MessageSpeed = f;
  }
  void autoSpeed(float f) {
    config.AutoSpeed = f;
  }
  void skipSpeed(float f) {
    config.SkipSpeed = f;
  }
  void windowOpacity(float f) {
    config.WindowOpacity = f;
  }

  void Cursor5s() {
    config.CursorTime = 5;
    ApplySystemButtonView();
  }
  void Cursor10s() {
    config.CursorTime = 10;
    ApplySystemButtonView();
  }
  /// <summary>
  /// Stores a large count rather than a flag; ApplySystemButtonView treats any value other than 5
  /// or 10 as this choice.
  /// </summary>
  void CursorAllways() {
    config.CursorTime = 10000000;
    ApplySystemButtonView();
  }
  /// <summary>
  /// Each toggle handler changes one field and then redraws every group.
  /// </summary>
  void SkipALL() {
    config.SkipALL = true;
    ApplySystemButtonView();
  }
  void SkipOnly() {
    config.SkipALL = false;
    ApplySystemButtonView();
  }
  void SyncVoiceYes() {
    config.SyncVoice = true;
    ApplySystemButtonView();
  }
  void SyncVoiceNo() {
    config.SyncVoice = false;
    ApplySystemButtonView();
  }

  /// <summary>
  /// The volume handlers only store the value in config; none of them touches an audio source.
  /// </summary>
  void masterVolume(float f) {
    config.MasterVolume = f;
  }
  void bgmVolume(float f) {
    config.BGMVolume = f;
  }
  void seVolume(float f) {
    config.SEVolume = f;
  }
  void voiceVolume(float f) {
    config.VoiceVolume = f;
  }

  /// <summary>
  /// Sets the slider only. The value reaches config.CharacterVolumes when Hide rebuilds the list,
  /// and an index outside the slider list throws ArgumentOutOfRangeException.
  /// </summary>
  public void SetCharacterValue(int i, float f)
  {
    characterVoiceVolumes[i].Volume.value = f;
  }

  /// <summary>
  /// Declared with new, so it runs only when called through a ConfigPanel reference, as
  /// OnRightButtonUp does; a call typed as FadeinPanel skips the save. The character list is
  /// rebuilt from the sliders, so the file holds one value per slider.
  /// </summary>
  public new void Hide() {
    base.Hide();
    config.CharacterVolumes = new List<float>();
    for (int i = 0; i < characterVoiceVolumes.Count; i++)
    {
      config.CharacterVolumes.Add(characterVoiceVolumes[i].Volume.value);
    }
    config.Save();
  }
}

[System.Serializable]
public class CharacterVoiceVolume
{
  public string CharacterName;
  public Slider Volume;
}


/// <summary>
/// Save writes these settings as raw binary in field order, and Load reads them back in the same
/// order. Aspect, SkipALL and SyncVoice start at 0, false and false.
/// </summary>
public class ConfigData {

  public int Aspect;
  public bool SkipALL;
  public bool SyncVoice;

  public float MessageSpeed = 0.5f;
  public float SkipSpeed = 0.5f;
  public float AutoSpeed = 0.5f;
  public float WindowOpacity = 1.0f;
  public int CursorTime = 5;
  public float MasterVolume = 1.0f;
  public float BGMVolume = 1.0f;
  public float SEVolume = 1.0f;
  public float VoiceVolume = 1.0f;
  
  public List<float> CharacterVolumes;

  /// <summary>
  /// Every ConfigData points at the same Config.dat under Application.dataPath, including the
  /// temporary one built in SystemDefault.
  /// </summary>
  private string Filename;
  public ConfigData() {
    Filename = Application.dataPath + "\\Config.dat";
    CharacterVolumes = new List<float>();
  }
  public void Save() {
    // FileMode.Create truncates any existing file. The layout is a 4-byte Aspect, four 4-byte
    // floats, a 4-byte CursorTime, two 1-byte bools and four 4-byte volumes, 42 bytes in all, then
    // 4 bytes per character volume. Example: 3 characters give 54 bytes.
    var fs = new FileStream(Filename, FileMode.Create);
    using (var bw = new BinaryWriter(fs)) {
      bw.Write(Aspect);
      bw.Write(MessageSpeed);
      bw.Write(SkipSpeed);
      bw.Write(AutoSpeed);
      bw.Write(WindowOpacity);
      bw.Write(CursorTime);
      bw.Write(SkipALL);
      bw.Write(SyncVoice);
      bw.Write(MasterVolume);
      bw.Write(BGMVolume);
      bw.Write(SEVolume);
      bw.Write(VoiceVolume);
      for (int i = 0; i < CharacterVolumes.Count; i++) {
        bw.Write(CharacterVolumes[i]);
      }
    }
    fs.Close();
  }
  public void Load() {
    // A missing file leaves every field unchanged, including any character volumes already added.
    if(!File.Exists(Filename)) { return; }
    var fs = new FileStream(Filename, FileMode.Open);
    using (var br = new BinaryReader(fs)) {
      Aspect = br.ReadInt32();
      MessageSpeed = br.ReadSingle();
      SkipSpeed = br.ReadSingle();
      AutoSpeed = br.ReadSingle();
      WindowOpacity = br.ReadSingle();
      CursorTime = br.ReadInt32();
      SkipALL = br.ReadBoolean();
      SyncVoice = br.ReadBoolean();
      MasterVolume = br.ReadSingle();
      BGMVolume = br.ReadSingle();
      SEVolume = br.ReadSingle();
      VoiceVolume = br.ReadSingle();
      CharacterVolumes = new List<float>();
      // Everything after the 42-byte header is read as character volumes until the end of the
      // stream; a trailing piece shorter than 4 bytes makes ReadSingle throw.
      while (fs.Position < fs.Length) {
        CharacterVolumes.Add(br.ReadSingle());
      }
    }
    fs.Close();
  }
}
