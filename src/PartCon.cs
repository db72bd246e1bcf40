/*
 * Plays two spark particle systems at a contact point, aimed flat along the direction from that
 * point toward the ball.
 */
using UnityEngine;

public class PartCon : MonoBehaviour {

	public ParticleSystem myPart_90;
	public ParticleSystem myPart_270;
	public Transform partTransform;
	public Vector2 testPos;
	public Vector2 testDir;

	void Start () {
	
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.E)) {
		}
	}

	public void PlaySpark (Vector3 point, Vector3 ballPos, Vector3 velocity) {
		// Sparks need speed 40 on x or z: velocity (30,0,45) plays them, (30,0,39) does not.
		if (Mathf.Abs(velocity.x) < 40 && Mathf.Abs(velocity.z) < 40) {
			return;
		}
		Vector3 direction = ballPos - point;
		Vector3 origin = new Vector3 (point.x, 1, point.z);
		Vector3 target = origin + new Vector3 (direction.x, 0, direction.z);
		partTransform.position = origin;
		partTransform.LookAt (target);
		myPart_90.Play ();
		myPart_270.Play ();
	}
}
