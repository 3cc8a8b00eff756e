/// <summary>
/// Polls the mouse every frame and re-raises button presses, releases and wheel motion as events
/// for other components. It also hides the cursor once the mouse has rested for the configured
/// time.
/// </summary>
public class InputManager : UnityEngine.MonoBehaviour {

    public System.Action<float> OnWheelDelta;
    public System.Action OnLeftButtonDown;
    public System.Action OnRightButtonDown;
    public System.Action OnLeftButtonUp;
    public System.Action OnRightButtonUp;

	UnityEngine.Vector3 LastMovedPos;
	float LastMovedTime;
    
    void Awake()
    {
        CM.inputManager = this;
        // The empty handlers keep each event non-null, so Update can Invoke without null checks.
        OnWheelDelta       += (float x) => {};
        OnLeftButtonDown   += () => {};
        OnRightButtonDown  += () => {};
        OnLeftButtonUp     += () => {};
        OnRightButtonUp    += () => {};
    }

	void Update()
	{
        // Movements of 0.1 pixels or less do not reset the idle timer.
        if( ( LastMovedPos - UnityEngine.Input.mousePosition ).magnitude > 0.1f )
        {
            LastMovedPos = UnityEngine.Input.mousePosition;
            LastMovedTime = UnityEngine.Time.time;
        }

        // The cursor hides once the mouse has rested for the configured number of seconds.
        UnityEngine.Cursor.visible = UnityEngine.Time.time - LastMovedTime < CM.configPanel.config.CursorTime;
        
        // Button 0 is the left button and 1 the right.
        if( UnityEngine.Input.GetMouseButtonDown( 0 ) )
        {
            OnLeftButtonDown.Invoke();
        }

        if( UnityEngine.Input.GetMouseButtonDown( 1 ) )
        {
            OnRightButtonDown.Invoke();
        }

        if( UnityEngine.Input.GetMouseButtonUp( 0 ) )
        {
            OnLeftButtonUp.Invoke();
        }

        if( UnityEngine.Input.GetMouseButtonUp( 1 ) )
        {
            OnRightButtonUp.Invoke();
        }

        // Only vertical wheel movement is forwarded.
        if( UnityEngine.Input.mouseScrollDelta.y != 0 )
        {
            OnWheelDelta.Invoke( UnityEngine.Input.mouseScrollDelta.y );
        }
    }

}
