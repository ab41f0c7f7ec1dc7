/*
 * Plays one scripted drive on a Scene at scene index 25 and prints each result through Show, one
 * labelled line per job. Each step relies on the state the steps before it left, because the
 * scene, the static script fields and the stubbed engine are never reset in between. Lives lost,
 * the wheel's position and the timer all carry forward, and the finish line sets Time.timeScale to
 * 0 near the end. Pedal and button touches are aimed by Scene.On at the rectangles the previous
 * frame drew, so a frame has to run before the first press.
 */
using System;
using System.Linq;
using UnityEngine;

// The start: plays one short drive through every job of level 24 (scene index 25) and prints what
// the scripts computed.
Application.loadedLevel = 25;
// The prefs are set before the scene is built, so the scripts read them in Awake and Start. Three
// lives and texture set 3 are why the steering wheel is later drawn as "steering3".
var s = new Scene(("SOUND", 1), ("Controls", 1), ("Player", 3), ("Player_hearts", 3), ("StarLevel24", 1));
Show("3 car set-up", $"asked for the \"{Application.levelAddedAsked}\" level, centre of mass y {s.Player.rigidbody.centerOfMass.y}, Steering shown: {s.SteeringWheel.activeSelf}");
// This first frame runs every Start and the first OnGUI, which fills GUI.drawn with the pedal
// rectangles that Scene.On looks up next.
s.Frame();
Show("1 ads at start", $"interstitials asked: {AdmobAd.Instance().interstitialsAsked}");
Show("12 lives on the HUD", Drawn("Lives"));

foreach (var pedal in new[] { "Forward", "Brake", "Reverse" })
{
    // A touch on the Forward button is aimed at its centre, converted to touch space. The button
    // is 160 by 240 at (854, 518) on a 1024 by 768 screen, so its centre is (934, 638) in GUI
    // space and (934, 130) as a touch.
    s.Frame(Scene.On(pedal));
    s.Frame(Scene.On(pedal));
    Show("4 touch pedals", $"{pedal}: motor torque {s.Wheels[0].motorTorque}, brake torque {s.Wheels[0].brakeTorque}");
}
s.Frame();

// The velocity is set before the rpm loop, so each of the three frames reads both values. The drag
// printed in the same line depends on them.
s.Player.rigidbody.velocity = new Vector3(0, 0, 9);
foreach (var rpm in new[] { 100f, 200f, 40f })
{
    s.Rpm(rpm);
    s.Frame();
    Show("6/7 gearbox, sound", $"wheel rpm {rpm}: gear {s.Car.VehilcleCurrentGear}, engine pitch {s.Player.audio.pitch:F2}, drag {s.Player.rigidbody.drag}");
}

// Grab the wheel at its top and drag it to the right.
s.DragWheel((285, 175));
var drawn = GUI.drawn.First(d => d.what == "steering3");
Show("8 steering wheel", $"texture {drawn.what} drawn at {drawn.rect} turned {drawn.turn:F0} degrees, Steering.angle {Steering.angle}");
Show("5 steering input", $"front wheels steer {s.Wheels[0].steerAngle}");
// Lifting the finger lets the wheel spin back, and the five empty frames after it show
// Steering.angle on its way home.
s.Frame(Scene.At(285, 175, TouchPhase.Ended));
for (int i = 0; i < 5; i++) s.Frame();
Show("8 steering wheel", $"released: Steering.angle {Steering.angle}");

Show("9 follow camera", $"at {s.FollowCamera.position}, music playing: {s.FollowCamera.gameObject.audio.isPlaying}");
var yaw = s.OrbitCamera.eulerAngles.y;
s.Frame(new Touch { position = new Vector2(700, 500), deltaPosition = new Vector2(10, 0), phase = TouchPhase.Moved });
Show("10 orbit camera", $"pitch {s.OrbitCamera.eulerAngles.x:F0}, yaw {yaw:F0} -> {s.OrbitCamera.eulerAngles.y:F0} after a drag");
Show("11 wheel meshes", $"front left at {s.WheelMeshes[0].position}, turned {s.WheelMeshes[0].eulerAngles}");

s.Hit(s.Damage);
s.Frame();
Show("12 damage", $"lives {HealthScript.Lifes}, crash sound playing: {s.Player.audio.isPlaying}, HUD {Drawn("Lives")}");

// The car is frozen before it touches the snow, so the repair printed later can show that the
// constraints were cleared.
s.Player.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
s.Hit(s.Snow);
s.Frame();
Show("7 engine sound", $"on snow: pitch {s.Player.audio.pitch}");
Show("13 quick repair", $"button shown: {Drawn("Quick Repair")}");
s.Frame(Scene.On("Quick Repair", TouchPhase.Began));
s.Frame();
Show("13 quick repair", $"car put back at {s.Player.transform.position}, constraints {s.Player.rigidbody.constraints}");
s.Hit(s.Snow, "OnCollisionExit");
s.Frame();
Show("7 engine sound", $"off snow: pitch {s.Player.audio.pitch:F2}");

for (int crash = 0; crash < 2; crash++)
{
    // Six frames of 0.1 s separate the hits, so each of them costs a life, as the tests expect for
    // hits more than 0.5 s apart.
    for (int i = 0; i < 6; i++) s.Frame();
    s.Hit(s.Damage);
}
Show("12 damage", $"lives {HealthScript.Lifes}");
for (int i = 0; i < 5; i++) s.Frame();
Show("12 damage", $"level {Application.levelAsked} reloads with {HealthScript.Lifes} lives");

while (Time.time < 65) s.Frame();
Show("14 lap timer", $"{ScoreCounter.minutes} min {ScoreCounter.seconds} s at {Time.time:F0} s");
s.Hit(s.Finish);
s.Frame();
Show("15 finish line", $"best time {PlayerPrefs.GetFloat("Level 25")}, recentScore {LoadNextLevel.recentScore}, level 25 unlocked: {PlayerPrefs.GetInt("Level25")}");
Show("15 finish line", $"finish sound {s.Finish.audio.isPlaying}, Controls shown {s.Controls.activeSelf}, HealthScript on {s.Player.GetComponent<HealthScript>().enabled}, timeScale {Time.timeScale}, finished {LoadNextLevel.isLevelFinished}");

Input.keysUp.Add(KeyCode.Escape);
s.Frame();
Show("2 quit", $"Escape released: quit asked {Application.quitAsked}");

static void Show(string job, string what) => Console.WriteLine($"{job,-22}{what}");

// When nothing drawn starts with the text, FirstOrDefault gives a default tuple whose what is
// null. The ?? then turns that into "not shown".
static string Drawn(string text) => GUI.drawn.FirstOrDefault(d => d.what?.StartsWith(text) == true).what ?? "not shown";
