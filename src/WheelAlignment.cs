/*
 * Places a visible wheel at its collider's contact point. A ray cast down from the collider
 * centre, over suspension travel plus radius, puts the wheel one radius above the hit; with no
 * hit, the wheel sits at full suspension drop. Its rotation combines the collider's steer angle
 * with an accumulated spin.
 */
using UnityEngine;

public class WheelAlignment : MonoBehaviour {
	
	public WheelCollider CurrentCollider;
	
	float WheelRotation = 0;
	void Update () {
		
		RaycastHit hit;
		
		Vector3 ColliderCenterPoint = CurrentCollider.transform.TransformPoint( CurrentCollider.center );
		
		if ( Physics.Raycast( ColliderCenterPoint, -CurrentCollider.transform.up, out hit, CurrentCollider.suspensionDistance + CurrentCollider.radius ) ) {
			transform.position = hit.point + (CurrentCollider.transform.up * CurrentCollider.radius);
		} else {
			transform.position = ColliderCenterPoint - (CurrentCollider.transform.up * CurrentCollider.suspensionDistance);
		}
		
		transform.rotation = CurrentCollider.transform.rotation * Quaternion.Euler( WheelRotation, CurrentCollider.steerAngle, 0 );
		// rpm × 6 gives degrees per second, so 60 rpm spins 360 degrees each second; 360 / 60 is
		// integer division and is exactly 6.
		WheelRotation += CurrentCollider.rpm * ( 360 / 60 ) * Time.deltaTime;
		
		WheelHit latHit;
		CurrentCollider.GetGroundHit(out latHit);
		
		if(Mathf.Abs(latHit.sidewaysSlip) > 2.0) {
		}
		
	}
}
