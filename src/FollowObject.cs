/*
 * Places the camera distance units behind the target along the yaw in rotation, eases its height
 * toward the target's height plus the static height, and then aims it at the target. It also
 * starts or stops its audio source to follow the SOUND preference.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {
	
	public Transform target;
	public float rotation ;
	public float distance = 10;
	public static float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 2.0f;
	public float heightOfcamera = 5f;

	void LateUpdate(){
		if(!target)
			return;
		float targetRotateAngle = rotation ;
		float wantedHeight = target.position.y + height;

		float currentRotate = rotation;
		float currentHeight = transform.position.y;
		
		currentRotate = Mathf.LerpAngle(currentRotate, targetRotateAngle, rotationDamping * Time.deltaTime);
		// Covers heightDamping × deltaTime of the gap each frame: with damping 2 at 60 fps, about
		// 3% per frame.
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		Quaternion currentRotation = Quaternion.Euler(0, currentRotate, 0);
		
		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		
		// Only y is replaced with the eased height, keeping the x and z placed behind the target.
		transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
		
		transform.LookAt(target);

		if(PlayerPrefs.GetInt("SOUND") == 1){
			if(!audio.isPlaying)
				audio.Play();
		}
		else if(PlayerPrefs.GetInt("SOUND") == 0){
			audio.Stop();
		}


	}
}
