/*
 * Drives the mallet in myStuff as meActor while botStarted is set and the game is in Play. Each
 * Update builds a Situation from the puck and both mallets to get the allowed actions, keeps
 * lastAction if it is still allowed and otherwise picks one at random, then turns it into the
 * target needStuffPos. Each FixedUpdate clamps that target to the bot's half and moves the mallet
 * a bounded step toward it. BallRoad is the straight line through two board points used for
 * aiming, and StartBot must run first because it fetches ballRig.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bot : MonoBehaviour
{
    public AirHockCon ahc;
    public StuffCon myStuff;
    public StuffCon enemyStuff;
    public Vector2 myPoolCenter;
    public float myPoolSize;
    public Actor meActor = Actor.Enemy;

    
    private Rigidbody ballRig;

    /// <summary>
    /// Rewritten every Update and clamped before use in FixedUpdate.
    /// </summary>
    public Vector3 needStuffPos = new Vector3(0, 1, 0);
    public float minDistToNeedAttack = 0.5f;
    public float speedFactor = 0.1f;
    public float speedballporogRandomKick = 40f;
    private float ballSpeedToProtectSlon = 60f;

    private List<BotActions> actualActions = new List<BotActions>();
    [SerializeField]
    private float poolYp = 4.5f;
    [SerializeField]
    public BotActions lastAction;
    public bool botStarted;
    private int attackCounter;
    public float distK = 100;
    /// <summary>
    /// Step-size multiplier: set to 1.2 when an attack goes for the puck, and set back to 1 only by
    /// the None action.
    /// </summary>
    private float speedBotControl = 1;
    public Transform testtransform;
    private Situation curSituation;

    void Start ()
    {
        
    }
	
	void Update ()
    {
		if(botStarted && ahc.GameState == GameState.Play){
            IterationThink();
            IterationMoove();
        }
	}

    void FixedUpdate()
    {
        if(botStarted && ahc.GameState == GameState.Play){
            MooveMyStuffToNeedPos();
        }
    }

    /// <summary>
    /// Power 1 to 3 picks speedFactor and speedballporogRandomKick; any other value keeps the
    /// current ones.
    /// </summary>
    public void StartBot(int power)
    {
        ballRig = ahc.ballRig;
        botStarted = true;

        switch(power){
            case 1 : 
                speedFactor = 0.7f;
                speedballporogRandomKick = 60f;
                break;
            case 2 :
                speedFactor = 1.2f;
                speedballporogRandomKick = 40f;
                break;
            case 3 :
                speedFactor = 1.8f;
                speedballporogRandomKick = 20f;
                break;
        }
    }

    public void StopBot()
    {
        botStarted = false;
    }

    private void IterationThink()
    {
        BotActions curAction = GetActualBotAction();

        if(lastAction == curAction){ return; }
        lastAction = curAction;
    }

    private void IterationMoove()
    {
        needStuffPos = GetNextPosByAction(lastAction);
    }

    /// <summary>
    /// Keeping lastAction while it stays allowed stops a re-roll every frame. The list is never
    /// empty, because Situation adds ProtectRandomKick or ProtectSlon in every case, and
    /// Random.Range with int bounds excludes Count.
    /// </summary>
    private BotActions GetActualBotAction()
    {
        List<BotActions> possibleActions = CalculateActions();
        if(!possibleActions.Contains(lastAction))
        {
            lastAction = possibleActions[Random.Range(0, possibleActions.Count)];
        }
        return lastAction;
    }

    private Vector3 GetNextPosByAction(BotActions action)
    {
        switch(action)
        {
            // Stands on the line from the puck to myPoolCenter at z 20. For puck (2, 10) and
            // myPoolCenter (0, 30), lineK is -10 and lineB 30, so x is 1 and the target is (1, 1,
            // 20). A NaN x falls through to holding position.
            case BotActions.ProtectSlon :
                BallRoad road_PSlon = new BallRoad(new Vector2(ballRig.position.x, ballRig.position.z), myPoolCenter);
                float y_PSlon = 20;
                float x_PSlon = road_PSlon.GetXByY(y_PSlon);
                if(!float.IsNaN(x_PSlon)){ return new Vector3(x_PSlon, 1, y_PSlon); }
                break;

            case BotActions.ProtectRandomKick :
                attackCounter = 0;
                return ballRig.position;

            case BotActions.AttackToBortLeft :
            case BotActions.AttackToBortRight :
                // attackCounter grows once per Update; past 100 the bot switches to
                // ProtectRandomKick and holds still for this frame.
                attackCounter++;
                if(attackCounter > 100)
                {
                    lastAction = BotActions.ProtectRandomKick;
                }
                else
                {
                    int dir_ATB = action == BotActions.AttackToBortLeft ? -1 : 1;
                    // Bank shot off the side wall at x boardsize.x * dir toward (-myPoolCenter.x,
                    // -myPoolCenter.y - poolYp): the distances of puck and target from the wall
                    // split the z gap in the ratio 1 : atbK, which gives the wall hit point.
                    // Example: boardsize.x 5, left wall, puck (1, 10), myPoolCenter (0, 25.5),
                    // poolYp 4.5 give target (0, -30), distances 6 and 5, atbK 5/6, gap 40, atbYp
                    // about 21.8, hit (-5, -11.8).
                    float ballAtbX = ballRig.position.x - ahc.board.boardsize.x * dir_ATB;
                    float atbX = -myPoolCenter.x - (ahc.board.boardsize.x * dir_ATB);
                    float atbY = ballRig.position.z - (-myPoolCenter.y - poolYp);
                    float atbK = atbX / ballAtbX;
                    float atbYp = atbY / (atbK + 1);
                    float atbHit = ahc.board.boardsize.x * dir_ATB;
                    float atbHit_y = ballRig.position.z - atbYp;
                    BallRoad atRoad = new BallRoad(new Vector2(ballRig.position.x, ballRig.position.z), new Vector2(atbHit, atbHit_y));

                    float y_atBort = myStuff.myRigidbody.position.z;
                    float x_atBort = atRoad.GetXByY(y_atBort);
                    Vector3 return_ATB = new Vector3(x_atBort, 1, y_atBort);

                    // If the line's x at the mallet's z exceeds the mallet's x by more than
                    // minDistToNeedAttack, the mallet slides onto the line at its own z; otherwise
                    // it goes for the puck faster and the counter restarts.
                    float dist_ATBStuff = atRoad.GetXByY(myStuff.myRigidbody.position.z) - myStuff.myRigidbody.position.x;

                    if(dist_ATBStuff > minDistToNeedAttack)
                    {
                        
                        return return_ATB;
                    }
                    else
                    {
                        speedBotControl = 1.2f;
                        attackCounter = 0;
                        return ballRig.position;
                    }
                }
                break;

            case BotActions.AttackToPool :
                BallRoad road = new BallRoad(new Vector2(ballRig.position.x, ballRig.position.z), -new Vector2(myPoolCenter.x, myPoolCenter.y + poolYp));
                float y = ballRig.position.z + 4;
                float x = road.GetXByY(y);
                Vector3 return_ATP = new Vector3(x, 1, y);
                if(float.IsNaN(x)){ return ballRig.position; }
                return_ATP = ahc.board.TestPlayerPos(return_ATP, meActor);


                float dist_ATPStuff = road.GetXByY(myStuff.myRigidbody.position.z) - myStuff.myRigidbody.position.x;

                

                if(dist_ATPStuff > minDistToNeedAttack)
                {
                    
                    return return_ATP;
                }
                else
                {
                    speedBotControl = 1.2f;
                    return ballRig.position;
                }
                

            case BotActions.None :
                speedBotControl = 1f;
                break;
        }
        // Reached by None, by the cases that break above and by actions with no case, such as
        // ProtectPoolLeft and ProtectPoolRight: the target is the mallet's own position.
        return myStuff.myTransform.position;
    }

    private void MooveMyStuffToNeedPos()
    {
        Vector3 myStuffPos = myStuff.myRigidbody.position;
        needStuffPos = ahc.board.TestPlayerPos(needStuffPos, meActor);
        float myStuffDist = Vector3.Distance(myStuffPos, needStuffPos);
        // The step is speedFactor * speedBotControl per physics step, capped at the remaining
        // distance. For example, 1.2 * 1 with 4 units to go gives t 0.3, a move of 1.2 units. A
        // zero distance uses t 1 and so avoids dividing by zero.
        lerpCounter = myStuffDist == 0 ? 1 : speedFactor * speedBotControl / myStuffDist;
        lerpCounter = lerpCounter > 1 ? 1 : lerpCounter;

        Vector3 targetPos = Vector3.Lerp(myStuffPos, needStuffPos, lerpCounter);
        myStuff.MooveToPoint(targetPos);
    }

    /// <summary>
    /// Snapshot of the board, built fresh on each Update, whose constructor fills VariabelActions.
    /// </summary>
    private class Situation
    {
        private Vector2 boardHSize;

        private Vector3 ballPos;
        private Vector3 ballDir;
        private float ballPow;
        private BallRoad curBallRoad;

        private Vector3 esPos;
        private Vector3 esMaxSpeed;

        private Vector3 myPos;
        
        private Vector3 myPoolCenter;

        private List<BotActions> variabelActions = new List<BotActions>();
        public List<BotActions> VariabelActions
        {
            get { return variabelActions; }
            private set { variabelActions = value; }
        }
        
        private enum BoardSector
        {
            // Up Down
            MidDw, MidUp,
            LeftDw, LeftUp,
            RightDw, RightUp,
            NoSector
        }

        public struct SituationInputData
        {
            public Rigidbody ballRig;
            public StuffCon myStuff;
            public StuffCon enStuff;
            public Vector3 myPoolCenter;
            public Vector3 boardSize;
        }

        public Situation(SituationInputData data)
        {
            // Vector3 to Vector2 keeps x and y, so this equals board.boardsize.
            boardHSize = data.boardSize;

            ballPos = data.ballRig.position;
            float bvX = data.ballRig.velocity.x;
            float bvY = data.ballRig.velocity.z;
            // ballDir is scaled so that its larger component has magnitude 1: velocity (3, -6)
            // gives (0.5, 0, -1), and ballPow, the planar speed, is about 6.71. A still puck gives
            // a zero direction.
            float bvMax = Mathf.Abs(bvX) >= Mathf.Abs(bvY) ? Mathf.Abs(bvX) : Mathf.Abs(bvY);
            ballDir = bvMax > 0 ? new Vector3(bvX / bvMax, 0, bvY / bvMax) : Vector3.zero;
            ballPow = Mathf.Sqrt(bvX * bvX + bvY * bvY);

            curBallRoad = new BallRoad(ballPos, ballPos - ballDir);

            

            esPos = data.enStuff.myRigidbody.position;

            myPos = data.myStuff.myRigidbody.position;

            myPoolCenter = data.myPoolCenter;

            GetPosibles();
        }

        private void GetPosibles()
        {
            BoardSector ballBrd = GetPointSector(ballPos, boardHSize);
            BoardSector esBrd = GetPointSector(esPos, boardHSize);

            // In the bot's half: ProtectSlon is offered for a puck faster than 100 moving mainly
            // toward +z in front of the mallet. ProtectPoolLeft or ProtectPoolRight, chosen by the
            // puck's x against myPoolCenter.x, is offered once the puck is behind the mallet and
            // still moving +z. The attacks are offered for a puck slower than 50 in front of the
            // mallet, each dropped when the opponent mallet is in a Left, Right or Mid sector
            // respectively.
            if(ballPos.z >= 0)
            {
                if(ballDir.z > 0 && ballPos.z < myPos.z && ballDir.z >= Mathf.Abs(ballDir.x) && ballPow > 100)
                {
                    variabelActions.Add(BotActions.ProtectSlon);
                }

                if(ballDir.z > 0 && ballPos.z > myPos.z)
                {
                    if(ballPos.x <= myPoolCenter.x){ variabelActions.Add(BotActions.ProtectPoolLeft); }
                    if(ballPos.x > myPoolCenter.x) { variabelActions.Add(BotActions.ProtectPoolRight); }
                }

                if( ballPow < 50 && ballPos.z < myPos.z )
                {
                    if(esBrd != BoardSector.LeftUp && esBrd != BoardSector.LeftDw){ variabelActions.Add(BotActions.AttackToBortLeft); }
                    if(esBrd != BoardSector.RightUp && esBrd != BoardSector.RightDw){ variabelActions.Add(BotActions.AttackToBortRight); }
                    if(esBrd != BoardSector.MidUp && esBrd != BoardSector.MidDw){ variabelActions.Add(BotActions.AttackToPool); }
                }

                variabelActions.Add(BotActions.ProtectRandomKick);
            }
            else
            {
                // With the puck in the other half, only ProtectSlon is offered.
                variabelActions.Add(BotActions.ProtectSlon);
            }
        }

        private BoardSector GetPointSector(Vector3 point, Vector2 halphBoard)
        {
            float yAbs = Mathf.Abs(point.z);
            if(yAbs >= 0 && yAbs < halphBoard.y / 2)
            {
                if(point.x <= -halphBoard.x * 2 / 3 && point.x > -halphBoard.x)
                {
                    return BoardSector.LeftUp;
                }
                else if(point.x <= halphBoard.x * 2 / 3 && point.x > -halphBoard.x * 2 / 3)
                {
                    return BoardSector.MidUp;
                }
                else if(point.x <= halphBoard.x && point.x > halphBoard.x * 2 / 3)
                {
                    return BoardSector.RightUp;
                }
            }
            else if(yAbs >= halphBoard.y / 2 && yAbs < halphBoard.y)
            {
                if(point.x <= -halphBoard.x * 2 / 3 && point.x > -halphBoard.x)
                {
                    return BoardSector.LeftDw;
                }
                else if(point.x <= halphBoard.x * 2 / 3 && point.x > -halphBoard.x * 2 / 3)
                {
                    return BoardSector.MidDw;
                }
                else if(point.x <= halphBoard.x && point.x > halphBoard.x * 2 / 3)
                {
                    return BoardSector.RightDw;
                }
            }
            return BoardSector.NoSector;
        }
    }

    private List<BotActions> CalculateActions()
    {
        return new Situation(new Situation.SituationInputData{ 
            ballRig = ballRig, 
            boardSize = ahc.board.boardsize, 
            myStuff = myStuff, 
            enStuff = enemyStuff, 
            myPoolCenter = myPoolCenter
        }).VariabelActions;
    }

    private float lerpCounter;

    /// <summary>
    /// Same planar speed as Situation's ballPow.
    /// </summary>
    private float GetBallPower()
    {
        float vX = ballRig.velocity.x;
        float vZ = ballRig.velocity.z;

        return Mathf.Sqrt(vX*vX + vZ*vZ);
    }
}

/// <summary>
/// Line z = lineK * x + lineB through two board points, with Vector2.y as world z. Points sharing
/// an x make lineK infinite or NaN, and GetXByY then returns NaN, which the ProtectSlon and
/// AttackToPool cases test for.
/// </summary>
public class BallRoad
{
    public Vector2 ballPos;
    public Vector2 ballPrev;
    public float lineK;
    public float lineB;

    public BallRoad(Vector2 ballPos, Vector2 ballPrev)
    {
        this.ballPos = ballPos;
        this.ballPrev = ballPrev;

        lineK = (ballPos.y - ballPrev.y) / (ballPos.x - ballPrev.x);
        lineB = ballPos.y - lineK * ballPos.x;
    }

    public float GetYByX(float x)
    {
        return lineK * x + lineB;
    }

    public float GetXByY(float y)
    {
        return (y - lineB) / lineK;
    }

    /// <summary>
    /// Moves from point toward where the line crosses y 0. For the line through (0, 0) and (3, 4),
    /// point (3, 4) and distance 2, the direction is (-0.6, -0.8) and the result (1.8, 2.4).
    /// </summary>
    public Vector2 GetPointByDistance(Vector2 point, float distance)
    {
        float crossY = 0f;
        float crossX = GetXByY(crossY);
        float crossDist = Vector2.Distance(point, new Vector2(crossX, crossY));
        float dirY = (crossY - point.y) / crossDist;
        float dirX = (crossX - point.x) / crossDist;

        return point + new Vector2(distance * dirX, distance * dirY);
    }
}
