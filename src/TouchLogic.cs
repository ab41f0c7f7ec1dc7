/*
 * Orbits the camera around a target from touch drags. Start places it at a 20 degree pitch,
 * distance behind and 1.2 up, and LateUpdate changes the yaw by each moving touch's horizontal
 * drag and re-places the camera. The drag direction flips when the camera's up axis points against
 * the target's.
 */
using UnityEngine;

public class TouchLogic : MonoBehaviour {
    public Transform target;
    private float x = 0;
    private float y = 0;
    public float distance = 10;
    public float xSpeed = 50;
    public float ySpeed = 120;
    public int xsign = 1;
    public static bool isMoving;
    public static bool OneTimeRun = false;
    private Vector3 lastPosition;
    public float Rotationvalue;
    float intervel;

    // Use this for initialization
    void Start()
    {
        OneTimeRun = true;
        Vector3 angles = transform.eulerAngles;
        // Rotationvalue offsets the starting yaw from the camera's own yaw.
        x = angles.y + Rotationvalue;
        y = angles.x;

        Quaternion rotation = Quaternion.Euler(20, x, 0);
        Vector3 position = rotation * new Vector3(0, 1.2f, -distance) + target.position;
        transform.rotation = rotation;
        transform.position = position;
        lastPosition = target.position;
    }


    void LateUpdate()
    {
        Vector3 a = transform.TransformDirection(Vector3.up);
        Vector3 b = target.transform.TransformDirection(Vector3.up);
        // A negative dot product means the two up axes are more than 90 degrees apart; the
        // magnitude of 2 doubles the drag speed.
        if (Vector3.Dot(a, b) < 0)
            xsign = -2;
        else
            xsign = 2;

        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Moved)
                {
                    // With xSpeed 50, a 10-pixel drag moves the yaw by 2 × 10 × 50 × 0.02 = 20
                    // degrees.
                    x -= xsign * touch.deltaPosition.x * xSpeed * 0.02f;
                    y -= touch.deltaPosition.y * ySpeed * 0.02f;

                    Quaternion rotation = Quaternion.Euler(20, x, 0);
                    Vector3 position = rotation * new Vector3(0, 1.2f, -distance) + target.position;
                    transform.rotation = rotation;
                    transform.position = position;
                }
            }
        }
    }
}
