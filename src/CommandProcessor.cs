/// <summary>
/// Runs scenario script one line at a time. ProcessCommand drops comments, rejects macro lines and
/// hands plain text back with false. Lines like "#NAME=a,b,c" are split into an upper-cased command
/// name and comma-separated arguments that drive a large switch. Each case forwards parsed numbers
/// and names to managers reached through the shared CM registry, where Awake also registers this
/// component. A region flag kept on CM.interpreter turns every line up to the next ENDREGION into a
/// no-op, and any exception is logged and swallowed so the method returns true instead of throwing.
/// </summary>
public class CommandProcessor : UnityEngine.MonoBehaviour {
    /// <summary>
    /// When false, CHOICE lines are consumed without showing buttons and without stopping skip or
    /// auto.
    /// </summary>
    public bool ShowSelection = true;

    public FadeinPanel TitlePanel; //タイトルをもとに戻すパネル参照
    public FadeinPanel ExtraPanel; //エクストラ
    /// <summary>
    /// Only CAMERA_SHAKE, CAMERA_FLASH, CAMERA_CAPTURE and MOVIE check this flag, so fades, moves,
    /// audio and UNLOCK saves still run in this mode.
    /// </summary>
    public bool LoadingMode; //セーブ中などに画像生成などのUnity特有な命令をスキップするモード
    
    /// <summary>
    /// Turns skip off both on the button and in the interpreter so the toggle's look and the real
    /// state agree. It is called before CHOICE, NOSKIP, GOTO_START and MOVIE.
    /// </summary>
    public void StopSkip()
    {
        CM.skipButton.Toggle(false);
        CM.interpreter.SetSkip(false);
    }

    /// <summary>
    /// Same pairing as StopSkip, for auto-advance.
    /// </summary>
    public void StopAuto()
    {
        CM.autoButton.Toggle(false);
        CM.interpreter.SetAuto(false);
    }

    /// <summary>
    /// Registers in CM so other components and the commands themselves can reach this instance;
    /// MOVIE calls StopSkip and StopAuto through this reference.
    /// </summary>
    private void Awake()
    {
        CM.commandProcessor = this; //コマンド参照登録
    }
    
    /// <summary>
    /// Reads str[0], so an empty string would throw. ProcessCommand only calls this after isComment
    /// has already consumed empty lines.
    /// </summary>
    public bool isCommand(string str)
    {
        return str[0] == '#';
    }
    
    /// <summary>
    /// Counting an empty line as a comment is what keeps the str[0] checks that follow in
    /// ProcessCommand from seeing an empty string.
    /// </summary>
    public bool isComment(string str)
    {
        return str.Length == 0 || (str[0] == '/' && str[1] == '/');
    }
    
	/// <summary>
	/// WAIT starts this through its name string, so renaming the method breaks WAIT. It raises
	/// WaitFlag, waits the given seconds and advances only if WaitFlag is still set, so anything
	/// that clears the flag during the wait cancels the automatic Next.
	/// </summary>
	private System.Collections.IEnumerator WaitForNext(float time) {
        CM.interpreter.WaitFlag = true;
        yield return new UnityEngine.WaitForSeconds(time);
        if(CM.interpreter.WaitFlag){
            CM.interpreter.Next();
        }
    }

	/// <summary>
	/// Returns true when the line is handled here: comments, $ lines, lines inside a skipped
	/// region, most commands, unknown commands and any line that threw. Returns false for
	/// non-command text and for NOP, WAIT, NOSKIP, GOTO_START, GOTO_NG, UNLOCK, UNLOCK_BGM, MOVIE
	/// and CLEAR.
	/// </summary>
	public bool ProcessCommand( string str ) {//================================================================コマンド処理
        try
        {
            if (isComment(str)) return true; //コメントは実行しない
            // A line starting with $ is logged as a macro error and consumed without running
            // anything.
            if (str[0] == '$')
            {
                UnityEngine.Debug.LogError("マクロエラー:"+str);
                return true;
            }
            if (!isCommand(str)) return false; //ターミナルに入力していないときそのまま文章として表示
            // Splitting on both '#' and '=' with empty entries removed turns "#BGM=town,2" into
            // ["BGM","town,2"]. A line with no '=' yields one element and leaves args empty. A
            // second '=' yields three elements, so args also stay empty.
            string[] command = str.Split("#=".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries );
            string[] args = new string[] { };
            if(command.Length == 2){
                // Empty entries are dropped, so "a,,b" becomes ["a","b"] and later values shift to
                // lower positions instead of leaving a blank slot.
                args = command[ 1 ].Split(
                    ",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries );
            }
            
            // Only the name is upper-cased, so "#bgm=Town" matches BGM while the argument keeps
            // its case.
            command[0] = command[0].ToUpper();
            // While a region is being skipped, every line returns here as handled and only
            // ENDREGION clears the flag. Regions are not counted, so a REGION inside a skipped
            // region is ignored and the first ENDREGION ends the skip.
            if(CM.interpreter.bSkipRegion && command[0]!="ENDREGION") return true;
            
            switch(command[0]){
            // Each REGION_* case can only set the skip flag when its test fails and never clears
            // it, so the lines after it run unless the test fails.
            case "REGION":
                // The body runs only when GlobalData's RegionString contains args[0].
                if(!GlobalData.Instance.RegionString.Contains(args[0])) CM.interpreter.bSkipRegion = true;
                break;
            case "ENDREGION":
                CM.interpreter.bSkipRegion = false; 
                break;
            // GetMaxParam returns an index into the list, the way GOTO_SCENE_MAX uses it. The body
            // therefore runs only when the first named parameter is the one picked as largest:
            // REGION_MAX=love,hate with love ahead gives 0 and runs.
            case "REGION_MAX":
                var list_max=new System.Collections.Generic.List<string>(); for (int i = 0; i < args.Length; i++) {list_max.Add(args[i]);}
                if(GlobalData.Instance.GetMaxParam(list_max) != 0) CM.interpreter.bSkipRegion = true; 
                break;
            // Same test with GetMinParam: the body runs only when the first parameter is the one
            // picked as smallest.
            case "REGION_MIN":
                var list_min=new System.Collections.Generic.List<string>(); for (int i = 0; i < args.Length; i++) {list_min.Add(args[i]);}
                if(GlobalData.Instance.GetMinParam(list_min) != 0) CM.interpreter.bSkipRegion = true; 
                break;
            // Skips when the parameter is greater than or equal to the value. REGION_LESS=love,10
            // runs its body for love 7 and skips it for love 10.
            case "REGION_LESS":
                if(GlobalData.Instance.GetParam(args[0]) >= float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.bSkipRegion = true; 
                break;
            // Skips at or below the value, so the body needs a strictly greater parameter.
            case "REGION_GREATER":
                if(GlobalData.Instance.GetParam(args[0]) <= float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.bSkipRegion = true; 
                break;
            // Exact float comparison: the body runs only when the parameter equals the parsed
            // value exactly.
            case "REGION_EQUAL":
                if(GlobalData.Instance.GetParam(args[0]) != float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.bSkipRegion = true; 
                break;
            case "REGION_NOT_EQUAL":
                if(GlobalData.Instance.GetParam(args[0]) == float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.bSkipRegion = true; 
                break;
            // Every listed clear name must be recorded, and one missing name skips the region.
            // With no arguments nothing is skipped.
            case "REGION_CLEARED":
                for(int i=0; i<args.Length; i++){
                    if(!CM.systemSave.isContainClear(args[i])) CM.interpreter.bSkipRegion = true;
                }
                break;
                
            // Skip and auto are stopped first so the player has to pick. Only args[2] is parsed,
            // as a float; the other three pass through as strings.
            case "CHOICE":
                if (!ShowSelection) return true;
                StopSkip();
                StopAuto();
                CM.selectButtonPanel.GenerateButtons(args[0], args[1], float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture), args[3]);
                break;
            
            // The first argument is scaled by 0.01, so 50 reaches RandomShake as 0.5.
            case "CAMERA_SHAKE":
                if (LoadingMode) break;
                CM.cameraMove.RandomShake(float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) * 0.01f, float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            // The colour components go to Color as given, unlike UI_COLOR, so they are on its 0 to
            // 1 scale. args[4] must parse as an integer for Pulse.
            case "CAMERA_FLASH":
                if (LoadingMode) break;
                CM.overlayEffect.SetMask(args[0]);
                CM.overlayEffect.fadeColor = new UnityEngine.Color(
                    float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture));
                CM.overlayEffect.NoUseScreenCapture = true;
                CM.overlayEffect.MaskValue.Pulse(int.Parse(args[4]), 1.0f, 0.0f, float.Parse(args[5], System.Globalization.CultureInfo.InvariantCulture));
                break;
            // Sets mask and colour like CAMERA_FLASH, then starts MaskValue with args[4] and 0,
            // where CAMERA_FADEIN passes 1.
            case "CAMERA_FADEOUT":
                CM.overlayEffect.SetMask(args[0]);
                CM.overlayEffect.fadeColor = new UnityEngine.Color(
                    float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture));
                CM.overlayEffect.NoUseScreenCapture = true;
                CM.overlayEffect.MaskValue.Start(float.Parse(args[4], System.Globalization.CultureInfo.InvariantCulture), 0);
                break;
            // Only the mask is set here, so the fade colour left by the last CAMERA_FADEOUT or
            // CAMERA_FLASH stays in use.
            case "CAMERA_FADEIN":
                CM.overlayEffect.SetMask(args[0]);
                CM.overlayEffect.MaskValue.Start(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), 1);
                break;
            case "CAMERA_CAPTURE":
                if (LoadingMode) break;
                CM.overlayEffect.Capture();
                break;
            // Start receives args[1] first and half of args[0] second, so BLACKBELT=0.2,1 calls
            // Start(1, 0.1).
            case "CAMERA_BLACKBELT":
                CM.overlayEffect.BlackBelt.Start(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture)*0.5f);
                break;
            // args[0..2] set the filter colour, then MultiAlpha.Start gets args[4] first and
            // args[3] second.
            case "CAMERA_FILTER":
                CM.overlayEffect.ColorFilter = new UnityEngine.Color(float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture),float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture));
                CM.overlayEffect.MultiAlpha.Start(float.Parse(args[4], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture));
                break;
            // As with the other Start calls, args[1] goes first and args[0] second.
            case "CAMERA_SEPIA":
                CM.overlayEffect.SepiaAlpha.Start(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "CAMERA_RESET":
                CM.overlayEffect.Reset();
                break;
            // z is fixed at 0. An optional third argument replaces the 0.5 default duration, and
            // any other count keeps the default.
            case "MOVE":
                var cameraPos = new UnityEngine.Vector3( float.Parse( args[0], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture ), 0 );
                float cameraTime = 0.5f;
                if( args.Length == 3 ){
                    cameraTime = float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.cameraMove.Move(cameraPos,cameraTime);
                break;
            // The character position's z is zeroed so the camera moves only in x and y.
            case "MOVE_TO_CHARA":
                UnityEngine.Vector3 tarPos = CM.charaManager.GetCharaPos(args[0]);
                tarPos.z = 0;
                float time = 0.5f;
                if(args.Length == 2){
                    time = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.cameraMove.Move(tarPos,time);
                break;
            // As with ROLL below, a second argument replaces the 0.5 default duration.
            case "ZOOM":
                float zoomTime = 0.5f;
                if(args.Length == 2){
                    zoomTime = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.cameraMove.Zoom(float.Parse( args[0], System.Globalization.CultureInfo.InvariantCulture ), zoomTime);
                break;
            case "ROLL":
                var rollTime = 0.5f;
                if(args.Length == 2){
                    rollTime = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.cameraMove.Roll(float.Parse( args[0], System.Globalization.CultureInfo.InvariantCulture ), rollTime);
                break;

            // args[0] and args[1] go to SetImage as strings, and the optional third is the
            // duration.
            case "CHARA_SET":
                float charaTime = 0.5f;
                if(args.Length == 3){
                    charaTime = float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.charaManager.SetImage ( args[0], args[1], charaTime );
                break;
            case "CHARA_IN":
                float charaTime2 = 0.5f;
                if(args.Length == 2){
                    charaTime2 = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.charaManager.SetOpacity ( args[0], 1 ,charaTime2);
                break;
            // The character's manpu is cleared over the same duration as its fade-out.
            case "CHARA_OUT":
                float charaTime3 = 0.5f;
                if(args.Length == 2){
                    charaTime3 = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.charaManager.SetOpacity ( args[0], 0 ,charaTime3);
                CM.charaManager.ClearManpu( args[0], charaTime3 );
                break;
            
            // The duration is read only when all five arguments are present; args[1..3] form the
            // target position, including z.
            case "CHARA_MOVE":
                float charaTime4 = 0.5f;
                if(args.Length == 5){
                    charaTime4 = float.Parse( args[4], System.Globalization.CultureInfo.InvariantCulture );
                }
                var charaMovePos = new UnityEngine.Vector3(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture));
                CM.charaManager.Move (args[0], charaMovePos, charaTime4);
                break;

            // Each longer form re-reads every earlier optional value. Defaults are offset 0, fade
            // 0 and move 0.5, and with five or more arguments all three defaults are kept.
            case "CHARA_SORT":
                var charaOrder = float.Parse( args[0], System.Globalization.CultureInfo.InvariantCulture );
                float charaOffset = 0;
                float charaFadeTime = 0;
                float charaMoveTime = 0.5f;
                if(args.Length == 2){
                    charaOffset = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                if(args.Length == 3){
                    charaOffset = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                    charaFadeTime = float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture );
                }
                if(args.Length == 4){
                    charaOffset = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                    charaFadeTime = float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture );
                    charaMoveTime = float.Parse( args[3], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.charaManager.Sort( charaOrder, charaOffset, charaFadeTime, charaMoveTime );
                break;

            // The two pulse cases differ only in direction: up (0,1,0) here and left (-1,0,0) for
            // CHARA_LR. The three numbers pass through in order.
            case "CHARA_UD":    
                CM.charaManager.SetPulse( args[0], new UnityEngine.Vector3(0,1,0), float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture),float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture) );
                break;
                
             case "CHARA_LR":    
                CM.charaManager.SetPulse( args[0], new UnityEngine.Vector3(-1,0,0), float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture),float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture) );
                break;

            // args[2] is parsed as the opacity and args[3], when present, as the duration.
            case "MANPU_OPACITY":
                var manpuTime = 0.5f; 
                if(args.Length == 4){
                    manpuTime = float.Parse( args[3], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.charaManager.SetManpuOpacity(args[0], args[1], float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture ), manpuTime );
                break;
            
            // args[0] and args[1] name the target, args[2..4] give the position and args[5] is an
            // optional duration.
            case "MANPU_MOVE":
                float manpuTime2 = 0.5f;
                if(args.Length == 6){
                    manpuTime2 = float.Parse( args[5], System.Globalization.CultureInfo.InvariantCulture );
                }
                var manpuMovePos = new UnityEngine.Vector3(float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[4], System.Globalization.CultureInfo.InvariantCulture));
                CM.charaManager.MoveManpu (args[0], args[1], manpuMovePos, manpuTime2);
                break;


            case "MANPU_CLEAR":
                var manpuTime3 = 0.5f; 
                if(args.Length == 2){
                    manpuTime3 = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.charaManager.ClearManpu( args[0], manpuTime3 );
                break;

            // The text is set to a single space, while the name is set to an empty string.
            case "CLEAR_TEXT":
                CM.textWindow.SetText(" ");
                CM.nameWindow.SetName("");
                break;
            case "UI_OPACITY":
                var uiTime = 0.5f; 
                if(args.Length == 2){
                    uiTime = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.textWindow.SetOpacity(float.Parse( args[0], System.Globalization.CultureInfo.InvariantCulture ), uiTime );
                break;
            // Values are given on a 0 to 255 scale and divided by 255, so 255,128,0,200 becomes
            // about (1, 0.502, 0, 0.784). All four are required.
            case "UI_COLOR":
                float colorR = float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture)/255.0f;
                float colorG = float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture)/255.0f;
                float colorB = float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture)/255.0f;
                float colorA = float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture)/255.0f;
                UnityEngine.Color col = new UnityEngine.Color(colorR, colorG, colorB, colorA);
                CM.textWindow.SetColor(col);
                break;
            
            // NOP does nothing but return false.
            case "NOP":
                return false;
            // Returns false right away; the coroutine advances later by calling Next itself.
            case "WAIT":
                StartCoroutine("WaitForNext", float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) );
                return false;
            
            case "NOSKIP":
                StopSkip();
                StopAuto();
                return false;
                
            // Backgrounds use the fixed slot name "BG", which BG_MOVE also targets.
            case "BGIMAGE":
                float BGtime = 0.5f; 
                if(args.Length == 2){
                    BGtime = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.stillManager.SetImage ( "BG", args[0], BGtime );
                break;
            // All four arguments are required, including the duration in args[3].
            case "BG_MOVE":
                var BGtargetPos = new UnityEngine.Vector3( float.Parse( args[0], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture ), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture) );
                CM.stillManager.Move( "BG", BGtargetPos, float.Parse( args[3], System.Globalization.CultureInfo.InvariantCulture ) );
                break;

            // The same name is passed as both slot and image, so STILL_MOVE, STILL_SIZE and the
            // other still commands address a still by its image name.
            case "STILL":
                var stillTime = 0.5f;
                if(args.Length == 2){
                    stillTime = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.stillManager.SetImage( args[0], args[0], stillTime );     
                break;

            case "STILL_MOVE":

                var stillTargetPos = new UnityEngine.Vector3( float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture ), float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture) );
                CM.stillManager.Move( args[0], stillTargetPos, float.Parse( args[4], System.Globalization.CultureInfo.InvariantCulture ) );
                break;

            case "STILL_SIZE":
                var stillTime2 = 0.5f;
                if(args.Length == 3){
                    stillTime2 = float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.stillManager.SetSize( args[0], float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture ), stillTime2 );
                break;

            case "STILL_OPACITY":
                var stillTime3 = 0.5f;
                if(args.Length == 3){
                    stillTime3 = float.Parse( args[2], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.stillManager.SetOpacity( args[0], float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture ), stillTime3 );
                break;
            
            // All seven arguments are required, and the last must be an integer.
            case "STILL_PULSE":    
                UnityEngine.Vector3 pulseParam = new UnityEngine.Vector3(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture),float.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture));
                CM.stillManager.SetPulse( args[0], pulseParam, float.Parse(args[4], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[5], System.Globalization.CultureInfo.InvariantCulture),int.Parse(args[6]) );
                break;

            // With no arguments every still is cleared. The duration is read only with exactly two
            // arguments.
            case "STILL_CLEAR":
                var stillTime4 = 0.5f;
                if(args.Length == 2){
                    stillTime4 = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                if( args.Length < 1){
                    CM.stillManager.ClearALL( stillTime4 );
                }else{
                    CM.stillManager.Clear( args[0], stillTime4 );
                }
                break;

            // Starts the track and raises the volume to 1 over the same duration, which defaults
            // to 0.
            case "BGM":
                float bgmTime = 0f;
                if(args.Length == 2){
                    bgmTime = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.audioManager.PlayBGM ( args[0], bgmTime );
                CM.audioManager.SetBGMVolume ( 1.0f, bgmTime);
                break;
            // Unlike BGM, the volume jumps to 1 at once while PlayBGM still gets the duration.
            case "BGM_PLAY":
                float bgmTime3 = 0f;
                if(args.Length == 2){
                    bgmTime3 = float.Parse( args[1], System.Globalization.CultureInfo.InvariantCulture );
                }
                CM.audioManager.PlayBGM ( args[0],bgmTime3 );
                CM.audioManager.SetBGMVolume ( 1.0f, 0 );
                break;
            // A missing or non-numeric argument leaves the stop time at 0 instead of throwing,
            // because TryParse writes 0 on failure.
            case "BGM_STOP":
                float bgmStopTime = 0f;
                if( args.Length == 1 ){
                    if(float.TryParse( args[ 0 ], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out bgmStopTime ) )
                    {
                        bgmStopTime = float.Parse( args[ 0 ], System.Globalization.CultureInfo.InvariantCulture );
                    }
                }
                CM.audioManager.StopBGM (bgmStopTime );

                break;
            // Both volume and duration are required.
            case "BGM_VOLUME":
                CM.audioManager.SetBGMVolume ( float.Parse(args[ 0 ], System.Globalization.CultureInfo.InvariantCulture), float.Parse( args[ 1 ], System.Globalization.CultureInfo.InvariantCulture ) );
                break;
            // The second and third values default to 1 and 0, and the last is always 1. With no
            // arguments, or four or more, nothing plays.
            case "SE":
                if( args.Length == 1){
                    CM.audioManager.PlaySE ( args[ 0 ], 1, 0, 1);
                }
                if( args.Length == 2){
                    CM.audioManager.PlaySE ( args[ 0 ], float.Parse( args[ 1 ], System.Globalization.CultureInfo.InvariantCulture ) , 0, 1);
                }
                if( args.Length == 3){
                    CM.audioManager.PlaySE ( args[ 0 ], float.Parse( args[ 1 ], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( args[ 2 ], System.Globalization.CultureInfo.InvariantCulture ), 1);
                }
                break;
                
			// A count other than 1 is reported through interpreter.Error before OpenScript runs.
			case "GOTO_SCENE":
                if(args.Length != 1){
                    CM.interpreter.Error();
                } 
				CM.interpreter.OpenScript ( args [ 0 ] );
				break;
            
            // Stops fast-forward, reopens the start script, shows the title panel and empties the
            // backlog.
            case "GOTO_START":
                StopSkip();
                StopAuto();
                CM.interpreter.OpenStartScript ();
                TitlePanel.Show();
                CM.backlog.Clear();
                return false;
                
            // Like GOTO_START, but it also shows ExtraPanel and leaves skip and auto as they are.
            case "GOTO_NG":
                CM.interpreter.OpenStartScript ();
                TitlePanel.Show();
                ExtraPanel.Show();
                CM.backlog.Clear();
                return false;
            

            // Arguments are file and parameter pairs. GOTO_SCENE_MAX=a,love,b,hate gives files
            // [a,b] and parameters [love,hate], and an index of 1 from GetMaxParam opens b. An odd
            // count throws on the last pair and ends in the catch.
            case "GOTO_SCENE_MAX":
                var max_fileNames = new System.Collections.Generic.List<string>();
                var max_params = new System.Collections.Generic.List<string>();
                for(int i=0;i<args.Length;i+=2){max_fileNames.Add(args[i]); max_params.Add(args[i+1]);}
                int max_imax = GlobalData.Instance.GetMaxParam(max_params);
                CM.interpreter.OpenScript ( max_fileNames[max_imax]);
                break;
                
            // Same pairing, opening the file at the index GetMinParam returns.
            case "GOTO_SCENE_MIN":
                var min_fileNames = new System.Collections.Generic.List<string>();
                var min_params = new System.Collections.Generic.List<string>();
                for(int i=0;i<args.Length;i+=2){min_fileNames.Add(args[i]); min_params.Add(args[i+1]);}
                int min_imin = GlobalData.Instance.GetMinParam(min_params);
                CM.interpreter.OpenScript ( min_fileNames[min_imin] );
                break;
                
            // The file name comes first, so the parameter and value sit one place later than in
            // REGION_LESS. If the comparison fails, nothing changes.
            case "GOTO_SCENE_LESS": 
                if(GlobalData.Instance.GetParam(args[1]) < float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.OpenScript ( args[0] );
                break;
                
            case "GOTO_SCENE_GREATER": 
                if(GlobalData.Instance.GetParam(args[1]) > float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.OpenScript ( args[0] );
                break;
                
            // Exact float equality decides the jump.
            case "GOTO_SCENE_EQUAL": 
                if(GlobalData.Instance.GetParam(args[1]) == float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.OpenScript ( args[0] );
                break;
                
            case "GOTO_SCENE_NOT_EQUAL": 
                if(GlobalData.Instance.GetParam(args[1]) != float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture)) CM.interpreter.OpenScript ( args[0] );
                break;
                
            
	        // Each unlock is written to the save at once.
	        case "UNLOCK":
				CM.systemSave.AddScene ( args[0] );
				CM.systemSave.Save ();
				return false;
            case "UNLOCK_BGM":
				CM.systemSave.AddBGM ( args[0] );
				CM.systemSave.Save ();
				return false;
            // In loading mode nothing happens. Otherwise the movie name is recorded with AddBGM
            // and saved, audio is muted, and skip and auto stop before playback; the optional
            // volume defaults to 1.
            case "MOVIE":
                if(!LoadingMode){
    				CM.systemSave.AddBGM ( args[0] );
    				CM.systemSave.Save ();
    				float volume = 1.0f;
    				if(args.Length == 2){
    				    volume = float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
    				}
    				CM.audioManager.Mute();
    				CM.commandProcessor.StopSkip();  
    				CM.commandProcessor.StopAuto();   
    				CM.movieManager.PlayMovie(args[0],true,volume);
				}
				return false;
            // With two arguments the second is recorded as the clear name, otherwise the first;
            // the save follows immediately.
            case "CLEAR":
                if(args.Length == 2){
                    CM.systemSave.AddClear ( args[1] );
                }else{
                    CM.systemSave.AddClear ( args[0] );
                }
				CM.systemSave.Save ();
				return false;
            // Unknown names are logged and, once they fall out of the switch, still count as
            // handled.
            default: 
    			UnityEngine.Debug.LogError( "不明なコマンド: " + command[0] );
				break;
			}
        }catch(System.Exception e)
        {
			// Missing arguments and unparsable numbers end up here. The log includes the
			// interpreter's position and the raw line, and the method then returns true.
			UnityEngine.Debug.LogError( "コマンドエラー:" + e.Message +","+CM.interpreter.GetCurrentPosition()+","+str);
        }
        return true;
    }
}
