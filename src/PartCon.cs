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
		// Sparks need a speed of at least 40 on x or z. Slower hits play nothing.
		if (Mathf.Abs(velocity.x) < 40 && Mathf.Abs(velocity.z) < 40) {
			return;
		}
		Vector3 pos = ballPos - point;
		// The emitter sits at height 1 over the contact point.
		Vector3 give = new Vector3 (point.x, 1, point.z);
			Vector3 take = give + new Vector3 (pos.x, 0, pos.z);
		partTransform.position = give;
		partTransform.LookAt (take);
		myPart_90.Play ();
		myPart_270.Play ();
	}
}
