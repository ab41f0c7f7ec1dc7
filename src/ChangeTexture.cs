/*
 * Loads every texture under the Resources folder gui/ into a static array that Steering.Start
 * indexes, and records the screen size and its scale against 1024×768.
 */
using UnityEngine;
using System.Linq;

public class ChangeTexture : MonoBehaviour {

	public int screenWidth = 0;
	public int screenHeight = 0;
	public static Texture2D[] SteeringTextures;

	float scaleX = 0;
	float scaleY = 0;
	
	void Awake () 
	{
		SteeringTextures = Resources.LoadAll("gui/", typeof(Texture2D)).Cast<Texture2D>().ToArray();
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		scaleX = Screen.width / 1024f; 
		scaleY = Screen.height / 768f;
	}

}
