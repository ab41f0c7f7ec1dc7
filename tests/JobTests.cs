/*
 * Checks each job of the drive on a fresh Scene: it sets prefs, touches, tilt, rpm and collisions,
 * steps frames, and compares wheel torques, poses, sounds, GUI draws and prefs with fixed expected
 * numbers. The scripts and the engine keep static state between Scenes, so the constructor puts
 * back the scene index and the network state that some tests change. The ad counter is read before
 * and after a test rather than assumed to start at zero. FinishLap is the shared path to the
 * finish line with a chosen timer value.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/jobs.md on the example's scene, then the rules that the jobs rest on.
// The scripts keep static state, so all tests are in this one class, which xunit runs one at a time.
public class JobTests
{
    /// <summary>
    /// Runs before every test, because QuickRepairPoseDependsOnLevel changes loadedLevel and the
    /// ads test sets the network to NotReachable. Without this reset, later tests would see those
    /// values.
    /// </summary>
    public JobTests()
    {
        Application.loadedLevel = 25;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    static float Pitch(Scene s) => s.Player.audio.pitch;

    // Crosses the finish line with the lap timer at this time.
    static void FinishLap(Scene s, int minutes, float seconds)
    {
        s.Frame();
        (ScoreCounter.minutes, ScoreCounter.seconds) = (minutes, seconds);
        s.Hit(s.Finish);
    }

    [Fact]
    public void AdsPreloadAtStartUnlessRemovedOrOffline()
    {
        // AdmobAd is one instance for the whole process, so the test counts from the value it
        // finds. Of the three scenes, only the first may ask for an interstitial: the RemoveAds
        // pref blocks the second and NotReachable blocks the third.
        int asked = AdmobAd.Instance().interstitialsAsked;
        new Scene().Frame();
        Assert.Equal(asked + 1, AdmobAd.Instance().interstitialsAsked);
        new Scene(("RemoveAds", 1)).Frame();
        Application.internetReachability = NetworkReachability.NotReachable;
        new Scene().Frame();
        Assert.Equal(asked + 1, AdmobAd.Instance().interstitialsAsked);
    }

    [Fact]
    public void ReleasingEscapeQuits()
    {
        var s = new Scene();
        s.Frame();
        Assert.False(Application.quitAsked);
        Input.keysUp.Add(KeyCode.Escape);
        s.Frame();
        Assert.True(Application.quitAsked);
    }

    [Fact]
    public void CarSetUpLoadsHudLowersCentreOfMassAndHidesWheelForTilt()
    {
        // With Controls at 0 the Hud scene is still requested, the centre of mass sits at -0.75
        // and the steering wheel is hidden. With touch off and Controls at 1 the test expects -1
        // instead and the wheel stays visible.
        var s = new Scene(("Controls", 0));
        Assert.Equal("Hud", Application.levelAddedAsked);
        Assert.Equal(-0.75f, s.Player.rigidbody.centerOfMass.y);
        Assert.False(s.SteeringWheel.activeSelf);
        s = new Scene(false, ("Controls", 1));
        Assert.Equal(-1f, s.Player.rigidbody.centerOfMass.y);
        Assert.True(s.SteeringWheel.activeSelf);
    }

    [Fact]
    public void TouchPedalsDriveBrakeAndReverse()
    {
        var s = new Scene(("Controls", 1));
        s.Frame();
        (float, float) Press(params string[] pedals)
        {
            // Each press is held for two frames before the rear-right wheel is read. Every frame's
            // touches are aimed at the buttons the previous frame drew.
            s.Frame(pedals.Select(p => Scene.On(p)).ToArray());
            s.Frame(pedals.Select(p => Scene.On(p)).ToArray());
            return (s.Wheels[3].motorTorque, s.Wheels[3].brakeTorque);
        }
        Assert.Equal((25f, 0f), Press("Forward"));
        Assert.All(s.Wheels, w => Assert.Equal(25f, w.motorTorque));
        Assert.Equal((0f, 60f), Press("Brake"));
        Assert.Equal((-25f, 0f), Press("Reverse"));
        // When Brake and Forward are held together, the test expects 25 motor torque and no brake,
        // the same as Forward alone.
        Assert.Equal((25f, 0f), Press("Brake", "Forward"));
        s.Frame();
        s.Frame();
        Assert.Equal(0f, s.Wheels[0].motorTorque);
    }

    [Fact]
    public void SteeringInputFromWheelTiltOrKeys()
    {
        var s = new Scene(("Controls", 1));
        // The drag goes from the top of the wheel, (185, 275), to its right side, (285, 175),
        // around the centre (185, 175): a quarter turn. The expected 13.5 is 0.15 of those 90
        // degrees.
        s.DragWheel((285, 175));
        Assert.Equal(13.5f, s.Wheels[0].steerAngle, 3);
        Assert.Equal(Steering.angle, s.Wheels[1].steerAngle);

        s = new Scene(("Controls", 0));
        // Each pair is a sideways tilt and the front-wheel steer the test expects. 0.2 gives 20,
        // while 0.5 and -0.5 give 35 and -35.
        foreach (var (tilt, angle) in new[] { (0.2f, 20f), (0.5f, 35f), (-0.5f, -35f) })
        {
            Input.acceleration = new Vector3(tilt, 0, 0);
            s.Frame();
            Assert.Equal(angle, s.Wheels[0].steerAngle, 3);
        }

        s = new Scene(false);
        // With touch off, the keyboard axes drive the car: Horizontal 0.5 is expected to steer 15
        // degrees, and Vertical -1 to give -25 motor torque, the same torque as the Reverse pedal.
        Input.axes["Horizontal"] = 0.5f;
        Input.axes["Vertical"] = -1;
        s.Frame();
        Assert.Equal(15f, s.Wheels[1].steerAngle);
        Assert.Equal(-25f, s.Wheels[2].motorTorque);
    }

    [Fact]
    public void GearboxShiftsUpAtTopRpmAndDownAtMinimum()
    {
        var s = new Scene();
        // 200 rpm is expected to leave the car in gear 2. 20 rpm keeps it there, and 40 rpm is
        // expected to put it back in gear 0.
        s.Rpm(200);
        s.Frame();
        Assert.Equal(2, s.Car.VehilcleCurrentGear);
        s.Rpm(20);
        s.Frame();
        Assert.Equal(2, s.Car.VehilcleCurrentGear);
        s.Rpm(40);
        s.Frame();
        Assert.Equal(0, s.Car.VehilcleCurrentGear);
    }

    [Fact]
    public void EnginePitchFollowsRpmAndStopsOnSnowOrWithSoundOff()
    {
        var s = new Scene(("SOUND", 1));
        // The car moves at 9 forward while the rpm changes. The test expects pitch 1.3 and drag 3
        // at 100 rpm, and pitch 2 at 200 rpm.
        s.Player.rigidbody.velocity = new Vector3(0, 0, 9);
        s.Rpm(100);
        s.Frame();
        Assert.Equal(1.3f, Pitch(s), 3);
        Assert.Equal(3f, s.Player.rigidbody.drag, 3);
        s.Rpm(200);
        s.Frame();
        Assert.Equal(2f, Pitch(s));
        s.Hit(s.Snow);
        s.Frame();
        Assert.Equal(0f, Pitch(s));
        // After the car leaves the snow, the pitch is expected to be 1.1 rather than the 2 heard
        // before the snow, even though the rpm is still 200.
        s.Hit(s.Snow, "OnCollisionExit");
        s.Frame();
        Assert.Equal(1.1f, Pitch(s), 3);
        PlayerPrefs.SetInt("SOUND", 0);
        s.Frame();
        Assert.Equal(0f, Pitch(s));
    }

    [Fact]
    public void SteeringWheelShowsPickedTextureTurnsClampsAndReturns()
    {
        var s = new Scene(("Controls", 1), ("Player", 3));
        s.DragWheel((285, 175));
        Assert.Equal(90f, GUI.drawn.Single(d => d.what == "steering3").turn, 3);

        // More than a full turn is held at 400 degrees.
        s.DragWheel((285, 175), (190, 75), (180, 75), (85, 175), (180, 275), (190, 275), (285, 175));
        Assert.Equal(60f, Steering.angle, 3);
        s.Frame(Scene.At(285, 175, TouchPhase.Ended));
        s.Frame();
        s.Frame();
        // The test expects 56.25 two frames after the finger lifts, and 0 sixteen frames later.
        Assert.Equal(56.25f, Steering.angle, 3);
        for (int i = 0; i < 16; i++) s.Frame();
        Assert.Equal(0f, Steering.angle);
    }

    [Fact]
    public void FollowCameraSitsBehindAtItsYawLooksAtCarAndPlaysMusic()
    {
        var s = new Scene(("SOUND", 1));
        // At yaw 90 the camera is expected at (-10, 1.1, 0), so 10 units to the car's side.
        // Scaling the camera's forward by the distance to the car must then land on the car in x
        // and y, which shows the camera looks at it.
        s.FollowCamera.gameObject.GetComponent<FollowObject>().rotation = 90;
        s.Frame();
        var camera = s.FollowCamera;
        Assert.Equal(-10f, camera.position.x, 3);
        Assert.Equal(0f, camera.position.z, 3);
        Assert.Equal(0.2f * 5.5f, camera.position.y, 3);
        var toCar = s.Player.transform.position - camera.position;
        var forward = camera.TransformDirection(Vector3.forward) * toCar.magnitude;
        Assert.Equal(toCar.x, forward.x, 3);
        Assert.Equal(toCar.y, forward.y, 3);
        Assert.True(camera.gameObject.audio.isPlaying);
        PlayerPrefs.SetInt("SOUND", 0);
        s.Frame();
        Assert.False(camera.gameObject.audio.isPlaying);
    }

    [Fact]
    public void OrbitCameraStartsAtPitch20AndTurnsWithTouchReversedUpsideDown()
    {
        // Only deltaPosition matters for this drag. A 10-pixel drag turns the yaw from 0 to 340.
        // On a car rolled 180 degrees the same drag gives 20, the other way round.
        var drag = new Touch { deltaPosition = new Vector2(10, 0), phase = TouchPhase.Moved };
        var s = new Scene();
        s.Frame();
        Assert.Equal(20f, s.OrbitCamera.eulerAngles.x, 3);
        Assert.Equal(0f, s.OrbitCamera.eulerAngles.y, 3);
        s.Frame(drag);
        Assert.Equal(340f, s.OrbitCamera.eulerAngles.y, 3);
        Assert.Equal(10.07f, (s.OrbitCamera.position - s.Player.transform.position).magnitude, 2);

        s = new Scene();
        s.Player.transform.rotation = Quaternion.Euler(0, 0, 180);
        s.Frame(drag);
        Assert.Equal(20f, s.OrbitCamera.eulerAngles.y, 3);
    }

    [Fact]
    public void WheelMeshSitsOnGroundOrHangsAndTurnsWithCollider()
    {
        var s = new Scene(("Controls", 0));
        // The collider stands 0.7 above the ground, with radius 0.5 and suspension 0.3, so the
        // stubbed raycast hits y 0 and the mesh is expected at y 0.5. 60 rpm is 360 degrees a
        // second, which is 36 degrees for one 0.1 s frame.
        Input.acceleration = new Vector3(0.2f, 0, 0);
        s.Wheels[0].rpm = 60;
        s.Wheels[0].transform.position = new Vector3(0, 0.7f, 0);
        s.Frame();
        s.Frame();
        var mesh = s.WheelMeshes[0];
        Assert.Equal(0.5f, mesh.position.y, 3);
        Assert.Equal(36f, mesh.eulerAngles.x, 2);
        Assert.Equal(20f, mesh.eulerAngles.y, 2);
        // At y 2 the ground is farther away than the suspension and radius reach, so the mesh is
        // expected to hang at 2 - 0.3 = 1.7.
        s.Wheels[0].transform.position = new Vector3(0, 2, 0);
        s.Frame();
        Assert.Equal(1.7f, mesh.position.y, 3);
    }

    [Fact]
    public void CrashCostsOneLifeEveryHalfSecondWithSoundAndHud()
    {
        var s = new Scene(("SOUND", 1), ("Player_hearts", 3));
        s.Frame();
        Assert.Contains(GUI.drawn, d => d.what == "Lives: 3");
        // Two hits in one frame cost a single life. After six frames, 0.6 s, the next hit costs
        // another.
        s.Hit(s.Damage);
        s.Hit(s.Damage);
        s.Frame();
        Assert.Equal(2, HealthScript.Lifes);
        Assert.True(s.Player.audio.isPlaying);
        Assert.Contains(GUI.drawn, d => d.what == "Lives: 2");
        for (int i = 0; i < 6; i++) s.Frame();
        s.Hit(s.Damage);
        Assert.Equal(1, HealthScript.Lifes);
    }

    [Fact]
    public void LastLifeClearsTimerAndReloadsLevelWithThreeLives()
    {
        var s = new Scene(("Player_hearts", 1));
        s.Frame();
        ScoreCounter.minutes = 2;
        // With one life, a crash clears the timer at once. The reload of scene 25 is expected
        // after five frames but not after three, and by then the lives are back at 3.
        s.Hit(s.Damage);
        Assert.Equal(0, ScoreCounter.minutes);
        for (int i = 0; i < 3; i++) s.Frame();
        Assert.Equal(-1, Application.levelAsked);
        s.Frame();
        s.Frame();
        Assert.Equal(25, Application.levelAsked);
        Assert.Equal(3, HealthScript.Lifes);
    }

    [Fact]
    public void QuickRepairOnSnowPutsCarBackAtLevelPose()
    {
        var s = new Scene();
        // The car is frozen first, and the Quick Repair button must be absent until the car
        // touches snow. Pressing it is expected to clear the constraints, put the car at the pose
        // for scene 25 and hide the button.
        s.Player.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        s.Frame();
        Assert.DoesNotContain(GUI.drawn, d => d.what == "Quick Repair");
        s.Hit(s.Snow);
        s.Frame();
        s.Frame(Scene.On("Quick Repair", TouchPhase.Began));
        s.Frame();
        Assert.DoesNotContain(GUI.drawn, d => d.what == "Quick Repair");
        Assert.Equal(RigidbodyConstraints.None, s.Player.rigidbody.constraints);
        Assert.Equal(-37.46354f, s.Player.transform.position.x);
        Assert.Equal(0f, s.Player.transform.eulerAngles.y);
    }

    [Theory]
    [InlineData(29, -27.54679f, 176.0027f)]
    [InlineData(3, 0f, 0f)]
    public void QuickRepairPoseDependsOnLevel(int sceneIndex, float x, float yaw)
    {
        // Setting QuickRepairCar directly skips the button. The expected pose changes with the
        // scene index, and scene 3 leaves the car at x 0 with yaw 0.
        Application.loadedLevel = sceneIndex;
        var s = new Scene();
        s.Player.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        HealthScript.QuickRepairCar = true;
        s.Frame();
        Assert.Equal(RigidbodyConstraints.None, s.Player.rigidbody.constraints);
        Assert.Equal(x, s.Player.transform.position.x);
        Assert.Equal(yaw, s.Player.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void LapTimerCountsSecondsRoundedUpAndMinutesPastOne()
    {
        new Scene();
        // One frame runs every Start before the timer is reset. After 150 one-second frames it
        // reads 2 min 30 s, and 0.25 s more is expected to show 31 s.
        Engine.Frame(1);
        ScoreCounter.resetTime();
        for (int i = 0; i < 150; i++) Engine.Frame(1);
        Assert.Equal((2, 30f), (ScoreCounter.minutes, ScoreCounter.seconds));
        Engine.Frame(0.25f);
        Assert.Equal(31f, ScoreCounter.seconds);
    }

    [Fact]
    public void FinishSavesBestTimeUnlocksNextLevelAndFreezes()
    {
        var s = new Scene(("SOUND", 1), ("StarLevel24", 1));
        s.Player.audio.Play();
        var culture = CultureInfo.CurrentCulture;
        // The number formatting must not follow this culture. A lap of 1 min 5 s is expected to be
        // saved as 1.05 and shown as "01.05" even with a decimal comma.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR"); // a comma for the decimal point
        FinishLap(s, 1, 5);
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(1.05f, PlayerPrefs.GetFloat("Level 25"));
        Assert.Equal("01.05", LoadNextLevel.recentScore);
        Assert.Equal(1, PlayerPrefs.GetInt("Level25"));
        Assert.True(s.Finish.audio.isPlaying);
        Assert.False(s.Player.audio.isPlaying);
        Assert.False(s.Controls.activeSelf);
        Assert.False(s.Player.GetComponent<HealthScript>().enabled);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(LoadNextLevel.isLevelFinished);
        Assert.Equal((0, 0f), (ScoreCounter.minutes, ScoreCounter.seconds));
    }

    [Theory]
    [InlineData(1.10f, 1.05f)]
    [InlineData(1.02f, 1.02f)]
    public void BestTimeIsReplacedOnlyByAFasterLapAndNoStarUnlocksNothing(float best, float saved)
    {
        var s = new Scene();
        // A stored best of 1.10 is replaced by the new 1.05, while 1.02 is kept. Without the
        // StarLevel24 pref, Level25 stays at 0.
        PlayerPrefs.SetFloat("Level 25", best);
        FinishLap(s, 1, 5);
        Assert.Equal(saved, PlayerPrefs.GetFloat("Level 25"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level25"));
    }

    [Theory]
    [InlineData(0, 7, "00.07")]
    [InlineData(1, 0, "01.00")]
    [InlineData(1, 30, "01.30")]
    [InlineData(12, 0, "12.00")]
    [InlineData(12, 30, "12.30")]
    [InlineData(12, 34, "12.34")]
    public void RecentScoreIsMinutesDotSeconds(int minutes, float seconds, string shown)
    {
        // Minutes and seconds are each expected as two digits joined by a dot, so 0 min 7 s
        // becomes "00.07".
        FinishLap(new Scene(), minutes, seconds);
        Assert.Equal(shown, LoadNextLevel.recentScore);
    }
}
