using System.Linq;
using UnityEngine;

// What the level scene and the "Hud" scene hold, built in code with the inspector values that the
// scripts need, as the host does when it loads a level. The example and the tests play on it.
public class Scene
{
    public readonly GameObject Player, SteeringWheel, Controls, Finish, Damage, Snow;
    public readonly CarControlScript Car;
    public readonly WheelCollider[] Wheels = new WheelCollider[4];
    public readonly Transform[] WheelMeshes = new Transform[4];
    public readonly Transform FollowCamera, OrbitCamera;

    public Scene(params (string key, int value)[] prefs) : this(true, prefs) { }

    // Sets the prefs, builds both scenes and runs every Awake; the first Frame runs the Starts.
    public Scene(bool enableTouch, params (string key, int value)[] prefs)
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);

        Player = new GameObject("Player");
        Player.AddComponent<Rigidbody>();
        Player.AddComponent<AudioSource>();
        Player.transform.position = new Vector3(0, 0.5f, 0);
        Car = Player.AddComponent<CarControlScript>();
        Car.EnableTouch = enableTouch;
        Car.vehilcleGearsRatio = new[] { 4f, 2.5f, 1.5f, 1f };
        for (int i = 0; i < 4; i++)
        {
            Wheels[i] = new GameObject("WheelCollider" + i).AddComponent<WheelCollider>();
            Wheels[i].transform.position = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.5f, i < 2 ? 1.3f : -1.3f);
            var mesh = new GameObject("Wheel" + i).AddComponent<WheelAlignment>();
            mesh.CurrentCollider = Wheels[i];
            WheelMeshes[i] = mesh.transform;
        }
        (Car.FrontLeftWheel, Car.FrontRightWheel, Car.RearLeftWheel, Car.RearRightWheel) = (Wheels[0], Wheels[1], Wheels[2], Wheels[3]);
        Player.AddComponent<HealthScript>();

        var follow = new GameObject("Main Camera");
        follow.AddComponent<AudioSource>();
        follow.AddComponent<FollowObject>().target = Player.transform;
        FollowCamera = follow.transform;
        var orbit = new GameObject("Orbit Camera").AddComponent<TouchLogic>();
        orbit.target = Player.transform;
        OrbitCamera = orbit.transform;

        SteeringWheel = new GameObject("Steering");
        SteeringWheel.AddComponent<ChangeTexture>();
        SteeringWheel.AddComponent<Steering>();

        Finish = new GameObject("Finish Line");
        Finish.AddComponent<AudioSource>();
        var finish = Finish.AddComponent<LoadNextLevel>();
        finish.vehicle = Player;
        finish.score = new GameObject("Timer").AddComponent<ScoreCounter>();
        new GameObject("Ads").AddComponent<AdManager>();
        Damage = new GameObject("Rock") { tag = "Damage" };
        Snow = new GameObject("Snow Patch") { tag = "Snow" };

        // The "Hud" scene, which CarControlScript.Awake asks for.
        Controls = new GameObject("Controls");
        Controls.AddComponent<PedalButtons>();
        new GameObject("UI Root (2D)").AddComponent<InGame>();
        Engine.Load();
    }

    // One frame of 0.1 s with these touches held.
    public void Frame(params Touch[] touches)
    {
        Input.touches = touches;
        Engine.Frame(0.1f);
    }

    // Sets every wheel's rpm, as the host's physics would.
    public void Rpm(float rpm)
    {
        foreach (var wheel in Wheels) wheel.rpm = rpm;
    }

    // Grabs the steering wheel at its top (its centre is at (185, 175) in touch coordinates), drags it
    // through the points and holds it there for two frames, so that the angle reaches the wheels.
    public void DragWheel(params (float x, float y)[] points)
    {
        Frame(At(185, 275, TouchPhase.Began));
        foreach (var (x, y) in points) Frame(At(x, y, TouchPhase.Moved));
        Frame(At(points[^1].x, points[^1].y));
        Frame(At(points[^1].x, points[^1].y));
    }

    // Delivers a collision with the car to both objects, as the physics engine does.
    public void Hit(GameObject other, string message = "OnCollisionEnter")
    {
        Player.SendMessage(message, new Collision { gameObject = other });
        other.SendMessage(message, new Collision { gameObject = Player });
    }

    public static Touch At(float x, float y, TouchPhase phase = TouchPhase.Stationary) =>
        new Touch { position = new Vector2(x, y), phase = phase };

    // A touch on the middle of what the last frame drew with this text or texture.
    public static Touch On(string what, TouchPhase phase = TouchPhase.Stationary)
    {
        var centre = GUI.drawn.Last(d => d.what == what).rect.center;
        return At(centre.x, Screen.height - centre.y, phase);
    }
}
