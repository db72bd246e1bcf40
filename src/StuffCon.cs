/*
 * Moves a paddle rigidbody toward a target set by MooveToPoint, after board.TestPlayerPos adjusts
 * the point for this actor. Reset puts the paddle back at its spawn spot.
 */
using UnityEngine;

public class StuffCon : MonoBehaviour {

	public Rigidbody myRigidbody;
	public Transform myTransform;
	public BoardCon board;
	[Header("Player Afilate")]
	public Actor myActor;
	public Vector2 spawnBordPos;

	Vector3 lastVelocity;
	Vector3 targetPos;
	float mooveCounter = 0;
	float stuffSpeed = 2;

	void Start () {
		targetPos = myRigidbody.position;
	}

	void FixedUpdate () {	
		if (mooveCounter > 1) {
			return;
		}
		float distBtwUnits = Vector3.Distance (myRigidbody.position, targetPos);
		if (distBtwUnits == 0) distBtwUnits = 0.0001f;
		// The step grows as the distance shrinks: at distance 4 the first step adds 0.5. Once the
		// counter passes 1, movement stops until a new target arrives.
		mooveCounter += (stuffSpeed / distBtwUnits);
		myRigidbody.MovePosition (Vector3.Lerp (myRigidbody.position, targetPos, mooveCounter));
	}

	public void MooveToPoint (Vector3 point) {
		point = board.TestPlayerPos (point, myActor);
		targetPos = point;
		mooveCounter = 0;
	}

	public void Reset () {
		myRigidbody.Sleep ();
		myTransform.position = new Vector3 (spawnBordPos.x, 1, spawnBordPos.y);
		targetPos = myTransform.position;
	}
}
