/*
 * Ends a level when something collides with this object. It plays this object's sound, silences
 * the vehicle, saves the best time and formats the recent time. It then unlocks the next level
 * when a star count is stored, disables the controls and the health script, and freezes time.
 */
using UnityEngine;

public class LoadNextLevel : MonoBehaviour 
{
	public static bool isLevelFinished = false;
	public ScoreCounter score;
	public static float currentScore = 0;
	public GameObject vehicle;
	public static string recentScore;
	void OnCollisionEnter(Collision collision) 
	{	
		if(PlayerPrefs.GetInt("SOUND") == 1)
				audio.Play();
		if(vehicle && PlayerPrefs.GetInt("SOUND") == 1)
			vehicle.audio.Stop();

			ScoreCounter.saveScore();
		    // One minute five seconds becomes "01.05".
		    recentScore = ScoreCounter.minutes.ToString("00")+"."+ScoreCounter.seconds.ToString("00");
			
			ScoreCounter.minutes = 0;
			ScoreCounter.seconds = 0f;
		// The star key uses the level index minus one, while the unlock key uses the index itself.
		if(PlayerPrefs.GetInt("StarLevel"+(Application.loadedLevel - 1).ToString(), 0) > 0)
		{
			int level = Application.loadedLevel;
			PlayerPrefs.SetInt("Level" + level.ToString(), 1);
		}
        GameObject.Find("Controls").SetActive(false);
        GameObject.Find("Player").GetComponent<HealthScript> ().enabled = false;

        // A time scale of 0 stops physics and any coroutine waiting on WaitForSeconds.
        Time.timeScale = 0;
        isLevelFinished = true;
        ScoreCounter.resetTime();
	}


}
