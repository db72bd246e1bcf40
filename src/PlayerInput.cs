/*
 * Turns touches or mouse presses into paddle moves. Each frame it raycasts the screen point onto
 * the Floor layer and asks board.TestActorTouch which half was hit. It then moves that side's
 * StuffCon if IniciatePlayerInput enabled that side: Single enables only side 0, WithFriend
 * enables both, and StopPlayerInput disables both.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {

	public BoardCon board;
	public StuffCon[] player = new StuffCon[2];

	/// <summary>
	/// Enable flags indexed like player: 0 for Actor.Player and 1 for Actor.Enemy.
	/// </summary>
	bool[] players = new bool[2];


	void Start () {
	}

	public void IniciatePlayerInput (GameType gameType) {
		switch (gameType) {
		case GameType.Single:
			players [0] = true;
			players [1] = false;
			break;
		case GameType.WithFriend:
			players [0] = true;
			players [1] = true;
			break;
		default:
			players [0] = false;
			players [1] = false;
			break;
		}
	}
	public void StopPlayerInput () {
		players [0] = false;
		players [1] = false;
	}

	void Update () {
		if(Input.touchCount == 1) {
			Vector3 point = GetPoint (Input.GetTouch(0).position);
			Actor actor = board.TestActorTouch (point);
			// Vector3.zero means the raycast missed the floor, so that point is skipped.
			if(actor == Actor.Player && point != Vector3.zero) {
				if(players[0]) MooveOnFloor (point, 0);
			} else if(actor == Actor.Enemy && point != Vector3.zero) {
				if(players[1]) MooveOnFloor (point, 1);
			}
		}
		else if(Input.touchCount == 2) {
			// With two touches, a touch moves a paddle only when the other touch is on the
			// opposite half; two touches on the same half move nothing.
			Vector3 poi1 = GetPoint (Input.GetTouch(0).position);
			Vector3 poi2 = GetPoint (Input.GetTouch(1).position);
			Actor act1 = board.TestActorTouch (poi1);
			Actor act2 = board.TestActorTouch (poi2);
			if(act1 == Actor.Player && act2 == Actor.Enemy && poi1 != Vector3.zero) {
				if(players[0]) MooveOnFloor (poi1, 0);
			} else if(act1 == Actor.Enemy && act2 == Actor.Player && poi1 != Vector3.zero) {
				if(players[1]) MooveOnFloor (poi1, 1);
			}
			if(act2 == Actor.Player && act1 == Actor.Enemy && poi2 != Vector3.zero) {
				if(players[0]) MooveOnFloor (poi2, 0);
			} else if(act2 == Actor.Enemy && act1 == Actor.Player && poi2 != Vector3.zero) {
				if(players[1]) MooveOnFloor (poi2, 1);
			}
		}
		else if (Input.GetMouseButton (0)) {
			Vector3 point = GetPoint (Input.mousePosition);
			Actor actor = board.TestActorTouch (point);
			if(actor == Actor.Player && point != Vector3.zero) {
				if(players[0]) MooveOnFloor (point, 0);
			} else if(actor == Actor.Enemy && point != Vector3.zero) {
				if(players[1]) MooveOnFloor (point, 1);
			}
		}
	}
	Vector3 GetPoint (Vector2 pos) {
		Ray ray = Camera.main.ScreenPointToRay (pos);
		RaycastHit hit;
		int layerMask = LayerMask.GetMask ("Floor");
		if (Physics.Raycast (ray, out hit, 100, layerMask)) {
			return hit.point;
		} else {
			return Vector3.zero;
		}
	}

	void MooveOnFloor (Vector3 point, int index) {
		// Moves are dropped while paused, and the paddle is chosen again from TestActorTouch here.
		if(board.ahc.GameState == GameState.Pause) return;
		Actor actor = board.TestActorTouch (point);
		if(actor == Actor.Player) {
			player[0].MooveToPoint (point);
		} else player[1].MooveToPoint (point);
	}

}
