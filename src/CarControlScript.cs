/*
 * Drives a four-wheeled vehicle through its wheel colliders. Each frame it turns either the
 * touch-button flags or the keyboard axes into motor torque, brake torque and steering angles. It
 * derives an engine RPM from the wheels and the current gear ratio, and ShiftGearUpDown moves the
 * gear index from that RPM. The static click flags are set from outside the class and cleared in
 * Awake. The same RPM sets the engine sound pitch, which is muted while the body is touching an
 * object tagged Snow.
 */
using UnityEngine;
 
public class CarControlScript : MonoBehaviour {
    public bool EnableTouch = false;
    public WheelCollider FrontLeftWheel;
    public WheelCollider FrontRightWheel;
    public WheelCollider RearLeftWheel;
    public WheelCollider RearRightWheel;

    public float VehicleTorque = 100.0f;
    public float TopRPM = 500.0f;
    public float MinmumRPM = 100.0f;
	public float MassValueMobile = -0.75f;
	public float MassValueEditor = -1f;
    /// <summary>
    /// Update checks forward first, then brake, then backward, so forward wins when several flags
    /// are true at once.
    /// </summary>
    public static bool OnForwardClick = false;
    public static bool OnBackwardClick = false;
    public static bool OnBreakClick= false;

    /// <summary>
    /// Indexed by VehilcleCurrentGear every frame for both RPM and torque, so it must hold an entry
    /// at that index.
    /// </summary>
    public float[] vehilcleGearsRatio;
    public int VehilcleCurrentGear;
    private float CurrentRPM;
    /// <summary>
    /// 0 selects tilt steering and hides the on-screen wheel; 1 reads Steering.angle.
    /// </summary>
    public int InputControl;
    int Movevehicle;
    bool CollisionOn;
    void Awake()
    {
		OnForwardClick = false;
		OnBackwardClick = false;
		OnBreakClick = false;
		CollisionOn = true;
        Application.LoadLevelAdditive("Hud");
        if (EnableTouch)
        {
			Input.multiTouchEnabled = true;
			// Only the height of the centre of mass is replaced, keeping x and z; touch builds and
			// the editor use separate heights.
			gameObject.rigidbody.centerOfMass = new Vector3(gameObject.rigidbody.centerOfMass.x, MassValueMobile, gameObject.rigidbody.centerOfMass.z);
		}
        else
        {
				gameObject.rigidbody.centerOfMass = new Vector3(gameObject.rigidbody.centerOfMass.x, MassValueEditor, gameObject.rigidbody.centerOfMass.z);
        }
       
        // Defaults to 0 when the preference is unset, so tilt steering is the default.
        InputControl = PlayerPrefs.GetInt("Controls", 0);
        if(InputControl== 0)
            GameObject.Find("Steering").SetActive(false);
    }

    void Start()
    {
	if(PlayerPrefs.GetInt("SOUND") == 1){
		} 
    }

    void Update()
    {
		if (OnForwardClick == true) {
			Movevehicle = 1;
			FrontLeftWheel.brakeTorque =0;
			FrontRightWheel.brakeTorque =0;
			RearLeftWheel.brakeTorque = 0;		
			RearRightWheel.brakeTorque = 0;

		} else if (OnBreakClick == true) {
			Movevehicle = 0;
			FrontLeftWheel.brakeTorque = 60;
			FrontRightWheel.brakeTorque = 60;
			RearLeftWheel.brakeTorque = 60;		
			RearRightWheel.brakeTorque = 60;
		} else if (OnBackwardClick == true) {
			Movevehicle = -1;
			FrontLeftWheel.brakeTorque = 0;
			FrontRightWheel.brakeTorque = 0;
			RearLeftWheel.brakeTorque = 0;		
			RearRightWheel.brakeTorque = 0;
		} else {
				// With no button held, brake torque is left as the last branch set it, so braking
				// continues until forward or backward is pressed.
				Movevehicle = 0;
            }
         
        // Drag grows with speed: at 9 m/s it is 3.
        rigidbody.drag = rigidbody.velocity.magnitude / 3.0f;
        // Average wheel rpm scaled by the gear ratio: with wheels at 150 rpm and ratio 2, this
        // gives 300.
        CurrentRPM = (FrontLeftWheel.rpm + FrontRightWheel.rpm + RearRightWheel.rpm + RearLeftWheel.rpm) / 4 * vehilcleGearsRatio[VehilcleCurrentGear];

        ShiftGearUpDown();
		if (PlayerPrefs.GetInt ("SOUND") == 1 && CollisionOn) {
			// At CurrentRPM 250 and TopRPM 500 the pitch is 0.5 + 0.5 = 1; the next check caps it
			// at 2.
			audio.pitch = Mathf.Abs (CurrentRPM / TopRPM) + 0.5f;
			if (audio.pitch > 2) {
					audio.pitch = 2;
			}
		} else {
			audio.pitch = 0;
		}
        if (EnableTouch)
        {
            // Torque is divided by the gear ratio and signed by Movevehicle: 100 / 2 × 1 gives 50
            // forward, and 0 when idle or braking.
            FrontLeftWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Movevehicle;
            FrontRightWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Movevehicle;
            RearRightWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Movevehicle;
            RearLeftWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Movevehicle;

            if (InputControl == 1)
            {
                FrontLeftWheel.steerAngle = Steering.angle;
                FrontRightWheel.steerAngle = Steering.angle;
            }
            else if (InputControl == 0)
            {
                // A tilt of 0.5 gives 50 degrees, which the checks below clamp to 35.
                FrontLeftWheel.steerAngle = 100f *Input.acceleration.x;
                FrontRightWheel.steerAngle = 100f * Input.acceleration.x;
                if (FrontLeftWheel.steerAngle > 35 && FrontRightWheel.steerAngle > 35)
                {

                    FrontLeftWheel.steerAngle = 35;
                    FrontRightWheel.steerAngle = 35;

                }
                if (FrontLeftWheel.steerAngle < -35 && FrontRightWheel.steerAngle < -35)
                {
                    FrontLeftWheel.steerAngle = -35;
                    FrontRightWheel.steerAngle = -35;
                }
            }
        }
        else {
			
                // The vertical axis scales torque directly, and the horizontal axis steers up to
                // 30 degrees either way.
                FrontLeftWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Input.GetAxis("Vertical");
                FrontRightWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Input.GetAxis("Vertical");
                RearRightWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Input.GetAxis("Vertical");
                RearLeftWheel.motorTorque = VehicleTorque / vehilcleGearsRatio[VehilcleCurrentGear] * Input.GetAxis("Vertical");
                FrontLeftWheel.steerAngle = 30 * Input.GetAxis("Horizontal");
                FrontRightWheel.steerAngle = 30 * Input.GetAxis("Horizontal");
            
         
        }
    }

    /// <summary>
    /// A gear change happens only when CurrentRPM leaves the MinmumRPM..TopRPM band. Each ratio is
    /// tested against the front-left wheel's rpm alone, and if no ratio qualifies the gear stays.
    /// </summary>
    void ShiftGearUpDown()
    {
        if (CurrentRPM >= TopRPM)
        {
            int nextGearIndex = VehilcleCurrentGear;
            for (int i = 0; i < vehilcleGearsRatio.Length; i++)
            {
                // The lowest index that brings rpm under TopRPM wins. With ratios {4, 2, 1}, wheel
                // rpm 150 and TopRPM 500, index 0 gives 600 and index 1 gives 300, so gear 1 is
                // chosen.
                if ((FrontLeftWheel.rpm * vehilcleGearsRatio[i]) < TopRPM)
                {
                    nextGearIndex = i;
                    break;
                }
            }
            VehilcleCurrentGear = nextGearIndex;
        }
        if (CurrentRPM <= MinmumRPM)
        {
            int nextGearIndex = VehilcleCurrentGear;
            // Runs from the last index back and takes the first ratio that lifts rpm above
            // MinmumRPM.
            for (int i = vehilcleGearsRatio.Length - 1; i >= 0; i--)
            {
                if (FrontLeftWheel.rpm * vehilcleGearsRatio[i] > MinmumRPM)
                {
                    nextGearIndex = i;
                    break;
                }
            }
            VehilcleCurrentGear = nextGearIndex;
        }
    }
	/// <summary>
	/// Touching a Snow-tagged object clears CollisionOn, which zeroes the pitch in Update; leaving
	/// any collision sets it back.
	/// </summary>
	void OnCollisionEnter(Collision collision){
						if (collision.gameObject.tag == "Snow") {	
								Debug.Log("aaaaaaaaaaaa");
										CollisionOn = false;
					} 
						
	}
		
	void OnCollisionExit(Collision collisionInfo) {
		CollisionOn = true;


	}

}
