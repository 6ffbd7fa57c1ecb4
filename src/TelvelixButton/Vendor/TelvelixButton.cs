/*
 * Draws an on-screen texture button with Unity's immediate-mode GUI and turns finger events from
 * AKFingerGestures into down, up and press callbacks. Awake picks a texture for the display
 * density and a scale relative to the mdpi art. OnGUI draws it at DrawRect, tinted by an optional
 * timed colour fade. OnEnable and OnDisable hook the finger events only when ShouldRender is true.
 * TouchInside links the three finger handlers: a down inside sets it, a move outside clears it and
 * fires OnButtonUp, and a finger up while it is set fires OnButtonUp then OnButtonPress. Touches
 * are ignored while ParentalLock.visible is set, or while the button's target alpha is 0.5 or
 * less.
 */
using UnityEngine;

public class TelvelixButton : MonoBehaviour {
	public RuntimePlatform platform;
    public Texture2D mdpi;
    public Texture2D hdpi;
    public Texture2D xhdpi;
    public float buttonScale = 1.0f;
	public int GUIDepth;
    public Vector2 normalizedAnchor;
    public Vector2 inset;
    public Vector2 touchTargetSize;
	[HideInInspector]
	public Color destColor = Color.white;
    public delegate void TBSystemPreventShutdown();
    public static TBSystemPreventShutdown TBSystemPreventShutdownCallback;

    private Texture2D buttonTexture;
    private float resolutionScale;
	private Color srcColor = Color.white;
    private float fadeStartTime;
    private float fadeDuration;

    bool TouchInside { get; set; }

    public virtual void Awake() {
        if (xhdpi != null && DisplayMetricsUtil.GetResolutionType() == DisplayMetricsUtil.ResolutionType.xhdpi)
        {
            this.buttonTexture = xhdpi;
            // Ratio of the chosen art's width to the mdpi width, used to scale the insets; for
            // example, 192 px xhdpi art over 96 px mdpi art gives 2, so an inset of 10 becomes 20
            // px.
            this.resolutionScale = (float) xhdpi.width / (float) mdpi.width;
        }
        else if (hdpi != null && DisplayMetricsUtil.GetResolutionType() >= DisplayMetricsUtil.ResolutionType.hdpi)
        {
            this.buttonTexture = hdpi;
            this.resolutionScale = (float) hdpi.width / (float) mdpi.width;
        }
        else
        {
            this.buttonTexture = mdpi;
            this.resolutionScale = 1.0f;
        }

        // A zero-size touch target falls back to the chosen texture's pixel size; buttonScale is
        // applied later in TouchRect, not here.
        if (touchTargetSize.magnitude == 0)
        {
            touchTargetSize = new Vector2(buttonTexture.width, buttonTexture.height);
        }
    }
    
    public void OnGUI() {
        if(!ShouldRender()) return;
        Color prevGuiColor = GUI.color;
        GUI.depth = GUIDepth;
		if (fadeDuration > 0f) {
			// Color.Lerp clamps its factor to 0..1, so srcColor shows during the delay and
			// destColor stays once the fade is over; with a 0.5 s fade, 0.25 s after the start the
			// colour is halfway.
			GUI.color = Color.Lerp(this.srcColor, this.destColor, (Time.time - this.fadeStartTime) / fadeDuration);
		} else {
			GUI.color = this.destColor;
		}
		GUI.DrawTexture(DrawRect(), buttonTexture);
		// Restores the shared GUI colour so later OnGUI drawing is not tinted by this button's
		// fade.
		GUI.color = prevGuiColor;
    }

    public virtual void OnButtonDown() {
        Debug.Log("Button down");
    }

    public virtual void OnButtonUp() {
        Debug.Log("Button up");
    }

    public virtual void OnButtonPress() {
        Debug.Log("Button pressed");
    }

    public virtual bool ShouldRender() {
        return (Application.platform == platform || Application.isEditor); 
	}

	public virtual void FadeIn(float duration, float delay = 0f) {
		this.fadeDuration = duration;
		this.fadeStartTime = Time.time + delay;
		this.srcColor = new Color(1, 1, 1, 0);
		this.destColor = Color.white;
	}

	public virtual void FadeOut(float duration, float delay = 0f) {
		this.fadeDuration = duration;
		this.fadeStartTime = Time.time + delay;
		// The fade-out starts from whatever GUI.color holds when this is called.
		this.srcColor = GUI.color;
		this.destColor = new Color(1, 1, 1, 0);
	}

    void OnEnable() {
        if(ShouldRender()) {
			AKFingerGestures.OnFingerDown += OnFingerDown;
			AKFingerGestures.OnFingerMove += OnFingerMove;
			AKFingerGestures.OnFingerUp += OnFingerUp;
        }
    }

    void OnDisable() {
        // Uses the same check as OnEnable, so it removes exactly the handlers that were added.
        if(ShouldRender()) {
			AKFingerGestures.OnFingerDown -= OnFingerDown;
			AKFingerGestures.OnFingerMove -= OnFingerMove;
			AKFingerGestures.OnFingerUp -= OnFingerUp;
        }
    }

    void OnFingerDown(int fingerIndex, Vector2 fingerPos) {
    	if(ParentalLock.visible) return;
        if(HitTest(fingerPos)) {
            TouchInside = true;
            OnButtonDown();
        }
    }

    void OnFingerMove(int fingerIndex, Vector2 fingerPos) {
    	if(ParentalLock.visible) return;
        if(TouchInside && !HitTest(fingerPos)) {
            TouchInside = false;
            OnButtonUp();
        }
    }

    void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) {
    	if(ParentalLock.visible) return;
        // A press fires only if the finger is still inside when it lifts, since moving out clears
        // TouchInside. The finger index is not checked.
        if(TouchInside) {
            TouchInside = false;
            OnButtonUp();
            OnButtonPress();
        }
    }

    bool HitTest(Vector2 screenPos) {
        // Flips y with Screen.height to match the GUI rectangles, where y grows downward.
        return destColor.a > 0.5f && TouchRect().Contains(new Vector2(screenPos.x, Screen.height - screenPos.y));
    }

    Rect DrawRect() {
        Vector2 buttonSize = new Vector2(buttonTexture.width * buttonScale, buttonTexture.height * buttonScale);
        // The art is centred on the anchor point, then shifted by the scaled inset. For example,
        // anchor (1,0) on an 800x480 screen with 64x64 art, scale 1, inset (-40,40) and
        // resolutionScale 2 gives x = 800 - 32 - 80 = 688 and y = 0 - 32 + 80 = 48.
        return new Rect((normalizedAnchor.x * Screen.width) - buttonSize.x * 0.5f + inset.x * resolutionScale, (normalizedAnchor.y * Screen.height) - buttonSize.y * 0.5f + inset.y * resolutionScale, buttonSize.x, buttonSize.y);
    }

    Rect TouchRect() {
        Vector2 size = new Vector2(touchTargetSize.x * buttonScale, touchTargetSize.y * buttonScale);
        // Same centre as DrawRect but sized by touchTargetSize, so the touchable area can differ
        // from the drawn art.
        return new Rect((normalizedAnchor.x * Screen.width) - size.x * 0.5f + inset.x * resolutionScale, (normalizedAnchor.y * Screen.height) - size.y * 0.5f + inset.y * resolutionScale, size.x, size.y);
    }
}
