/*
 * Holds the current options, loads them from PlayerPrefs at Start and pushes them into the UI
 * controls, language and graphics; SaveData writes them back. It starts a round on obj with
 * settings built from the game type and bot power, stops that round on return to the menu, and
 * opens the market banner after a game or on ObjBaner.
 */
using UnityEngine;


public class GameController : MonoBehaviour {

	public UIController uiCon;
	public GraphicCon gCon;
	public AudioController audioCon;
	public AirHockCon obj;
	public Market market;

	/// <summary>
	/// GraphicCon.SetRender writes material indexes into this object, and ReadData replaces it with
	/// a new instance.
	/// </summary>
	public OptionsData actualOptions = new OptionsData();

	void Awake () {
	}

	void Start () {
		ReadData ();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update () {
	
	}

	public void IniciateGame (GameType gameType) {
		GameSettings gameSettings = new GameSettings();
		gameSettings.gameType = gameType;
		gameSettings.botPower = actualOptions.botPower;
		obj.IniciateGame (gameSettings);
	}

	public void ObjBaner () {
		uiCon.SetUiState (UIState.GameMenu);
		market.OpenBaner ();
	}
	public void ObjReady () {
	}
	public void UIReady () {
	}
	public void QuiteToMenu () {
		uiCon.SetUiState (UIState.MainMenu);
		obj.StopIniciatedGame ();
	}
	public void OneGameEnd () {
		market.OpenBaner ();
	}

	public void ReadData () {
		// firstRun depends only on whether a vSound key exists.
		bool firstRun = false;
		actualOptions = new OptionsData();
		if(PlayerPrefs.HasKey("vSound")) {
			actualOptions.volumeSound = PlayerPrefs.GetFloat ("vSound");
		} else {
			firstRun = true;
			actualOptions.volumeSound = 0.7f;
		}
		if(PlayerPrefs.HasKey("vMusic")) {
			actualOptions.volumeMusic = PlayerPrefs.GetFloat ("vMusic");
		} else {
			actualOptions.volumeMusic = 0.3f;
		}
		if(PlayerPrefs.HasKey("rCam")) {
			actualOptions.rotCam = PlayerPrefs.GetInt ("rCam") == 1;
		} else {
			actualOptions.rotCam = true;
		}
		if(PlayerPrefs.HasKey("languageuse")) {
			actualOptions.languageUse = PlayerPrefs.GetInt ("languageuse");
		} else {
			// With no saved choice, a Russian system language picks 1 and any other language picks
			// 0.
			actualOptions.languageUse = (uiCon.systemLang == SystemLanguage.Russian)? 1 : 0;
		}
		if(PlayerPrefs.HasKey("graphBoard")) {
			actualOptions.graphBoard = PlayerPrefs.GetInt ("graphBoard");
		} else {
			actualOptions.graphBoard = 0;
		}
		if(PlayerPrefs.HasKey("graphPuk")) {
			actualOptions.graphPuk = PlayerPrefs.GetInt ("graphPuk");
		} else {
			actualOptions.graphPuk = 0;
		}
		if(PlayerPrefs.HasKey("graphPad_1")) {
			actualOptions.graphPad_1 = PlayerPrefs.GetInt ("graphPad_1");
		} else {
			actualOptions.graphPad_1 = 0;
		}
		if(PlayerPrefs.HasKey("graphPad_2")) {
			actualOptions.graphPad_2 = PlayerPrefs.GetInt ("graphPad_2");
		} else {
			actualOptions.graphPad_2 = 1;
		}
		uiCon.volumeSounds.value = actualOptions.volumeSound;
		uiCon.volumeMusic.value = actualOptions.volumeMusic;
		uiCon.rotCam.value = actualOptions.rotCam? 1 : 0;
		// ReadData never sets botPower, so the new object's 0 reaches this line and the slider
		// gets 3; values 1 and 2 would map straight across.
		uiCon.botPower.value = (actualOptions.botPower == 1)? 1 : ((actualOptions.botPower == 2)? 2 : 3);
		switch (actualOptions.languageUse) {
		case 1:
			uiCon.SetLanguage (new Language.RU ());
			break;
		default:
			uiCon.SetLanguage (new Language.EN ());
			break;
		}
		// This runs after the UI language was chosen, so it changes only the stored value, not the
		// language shown.
		if (firstRun) {
			actualOptions.languageUse = (uiCon.systemLang == SystemLanguage.Russian)? 1 : 0;
		}
		// Each graph index must fit its material list, because WriteMGraphics indexes the lists
		// directly.
		uiCon.WriteMGraphics (actualOptions);
		gCon.WriteMGraphics (actualOptions);
	}
	/// <summary>
	/// Writes back the keys that ReadData reads; botPower and playByWhites are not stored.
	/// </summary>
	public void SaveData () {
		PlayerPrefs.SetFloat ("vSound", actualOptions.volumeSound);
		PlayerPrefs.SetFloat ("vMusic", actualOptions.volumeMusic);
		PlayerPrefs.SetInt ("rCam", actualOptions.rotCam? 1 : 0);
		PlayerPrefs.SetInt ("languageuse", actualOptions.languageUse);
		PlayerPrefs.SetInt ("graphBoard", actualOptions.graphBoard);
		PlayerPrefs.SetInt ("graphPuk", actualOptions.graphPuk);
		PlayerPrefs.SetInt ("graphPad_1", actualOptions.graphPad_1);
		PlayerPrefs.SetInt ("graphPad_2", actualOptions.graphPad_2);
		PlayerPrefs.Save ();
		Debug.Log ("Save");
	}


}
/// <summary>
/// The graph fields are material list indexes; languageUse 1 selects Russian and any other value
/// selects English.
/// </summary>
public class OptionsData {
	public float volumeSound;
	public float volumeMusic;
	public bool playByWhites = false;
	public bool rotCam;
	public int botPower;
	public int languageUse;
	public int graphBoard;
	public int graphPuk;
	public int graphPad_1;
	public int graphPad_2;
}
