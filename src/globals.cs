/*
 * Shared enums and data carriers: game state and mode, the settings passed into a new game, a
 * serialized set of interface Text references, and entries describing other games with a name,
 * image and link.
 */
using UnityEngine;
using UnityEngine.UI;

public enum GameState {Pause, Play}
public enum GameType {Single, WithFriend}

public enum CameraState {Single, WithFriend}

public struct GameSettings {
	public GameType gameType;
	/// <summary>
	/// GameController.IniciateGame leaves this field at its default value, Actor.Player.
	/// </summary>
	public Actor firstActorStep;
	/// <summary>
	/// Copied from OptionsData.botPower when a game starts.
	/// </summary>
	public int botPower;
}

[System.Serializable]
public struct InterfaceText {
	public Text playerLevel;
	public Text plEsay;
	public Text plNormal;
	public Text plHard;
	public Text mmSingle;
	public Text mmWithFriend;
	public Text mmOptions;
	public Text mmMoreGames;
	public Text opSoundVolume;
	public Text opMusicVolume;
	public Text opPlayBy;
	public Text opRotateCamera;
	public Text opEnemyPower;
	public Text opLanguage;
	public Text opClose;
	public Text gmWhite;
	public Text gmBlack;
	public Text gmDwPlayerGoal;
	public Text gmUpPlayerGoal;
	public Text gmVicWhite;
	public Text gmVicBlack;
	public Text gmOptions;
	public Text gmQuite;
	public Text gmPlayAgain;
	public Text gmToMenu;
	public Text mgClose;
}

public struct MGElementData {
	public string gameName;
	public Sprite gameFace;
	public string gameLink;
}

enum WebTask {GetNewGames, GetNewData}
