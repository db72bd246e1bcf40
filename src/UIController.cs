/*
 * Drives the game's menus. SetUiState hides every panel and then shows the set for one UIState,
 * while button and slider handlers write choices into GameController's actualOptions or start
 * games through gc. SetLanguage must run before Victory or SetEffect, since both read curLang.
 * SetEffect fills the two banner texts and clears effectWorkComplete. FixedUpdate then calls
 * EffectWorkComplete each step to slide effectPanels in from opposite sides, hold them, and slide
 * them out.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
    
    public  InterfaceText linkUi;
    
    public UIState currentUIState { get; private set; }
    /// <summary>
    /// Holds the state that was shown before the last SetUiState call. Closing options returns to
    /// it.
    /// </summary>
    public UIState previosUIState { get; private set; }
    public GameObject startPanel;
    public GameObject gamePanel;
    public GameObject optionsPanel;
    public GameObject zaslon;
    public GameObject vicPanel;
    public GameObject heaviPanel;
    public GameObject mgPanel;
    public Text curCount;
    public Text vicText;
    public Slider volumeSounds;
    public Slider volumeMusic;
    public Slider playByWhite;
    public Slider botPower;
    public Slider rotCam;

    public ListElements boardsListElement;
    public ListElements ballsListElement;
    public ListElements player_1_ListElement;
    public ListElements player_2_ListElement;

    /// <summary>
    /// Timers for the banner slide. effectTimer is the Lerp position from 0 to 1, and spanchTimer
    /// counts the hold at the midpoint. Both return to 0 when an animation ends.
    /// </summary>
    private float effectTimer = 0f;
    private float spanchTimer = 0f;
   
    /// <summary>
    /// Exactly two panels are used: index 0 moves left to right and index 1 moves right to left.
    /// </summary>
    public  RectTransform[] effectPanels = new RectTransform[2];
    public float speedEffectFactor = 1.25f;
    public float speedSpanchFactor = 1.1f;

    /// <summary>
    /// False while a banner animation runs. FixedUpdate steps the animation until this becomes
    /// true.
    /// </summary>
    public bool effectWorkComplete = true;
    public bool uiIsReady{get;private set;}

    public GameController gc;
    public GraphicCon graphic;
    public Color readyColor;

    public bool lastSessionSingle { get; private set; }

    /// <summary>
    /// Null until SetLanguage is first called.
    /// </summary>
    public Language.Pack curLang { get; private set; }
    public SystemLanguage systemLang { get; private set; }

    void Awake()
    {
        currentUIState = UIState.MainMenu;
        systemLang = Application.systemLanguage;
        uiIsReady = true;
        HideEffectsElements();
        // Each list receives its sprite list here before any element is chosen from it.
        boardsListElement.ImplictElements();
        ballsListElement.ImplictElements();
        player_1_ListElement.ImplictElements();
        player_2_ListElement.ImplictElements();
    }

    public void ClickOnPlaySingle()
    {
        lastSessionSingle = true;
        // Single play first shows the bot-difficulty panel. ChooseHeaviBot then starts the game.
        SetUiState(UIState.StartChooseHeavy);
    }

    public void ClickOnPlayWithFriend()
    {
        lastSessionSingle = false;
        gc.IniciateGame(GameType.WithFriend);
    }

    public void ClickOnOptionsOpen()
    {
        SetUiState(UIState.OptionsMenu);
        // Opening options pauses the game even from the main menu. Closing resumes play only if a
        // game was started.
        gc.obj.SetPause(GameState.Pause);
     
    }

    public void ClickOnOptionsClose()
    {
        // Returns to the screen shown before options, which SetUiState saved in previosUIState
        // when options opened.
        SetUiState(previosUIState);
        gc.SaveData();
        if(gc.obj.gameIniciated){
        gc.obj.SetPause(GameState.Play);
        }
    }

    public void ClickOnQuitToMenu()
    {
        gc.QuiteToMenu();
    }

    public void ClickonChangeLanguage()
    {
        // languageUse 0 means English is active, so the switch goes to Russian and stores 1. A
        // value of 1 goes back to English and stores 0.
        if (gc.actualOptions.languageUse == 0)
        {
            SetLanguage(new Language.RU());
            gc.actualOptions.languageUse = 1;
            return;
        }
        else
        {
            SetLanguage(new Language.EN());
            gc.actualOptions.languageUse = 0;
            return;
        }
    }

    public void PlayAgain()
    {
        gc.obj.Restart();
        if (lastSessionSingle)
        {
            gc.IniciateGame(GameType.Single);
            return;
        }
        else
        {
           gc.IniciateGame(GameType.WithFriend);
            return;
        }
    }

    public void ClickOnMGPanel()
    {
        SetUiState(UIState.MGPanel);
    }

    public void SliderChangeSound()
    {
        gc.actualOptions.volumeSound = volumeSounds.value;
    }

    public void SliderChangeMusic()
    {
        gc.actualOptions.volumeMusic = volumeMusic.value;
        gc.audioCon.sourceMusic.volume = volumeMusic.value;
    }

    public void SliderChangePlayBy()
    {
        // Only a value of exactly 1 counts as playing whites. Any other value, such as 0, means
        // blacks.
        gc.actualOptions.playByWhites = playByWhite.value == 1f;
    }

    public void SliderChangeBotPow()
    {
        // The cast truncates, so 2.9 becomes 2.
        gc.actualOptions.botPower = (int)botPower.value;
    }

    public void SliderChangeRotCam()
    {
        gc.actualOptions.rotCam = rotCam.value == 1f;
    }

    public void ChooseHeaviBot(int heavi)
    {
        gc.actualOptions.botPower = heavi;
        // The options slider is moved too, so the options screen shows the difficulty chosen here.
        botPower.value = heavi;
        gc.IniciateGame(GameType.Single);
    }

    public void ChangeMGraphick(GraphicElement gElement,int gIndex)
    {
        graphic.SetRender(gElement, gIndex);
    }

    public void WriteMGraphics(OptionsData options)
    {
        boardsListElement.eli.SetStartElement(options.graphBoard);
        ballsListElement.eli.SetStartElement(options.graphPuk);
        player_1_ListElement.eli.SetStartElement(options.graphPad_1);
        player_2_ListElement.eli.SetStartElement(options.graphPad_2);
    }

    /// <summary>
    /// Сменить установить UI сцену
    /// </summary>
    /// <param name="uiState"> UiState требующий установки </param>
    public void SetUiState(UIState uiState)
    {

        // previosUIState is taken before switching, even when the new state equals the current
        // one.
        previosUIState = currentUIState;
        startPanel.SetActive(false);
        gamePanel.SetActive(false);
        optionsPanel.SetActive(false);
        zaslon.SetActive(false);
        heaviPanel.SetActive(false);
        vicPanel.SetActive(false);
        mgPanel.SetActive(false);
        // Banner panels are moved back off screen on every state change.
        HideEffectsElements();
        switch (uiState)
        {
            case UIState.MainMenu:
                startPanel.SetActive(true);
                break;
            case UIState.OptionsMenu:
                optionsPanel.SetActive(true);
                zaslon.SetActive(true);
                break;
            case UIState.GameMenu:
                gamePanel.SetActive(true);
                break;
            case UIState.StartChooseHeavy:
                heaviPanel.SetActive(true);
                break;
            // The end screen keeps the game panel visible under the victory panel.
            case UIState.GameEndMenu:
                gamePanel.SetActive(true);
                vicPanel.SetActive(true);
                break;
            case UIState.MGPanel:
                mgPanel.SetActive(true);
                break;
        }
        currentUIState = uiState;
    }

    public void Victory(bool isWhite)
    {
        // isWhite selects between the two result strings; for example, true shows gmVicWhite.
        vicText.text = isWhite?curLang.gmVicWhite:curLang.gmVicBlack;
        vicPanel.SetActive(true); 
    }

    void Start()
    {          
        vicPanel.SetActive(false); 
    }

    void FixedUpdate()
    {
        // Pressing R starts the banner animation again from the current timer values.
        if (Input.GetKeyDown(KeyCode.R))
        {
            effectWorkComplete = false;
        }

        if (!effectWorkComplete)
        {
            effectWorkComplete = EffectWorkComplete();
        }
    }

    public void WriteScores(int[] score)
    {
        // Expects at least two entries; scores {3,1} display as 3/1.
        curCount.text = score[0].ToString() + "/" + score[1].ToString();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Restart()
    {
        gc.obj.Restart();
    }

    public void ApplayScores(int[] scores)
    {
        // Uses the same format as WriteScores.
        curCount.text = scores[0].ToString() + "/" + scores[1].ToString();
    }

    public void SetLanguage(Language.Pack pack)
    {
        curLang = pack;

        // gmGoal, gmNoGoal and gmReady are not copied here. SetEffect writes them into the banner
        // texts when an effect starts.
        linkUi.playerLevel.text = curLang.playerLevel;

        linkUi.plEsay.text = curLang.plEsay;
        linkUi.plNormal.text = curLang.plNormal;
        linkUi.plHard.text = curLang.plHard;

        linkUi.mmSingle.text = curLang.mmSingle;

        linkUi.mmWithFriend.text = curLang.mmWithFriend;
        linkUi.mmOptions.text = curLang.mmOptions;
        linkUi.mmMoreGames.text = curLang.mmMoreGames;


        linkUi.opSoundVolume.text = curLang.opSoundVolume;

        linkUi.opMusicVolume.text = curLang.opMusicVolume;
        linkUi.opPlayBy.text = curLang.opPlayBy;
        linkUi.opRotateCamera.text = curLang.opRotateCamera;
        linkUi.opEnemyPower.text = curLang.opEnemyPower;
        linkUi.opLanguage.text = curLang.opLanguage;
        linkUi.opClose.text = curLang.opClose;


        linkUi.gmWhite.text = curLang.gmWhite;
        linkUi.gmBlack.text = curLang.gmBlack;
        linkUi.gmVicWhite.text = curLang.gmVicWhite;
        linkUi.gmVicBlack.text = curLang.gmVicBlack;
        // The in-game options label reuses the main-menu options text.
        linkUi.gmOptions.text = curLang.mmOptions;
        linkUi.gmQuite.text = curLang.gmQuite;
        linkUi.gmPlayAgain.text = curLang.gmPlayAgain;
        linkUi.gmToMenu.text = curLang.gmToMenu;
        linkUi.mgClose.text = curLang.mgClose;
    }

    public void SetEffect(UIEffect effect, Actor actor)
    {
        // On a Player goal the upper banner shows gmGoal in green and the lower banner shows
        // gmNoGoal in red. An Enemy goal swaps both the texts and the colours.
        if (effect == UIEffect.Goal)
        {
            if (actor == Actor.Player)
            {
                linkUi.gmUpPlayerGoal.text = curLang.gmGoal;
                linkUi.gmDwPlayerGoal.text = curLang.gmNoGoal;
                linkUi.gmUpPlayerGoal.color = Color.green;
                linkUi.gmDwPlayerGoal.color = Color.red;
            }
            else if (actor == Actor.Enemy)
            {
                linkUi.gmUpPlayerGoal.text = curLang.gmNoGoal;
                linkUi.gmDwPlayerGoal.text = curLang.gmGoal;
                linkUi.gmUpPlayerGoal.color = Color.red;
                linkUi.gmDwPlayerGoal.color = Color.green;
            }
        }
        else if (effect == UIEffect.Win)
        {
            // A win uses the same upper and lower layout with the result strings, and also plays a
            // sound.
            if (actor == Actor.Player)
            {
                linkUi.gmUpPlayerGoal.text = curLang.gmVicWhite;
                linkUi.gmDwPlayerGoal.text = curLang.gmVicBlack;
                linkUi.gmUpPlayerGoal.color = Color.green;
                linkUi.gmDwPlayerGoal.color = Color.red;
                gc.audioCon.PlaySound(SoundAction.VictoryEnemy);
            }
            else if (actor == Actor.Enemy)
            {
                linkUi.gmUpPlayerGoal.text = curLang.gmVicBlack;
                linkUi.gmDwPlayerGoal.text = curLang.gmVicWhite;
                linkUi.gmUpPlayerGoal.color = Color.red;
                linkUi.gmDwPlayerGoal.color = Color.green;
                gc.audioCon.PlaySound(SoundAction.VictoryPlayer);
            }
        }
        else if (effect == UIEffect.Ready)
        {
            // Ready shows the same text in readyColor on both banners.
            linkUi.gmUpPlayerGoal.text = curLang.gmReady;
            linkUi.gmDwPlayerGoal.text = curLang.gmReady;
            linkUi.gmUpPlayerGoal.color = readyColor;
            linkUi.gmDwPlayerGoal.color = readyColor;
        }
        else if (effect == UIEffect.Play)
        {
            
        }

         
            // Every effect, including Play, which changes no text, starts the slide animation.
            effectWorkComplete = false;
    }

    void HideEffectsElements()
    {
        // These are the off-screen start positions on the left and right, and they match startPos
        // in EffectWorkComplete.
        effectPanels[0].anchoredPosition = new Vector2(-600,80);
        effectPanels[1].anchoredPosition = new Vector2(600,-80);
    }

    bool EffectWorkComplete()
    {
        // Runs in three phases, one call per fixed step. With speedEffectFactor at 1.25,
        // effectTimer grows by 0.0125 per step, so after about 40 steps it reaches 0.5 and the
        // panels meet at x 0. Each following step adds 0.011 to spanchTimer and pins effectTimer
        // at 0.5, holding for about 91 steps until spanchTimer passes 1.
        Vector2[] startPos = new Vector2[2] {new Vector2(-600,80),new Vector2(600,-80)};
        Vector2[] endPos = new Vector2[2] { new Vector2(600, 80), new Vector2(-600, -80) };

        effectPanels[0].anchoredPosition = Vector2.Lerp(startPos[0], endPos[0], effectTimer);
        effectPanels[1].anchoredPosition = Vector2.Lerp(startPos[1], endPos[1], effectTimer);
        effectTimer += 0.01f * speedEffectFactor;

        if (effectTimer < 0.5f)
        {
            return false;
        }
        else
        {
            if (spanchTimer <= 1)
            {
                spanchTimer += 0.01f * speedSpanchFactor;
                effectTimer = 0.5f;
                return false;
            }
          // Once the hold is over, effectTimer climbs again for about 40 steps. At 1 both timers
          // reset, the panels snap to the far side, uiIsReady is set, and true ends the animation.
          if (effectTimer >=1)
            {
            effectTimer = 0f;
            spanchTimer = 0f;
            effectPanels[0].anchoredPosition = Vector2.Lerp(startPos[0], endPos[0], 1);
            effectPanels[1].anchoredPosition = Vector2.Lerp(startPos[1], endPos[1], 1);
                uiIsReady = true;
                EffectsComplete();
                return true;
            }           
            return false;
        }
    }

    void EffectsComplete()
    {
        
    }

}
/// <summary>
/// Pairs a list widget with the sprites it offers. ImplictElements passes the list to eli and calls
/// SetStartElement with no argument.
/// </summary>
[System.Serializable]
public struct ListElements{
    public ElementsListUi eli;
    public List<Sprite> elements;

    public void ImplictElements()
    {
        eli.ElementsList = elements;
        eli.SetStartElement();
    }
}
