/*
 * Player and Enemy tag the two sides of touches and paddles.
 */
using UnityEngine;

public enum Actor {Player, Enemy, None}
