/*
 * UI screens and effects; OptionsMenu is 3, so StartChooseHeavy through MGPanel are 4–6.
 */
using UnityEngine;

public enum UIState {MainMenu, GameMenu, OptionsMenu = 3, StartChooseHeavy, 
	GameEndMenu, MGPanel}
public enum UIEffect {Goal, Win, Ready, Play}
