/*
 * Bot move choices: protect moves take 1–5, and attack moves start at 10.
 */
using UnityEngine;

[System.Serializable]
public enum BotActions {None, ProtectSlon, ProtectStopBall, ProtectRandomKick, ProtectPoolLeft, ProtectPoolRight, 
						AttackToPool = 10, AttackToBortLeft, AttackToBortRight
						}
