using System.Globalization;
using UnityEngine;

public class ScoreCounter : MonoBehaviour {

	static float startTime;
	public  static float seconds;
	public  static int minutes;
	public static float elapsedTime = 0;

	// Use this for initialization
	void Start () {
		startTime = Time.time; 
	}


	// Update is called once per frame
	void Update () {
		// Elapsed seconds since the last reset, rounded up. At 60 the seconds start again and
		// minutes goes up by one.
		elapsedTime = -(startTime - Time.time);
		seconds = Mathf.Ceil(elapsedTime);
		if (seconds == 60){
			startTime = Time.time;
			minutes ++;
			seconds =0;
		}
	}

	public static void resetTime(){
		startTime = Time.time;
		minutes  =0;
		seconds = 0;
		
	}
	
	
	
	public static void saveScore(){
		string score = minutes + " : "+seconds.ToString("00");
		
		// Saves the time as the float "minutes.seconds"; for example, 1 minute 5 seconds is stored
		// as 1.05. It is kept only if this is the first time or it is lower than the stored one.
		if(PlayerPrefs.GetFloat("Level "+Application.loadedLevel) == 0){
			PlayerPrefs.SetFloat("Level "+Application.loadedLevel, float.Parse(score.Replace(" : ","."), CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}
		else if (PlayerPrefs.GetFloat("Level "+Application.loadedLevel) > float.Parse(score.Replace(" : ","."), CultureInfo.InvariantCulture) ){
			PlayerPrefs.DeleteKey("Level "+Application.loadedLevel);
			PlayerPrefs.SetFloat("Level "+Application.loadedLevel, float.Parse(score.Replace(" : ","."), CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
			
		}
	}
	
}
