/*
 * Draws an on-screen steering wheel and turns a finger dragged around its centre into a rotation
 * angle, published each frame through the static angle the car script reads. A touch that begins
 * inside the wheel's rectangle is tracked by its finger id until it ends or is cancelled. While
 * the wheel is held, the change in the touch's angle from straight up is added or subtracted, and
 * the result is clamped to ±maximumRotationAngle. Once released, the wheel returns toward zero at
 * SteeringFreeSpeed degrees per second, and OnGUI draws the texture rotated by the same angle.
 */
using UnityEngine;

public class Steering : MonoBehaviour {
    public float maximumRotationAngle = 400f;
    public Texture2D SteeringTexture;
    private float SteeringSize = 500f;
    public Vector2 deltaPivot = Vector2.zero;

    public float SteeringFreeSpeed = 250f;
    private int touchId = -1;

    float RotationAngle;
    bool SteeringBeingHeld;
    Rect SteeringPosition;
    Vector2 SteeringCenter;
    float TempAngle;
    Vector2 touchPosition;

    public static float angle;
    void Start() {
	
	// Player preference values 1 to 5 pick a texture that ChangeTexture loaded in its Awake, so
	// that Awake must run first; any other value keeps the inspector texture.
	switch(PlayerPrefs.GetInt("Player")){
	case 1 : SteeringTexture = ChangeTexture.SteeringTextures[0];
				break;
	case 2 : SteeringTexture = ChangeTexture.SteeringTextures[1];
				break;
	case 3 : SteeringTexture = ChangeTexture.SteeringTextures[2];
				break;
	case 4 : SteeringTexture = ChangeTexture.SteeringTextures[3];
				break;
	case 5 : SteeringTexture = ChangeTexture.SteeringTextures[4];
				break;
	default : 
				break;
	}
	
	if(Screen.height > 768){
		SteeringSize = 550f;}
	else{
		SteeringSize = 350f;
	}
	    SteeringBeingHeld = false;
	    SteeringPosition = new Rect(10, Screen.height - SteeringSize, SteeringSize, SteeringSize);
	    // The rect uses GUI coordinates with y pointing down, while touches have y pointing up, so
	    // the centre's y is flipped to match touch positions.
	    SteeringCenter = new Vector2(SteeringPosition.x + SteeringPosition.width * 0.5f,
	                                    Screen.height - SteeringPosition.y - SteeringPosition.height * 0.5f);
	    RotationAngle = 0;
	}

	void Update() {
		// Uses the previous frame's rotation: a wheel turned 100 degrees gives −15.
		angle = -RotationAngle * 0.15f;
		if (SteeringBeingHeld) {
			foreach (Touch touch in Input.touches) {
				if (touch.fingerId == touchId) {
					touchPosition = touch.position;
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						SteeringBeingHeld = false;
				}
			}

			// Vector2.Angle is unsigned, from 0 to 180, so the side of the centre decides the
			// sign. Touches within 20 pixels of the centre are ignored.
			float CurrentAngle = Vector2.Angle(Vector2.up, touchPosition - SteeringCenter);
			if (Vector2.Distance(touchPosition, SteeringCenter) > 20f) {
				if (touchPosition.x > SteeringCenter.x)
					RotationAngle -= (CurrentAngle - TempAngle);
				else
					RotationAngle += (CurrentAngle - TempAngle);
			}

			if (RotationAngle > maximumRotationAngle)
				RotationAngle = maximumRotationAngle;
			else if (RotationAngle < -maximumRotationAngle)
				RotationAngle = -maximumRotationAngle;

			TempAngle = CurrentAngle;
		}
		else {
			foreach (Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Began) {
					if (SteeringPosition.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
						SteeringBeingHeld = true;
						TempAngle = Vector2.Angle(Vector2.up, touch.position - SteeringCenter);
						touchId = touch.fingerId;
					}
				}
			}
			if (!Mathf.Approximately(0f, RotationAngle)) {
				float deltaAngle = SteeringFreeSpeed * Time.deltaTime;
				// Snaps to zero rather than overshooting: at 250 degrees per second and 60 fps,
				// each step is about 4.2 degrees.
				if (Mathf.Abs(deltaAngle) > Mathf.Abs(RotationAngle)) {
					RotationAngle = 0f;
				} else {
					if (RotationAngle > 0)
						RotationAngle -= deltaAngle;
					else
						RotationAngle += deltaAngle;
		    }
		    }
		}

	}

    void OnGUI() {
        var matrix = GUI.matrix;
        GUIUtility.RotateAroundPivot(-RotationAngle, SteeringPosition.center + deltaPivot);
        GUI.DrawTexture(SteeringPosition, SteeringTexture);
        GUI.matrix = matrix;
    }
}
