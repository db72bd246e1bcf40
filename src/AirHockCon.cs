/*
 * Runs one air hockey match around a Rigidbody puck. IniciateGame resets scores, camera target and
 * puck, then Update counts down waitReady seconds before GameReady starts input, starts the bot in
 * Single games and unfreezes the puck through SetPause. BoardCon reports pool entries to
 * BallInPool, which counts a goal and sets goalWait; Update then waits for the timer and UI
 * effect, checks for victory and respawns the puck, and the respawn clears goalCalc.
 * BoardCon.BallKick reads goalCalc, goalWait and gameIniciated to stay silent between goals and
 * outside a match.
 */
using UnityEngine;

public class AirHockCon : MonoBehaviour {

    /// <summary>
    /// Set on the first frame the puck is seen in a pool and cleared only by SetBallAtSpawn, so
    /// BoardCon's per-frame pool reports add up to a single goal.
    /// </summary>
    public bool goalCalc { get; private set; }
    /// <summary>
    /// True from a goal until WaitGoalTimer finishes; Update respawns the puck on the frame it
    /// turns false.
    /// </summary>
    public bool goalWait { get; private set; }
    public bool gameIniciated { get; private set; }

    public Rigidbody ballRig;
    public GameController gc;
    public PlayerInput playerInput;
    public BoardCon board;
    public UIController uiCon;
    public Bot botCon;
    [Header("Ball Spawn Positions")]
    public Vector2 ballZeroSpawnPos;
    public Vector2 ballPlayerSpawnPos;
    public Vector2 ballEnemySpawnPos;
    public StuffCon[] playersStuffs = new StuffCon[2];
    public int playToScores = 7;
    /// <summary>
    /// scores[0] counts goals into the Enemy pool and scores[1] goals into the Player pool; either
    /// one reaching playToScores ends the match.
    /// </summary>
    public int[] scores = new int[2];
    /// <summary>
    /// Side whose pool took the last goal; the puck respawns on that side.
    /// </summary>
    private Actor lastPoolActor = Actor.None;
    private GameSettings currentSettings;
    private bool restart;

    /// <summary>
    /// Starts true so that no countdown runs before IniciateGame sets it false; waitReady is that
    /// countdown in seconds.
    /// </summary>
    private bool gameIsReady = true;
    private float waitReady = 3;

    private GameState gameState;
    public GameState GameState {
        get { return gameState; }
        private set { gameState = value; }
    }



    // Use this for initialization
    void Start () {
        
    }

    private float goalTimer;
    private float readyTimer;

    public Transform cameraRot;

    private float rotTimer;

	// Update is called once per frame
	void Update () {

        // On the frame the goal wait ends, a winning score stops the match first, and the puck is
        // then placed at the conceding side's spawn.
        if(goalWait){
            goalWait = WaitGoalTimer();
            if(!goalWait){

                if(TestVictory(scores)){
                    Victory();
                }
                SetBallAtSpawn(lastPoolActor);
            }
        }


        // cameraIsComplete stays false while cameraRot is null, so the transition is retried every
        // frame.
        if(!cameraIsComplete){
            cameraIsComplete = TransCamera();
        }

        if(!gameIsReady){
            gameIsReady = ReadyWaiter();
            if(gameIsReady){
                GameReady();
            }
        }
    }


    /// <summary>
    /// The puck is left asleep and the countdown running; input and physics only start in
    /// GameReady, and the settings are kept for GameReady, Restart and StopIniciatedGame.
    /// </summary>
    public void IniciateGame(GameSettings settings){
        currentSettings = settings;
        gameIniciated = true;
        goalCalc = false;
        scores = new int[2];
        gc.uiCon.WriteScores(scores);

        switch(currentSettings.gameType){
            case GameType.Single :      SetCameraState(CameraState.Single);      break;
            case GameType.WithFriend :  SetCameraState(CameraState.WithFriend);  break;
        }

        // Position is set before Sleep and the velocity, with the one kept for a pause, is zeroed
        // so the puck carries no motion from the last round.
        ballRig.position = new Vector3(0, 1, 0);
        ballRig.Sleep();
        ballRig.velocity = Vector3.zero;
        pausedVelocity = Vector3.zero;

        playersStuffs[0].Reset();
        playersStuffs[1].Reset();

        gc.ObjBaner();

        gc.uiCon.SetEffect(UIEffect.Ready, Actor.None);
        gameIsReady = false;
    }

    /// <summary>
    /// SetPause(Play) makes the puck non-kinematic and gives back pausedVelocity, which
    /// IniciateGame zeroed.
    /// </summary>
    private void GameReady(){
        
        playerInput.IniciatePlayerInput(currentSettings.gameType);
        switch(currentSettings.gameType){
            case GameType.Single :
                botCon.StartBot(currentSettings.botPower);
                SetCameraState(CameraState.Single);
                break;
            case GameType.WithFriend :
                SetCameraState(CameraState.WithFriend);
                break;
        }
        gc.ObjReady();
        gc.audioCon.PlaySound(SoundAction.StartGame);
        gc.uiCon.SetEffect(UIEffect.Play, Actor.None);
        SetPause(GameState.Play);
    }

    /// <summary>
    /// currentSettings are those IniciateGame was last given; before any, the game type is Single.
    /// </summary>
    public void StopIniciatedGame(){
        playerInput.StopPlayerInput();
        switch(currentSettings.gameType){
            case GameType.Single :      botCon.StopBot(); break;
            case GameType.WithFriend :  break;
        }

        gameIniciated = false;

        SetBallAtSpawn(Actor.None);
        playersStuffs[0].Reset();
        playersStuffs[1].Reset();

        if(!restart){
            gc.OneGameEnd();
        }
    }

    /// <summary>
    /// restart is true only across the stop and the new start, so StopIniciatedGame skips
    /// gc.OneGameEnd.
    /// </summary>
    public void Restart(){
        restart = true;
        StopIniciatedGame();
        IniciateGame(currentSettings);
        restart = false;
    }



    public void BallInPool(Actor inPool){

        // BoardCon calls this every frame the puck sits in a pool; only the first call after a
        // respawn gets past this guard.
        if(goalCalc){ return; }
        goalCalc = true;

        // A goal while paused is not counted: the puck goes to the centre spawn, which also clears
        // goalCalc.
        if(GameState == GameState.Pause){
            SetBallAtSpawn(Actor.None);
            return;
        }

        lastPoolActor = inPool;

        // Actor.None changes no score but still starts the goal wait.
        switch(inPool){
            case Actor.Player : 
                scores[1]++;
                break;
            case Actor.Enemy :
                scores[0]++;
                break;
        }
        uiCon.WriteScores(scores);

        goalWait = true;

        gc.audioCon.PlaySound(SoundAction.BallInPool);
        // The effect is chosen after the score changes, so the winning goal shows Win instead
        // of Goal.
        uiCon.SetEffect(TestVictory(scores) ? UIEffect.Win : UIEffect.Goal, inPool);
    }

    /// <summary>
    /// Spawn vectors hold board x and z, and the height is fixed at 1; clearing goalCalc here
    /// re-arms goal detection.
    /// </summary>
    private void SetBallAtSpawn(Actor spawnArea){
        ballRig.Sleep();
        switch(spawnArea){
            case Actor.Player :
                ballRig.transform.position = new Vector3(ballPlayerSpawnPos.x, 1, ballPlayerSpawnPos.y);
                break;
            case Actor.Enemy :
                ballRig.transform.position = new Vector3(ballEnemySpawnPos.x, 1, ballEnemySpawnPos.y);
                break;
            default :
                ballRig.transform.position = new Vector3(ballZeroSpawnPos.x, 1, ballZeroSpawnPos.y);
                break;
        }
        goalCalc = false;
    }

    private bool TestVictory(int[] scores){
        return scores[0] >= playToScores || scores[1] >= playToScores;
    }
    /// <summary>
    /// Index 0 reaching playToScores passes true to Victory and index 1 passes false; both set
    /// GameEndMenu and stop the match.
    /// </summary>
    private void Victory(){
        if(scores[0] >= playToScores){
            gc.uiCon.Victory(true);
            gc.uiCon.SetUiState(UIState.GameEndMenu);
            StopIniciatedGame();
        }
        else if(scores[1] >= playToScores){
            gc.uiCon.Victory(false);
            gc.uiCon.SetUiState(UIState.GameEndMenu);
            StopIniciatedGame();
        }
    }

    /// <summary>
    /// Returns true while still waiting: at least one second must pass and the UI effect must
    /// report completion. goalTimer resets only when both hold, so a slow effect lengthens the
    /// wait.
    /// </summary>
    private bool WaitGoalTimer(){
        goalTimer += Time.deltaTime;
        if(goalTimer >= 1){
            if(uiCon.effectWorkComplete){
                goalTimer = 0;
                return false;
            }
            else {
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// With waitReady 3 at 60 frames per second, this returns true after about 180 frames and
    /// resets readyTimer.
    /// </summary>
    private bool ReadyWaiter(){
        readyTimer += Time.deltaTime;
        if(readyTimer >= waitReady){
            readyTimer = 0;
            return true;
        }
        return false;
    }

    private Vector3 cameraEndEuler = new Vector3();
    private Vector3 cameraEndPosit = new Vector3();
    private bool cameraIsComplete = true;
    /// <summary>
    /// Only stores the targets and restarts TransCamera; rotTimer is not reset, so a call during a
    /// running transition keeps its progress.
    /// </summary>
    public void SetCameraState(CameraState camState){
        switch(camState){
            case CameraState.Single : 
                cameraEndEuler = new Vector3(30, 0, 0); 
                cameraEndPosit = new Vector3(0, 25, 5);
                break;
            case CameraState.WithFriend :
                cameraEndEuler = new Vector3(60, 0, 0);
                cameraEndPosit = new Vector3(0, 25, 22);
                break;
        }
        cameraIsComplete = false;
    }

    /// <summary>
    /// Each frame moves from the current pose toward the target by the fraction rotTimer, which
    /// grows with time, so the move speeds up. Lerp clamps t to 1, so the frame on which rotTimer
    /// passes 1 lands exactly on the target; the next frame resets rotTimer and reports completion.
    /// </summary>
    private bool TransCamera(){
        if(cameraRot == null) return false;
        if(rotTimer < 1){
            rotTimer += Time.deltaTime;
            cameraRot.localRotation = Quaternion.Euler(Vector3.Lerp(cameraRot.localRotation.eulerAngles, cameraEndEuler, rotTimer));
            cameraRot.localPosition = Vector3.Lerp(cameraRot.localPosition, cameraEndPosit, rotTimer);
            return false;
        }
        rotTimer = 0;
        return true;
    }

    private Vector3 pausedVelocity;

    /// <summary>
    /// The velocity is saved before the body sleeps and turns kinematic, and restored on Play; any
    /// other GameState only updates the property.
    /// </summary>
    public void SetPause(GameState pause){
        GameState = pause;
        switch(pause){
            case GameState.Pause :
                pausedVelocity = ballRig.velocity;
                ballRig.Sleep();
                ballRig.isKinematic = true;
                break;
            case GameState.Play :
                ballRig.isKinematic = false;
                ballRig.WakeUp();
                ballRig.velocity = pausedVelocity;
                break;
        }
    }
}
