/*
 * Counts the player's lives from collisions. A hit on a Damage-tagged object takes one life, plays
 * a sound when sound is on, and blocks further hits for half a second through NextCollision.
 * Touching Snow asks the in-game UI to offer a quick repair. When another script sets the static
 * QuickRepairCar flag, the next Update frees the body's constraints and puts the car at a fixed
 * pose chosen by the level index.
 */
using UnityEngine;
using System.Collections;


public class HealthScript : MonoBehaviour
{
   
   	bool NextCollision = false;
    /// <summary>
    /// Static so other scripts can read it; Start overwrites it from the Player_hearts preference.
    /// </summary>
    public static int Lifes = 20;
    public static bool QuickRepairCar=false;
    
    void Awake()
    {
	

    }
	void Start(){
		NextCollision = false;
		Lifes = PlayerPrefs.GetInt("Player_hearts");
	}
	void OnCollisionEnter(Collision collision) {
		// NextCollision stays true until DelayToLoad finishes, so several contacts within 0.5 s
		// cost only one life.
		if(collision.gameObject.tag == "Damage" && NextCollision == false)
		{
			NextCollision = true;

			Lifes--;
			InGame.RunOnce = true;
			
			if(PlayerPrefs.GetInt("SOUND") == 1)
				audio.Play();
			
			// Running out of lives clears the lap timer display and reloads the level after 0.4 s with
			// 3 lives.
			if(Lifes == 0)
			{
				
				ScoreCounter.minutes = 0;
				ScoreCounter.seconds = 0f;
				StartCoroutine(ReloadLevel());
			}
			
			StartCoroutine(DelayToLoad());
		}
		else if (collision.gameObject.tag=="Snow") {
						GameObject.Find("UI Root (2D)").GetComponent<InGame> ().ShowQuickRepair ();
				}
	}

        IEnumerator DelayToLoad()
        {

            yield return new WaitForSeconds(0.5f);
            NextCollision = false;
            StopCoroutine("DelayToLoad");
        }

        IEnumerator ReloadLevel()
        {

            yield return new WaitForSeconds(0.4f);
            Application.LoadLevel(Application.loadedLevel);
            StopCoroutine("ReloadLevel");
            Lifes = 3;
        }
    void Update()
    {

		if (HealthScript.QuickRepairCar== true) {
			// Cleared first so each request repairs once.
			HealthScript.QuickRepairCar = false;
			transform.rigidbody.constraints = RigidbodyConstraints.None;
			// Poses are keyed by the loaded level index minus one, from 24 to 28. For any other
			// level the constraints are still released, but the car is not moved.
			if(Application.loadedLevel - 1 == 24)
			{
				transform.localRotation = Quaternion.identity;
			    transform.localPosition = new Vector3(-37.46354f,3.933712f,-7.937962f);

			}
			else if(Application.loadedLevel - 1 == 25)
			{
				transform.localRotation = Quaternion.Euler(359.8944f,177.6762f,359.5086f);
				transform.localPosition = new Vector3(13.10341f,0.2236357f,-22.29286f);

			}
			else if(Application.loadedLevel - 1 == 26)
			{
				transform.localRotation = Quaternion.Euler(356.7989f,326.6344f,349.9597f);
				transform.localPosition = new Vector3(24.83605f,11.37831f,44.40241f);
			}
			
			else if(Application.loadedLevel - 1 == 27)
			{
				transform.localRotation = Quaternion.Euler(0.01866737f, 279.6274f,0.07866127f);
				transform.localPosition = new Vector3(-48.51822f,1.553037f,-6.627365f);
			}
			
			else if(Application.loadedLevel - 1 == 28)
			{
				transform.localRotation = Quaternion.Euler(354.1993f, 176.0027f, 347.2702f);
				transform.localPosition = new Vector3(-27.54679f,7.123877f,-11.70017f);
			}

		}

    }
}
