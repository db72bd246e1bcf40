/*
 * Forwards every collision of the puck to BoardCon.BallKick with the first contact point and the
 * puck's velocity, marking the hit as Player, Enemy or None by the other object's tag.
 */
using UnityEngine;

public class BallCon : MonoBehaviour {

	public BoardCon board;
	private Rigidbody myRig;

	void Start () {
		myRig = GetComponent<Rigidbody>();
	}

	void Update () {
		
	}

	private void OnCollisionEnter(Collision collision){
		if(collision.gameObject.tag.Equals("playerStuff")){
			board.BallKick(collision.contacts[0].point, myRig.velocity, Actor.Player);
		}
		else if(collision.gameObject.tag.Equals("enemyStuff")){
			board.BallKick(collision.contacts[0].point, myRig.velocity, Actor.Enemy);
		}
		else {
			board.BallKick(collision.contacts[0].point, myRig.velocity, Actor.None);
		}
	}
}
