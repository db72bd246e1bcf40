/*
 * Keeps the puck inside a board centred on the origin, whose half-extents are boardsize with y
 * meaning world z, and reports pool entries to AirHockCon each frame. Pools are mouths poolSize.x
 * wide around x 0 at both z ends and poolSize.y deep; lulSize is how far the puck may pass a wall
 * before being set back. It also clamps mallet targets to their halves and plays the kick feedback
 * that BallCon requests.
 */
using UnityEngine;

public class BoardCon : MonoBehaviour {

	public Transform ball;
    public AirHockCon ahc;
    public GameController gc;
    public PartCon sparks; 

    public Vector2 boardsize;
    public Vector2 poolSize;
    public Vector2 lulSize;
    public Transform[] player = new Transform[2];

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if(TestBall()){
            
        }
        // TestPool reports every frame the puck stays in a pool; AirHockCon's goalCalc turns that
        // into one goal.
        Actor inPool = TestPool();
        if(inPool != Actor.None){
            ahc.BallInPool(inPool);
        }
	}

	/// <summary>
	/// Example: boardsize.x 5, lulSize.x 0.5 and puck scale 1 at x 5.1 give an edge at 5.6, past
	/// 5.5, so the puck is put back at x 4.5 touching the wall. Inside a pool mouth the puck may
	/// travel in z until its edge passes the pool depth, and is then held at the pool's back.
	/// </summary>
	private bool TestBall(){
		if(ball.position.x + ball.localScale.x / 2 > boardsize.x + lulSize.x){
			ball.position = new Vector3(boardsize.x - ball.localScale.x / 2, 1, ball.position.z);
			return true;
		}
		else if(ball.position.x - ball.localScale.x / 2 < -boardsize.x - lulSize.x){
			ball.position = new Vector3(-boardsize.x + ball.localScale.x / 2, 1, ball.position.z);
			return true;
		}
		if(ball.position.z + ball.localScale.z / 2 > boardsize.y + lulSize.y){
			if(ball.position.x > -poolSize.x / 2 && ball.position.x < poolSize.x / 2){
                if(ball.position.z + ball.localScale.z / 2 < boardsize.y + lulSize.y + poolSize.y){
                    return false;
                }
                ball.position = new Vector3(ball.position.x, 1, boardsize.y + poolSize.y - ball.localScale.z / 2);
                return true;
            }
            ball.position = new Vector3(ball.position.x, 1, boardsize.y - ball.localScale.z / 2);
            return true;
        }
		else if(ball.position.z - ball.localScale.z / 2 < -boardsize.y - lulSize.y){
			if(ball.position.x > -poolSize.x / 2 && ball.position.x < poolSize.x / 2){
                if(ball.position.z - ball.localScale.z / 2 > -boardsize.y - lulSize.y - poolSize.y){
                    return false;
                }
				ball.position = new Vector3(ball.position.x, 1, -boardsize.y - poolSize.y + ball.localScale.z / 2);
				return true;
			}
            ball.position = new Vector3(ball.position.x, 1, -boardsize.y + ball.localScale.z / 2);
            return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the puck centre: past the wall at positive z is the Enemy pool, at negative z the
	/// Player pool.
	/// </summary>
	private Actor TestPool(){
		if(ball.position.z > boardsize.y){
			if(ball.position.x > -poolSize.x / 2 && ball.position.x < poolSize.x / 2){
				return Actor.Enemy;
			}
		}
        if(ball.position.z < -boardsize.y){
            if(ball.position.x > -poolSize.x / 2 && ball.position.x < poolSize.x / 2){
                return Actor.Player;
            }
        }
		return Actor.None;
	}

	/// <summary>
	/// Player targets stay in the negative-z half with the whole mallet behind the centre line,
	/// Enemy targets in the positive half. For example, boardsize.y 10 and mallet scale 1 keep a
	/// Player z within -9.5 to -0.5. Other actors pass through unchanged.
	/// </summary>
	public Vector3 TestPlayerPos(Vector3 pos, Actor actor){

		switch(actor){
		case Actor.Player :
			if(pos.x > boardsize.x - player[0].localScale.x  / 2){
				pos.x = boardsize.x - player[0].localScale.x / 2;
			}
			if(pos.x < -boardsize.x + player[0].localScale.x  / 2){
				pos.x = -boardsize.x + player[0].localScale.x / 2;
			}
			if(pos.z > 0 - player[0].localScale.z / 2){
				pos.z = 0 - player[0].localScale.z / 2;
			}
			if(pos.z < -boardsize.y + player[0].localScale.z  / 2){
				pos.z = -boardsize.y + player[0].localScale.z / 2;
			}
			break;
		case Actor.Enemy :
			if(pos.x > boardsize.x - player[1].localScale.x / 2){
				pos.x = boardsize.x - player[1].localScale.x / 2;
			}
			if(pos.x < -boardsize.x + player[1].localScale.x / 2){
				pos.x = -boardsize.x + player[1].localScale.x / 2;
			}
			if(pos.z > boardsize.y - player[1].localScale.z / 2){
				pos.z = boardsize.y - player[1].localScale.z / 2;
			}
			if(pos.z < player[1].localScale.z / 2){
				pos.z = player[1].localScale.z / 2;
			}
			break;
		}

		return pos;
	}

	/// <summary>
	/// A point exactly on the centre line counts as Player.
	/// </summary>
	public Actor TestActorTouch(Vector3 pos){
		if(pos.z > 0){
			return Actor.Enemy;
		}
		else {
			return Actor.Player;
		}
	}

    public void BallKick(Vector3 kickPoint, Vector3 velocity, Actor actor){
        // No sparks or sound between a goal and the respawn, or outside a match.
        if(ahc.goalCalc || ahc.goalWait || !ahc.gameIniciated) return;
        sparks.PlaySpark(kickPoint, ball.position, velocity);
        if(actor == Actor.Player || actor == Actor.Enemy){
            gc.audioCon.PlaySound(SoundAction.KickBallMax);
        }
        else {
            gc.audioCon.PlaySound(SoundAction.KickToBort);
        }
    }

}
