/*
 * Sound cues: KickBallMin is 11, and VictoryPlayer through BallInPool run 3–6.
 */
using UnityEngine;

public enum SoundAction {BallInPoolByEnemy, KickBallMax, KickBallMin = 11, KickToBort = 2, 
				VictoryPlayer, VictoryEnemy, StartGame, BallInPool}
