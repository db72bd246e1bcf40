/*
 * Supplies every user-facing label in two languages. The abstract Pack declares one public string
 * field per label, and the RU and EN subclasses fill all of those fields in their constructors.
 * UIController.SetLanguage copies a pack's fields into scene Text components and keeps the pack as
 * curLang for texts that are set later. ClickonChangeLanguage builds a fresh RU or EN instance on
 * each switch.
 */
using UnityEngine;

public class Language {

	/// <summary>
	/// Pack has no constructor of its own, so a field stays null unless a subclass constructor
	/// assigns it. Any field added here must be set in both RU and EN, or that language will show
	/// an empty label.
	/// </summary>
	public abstract class Pack{ 
	public string playerLevel;

	public string plEsay;
	public string plNormal;
	public string plHard;

	
	public string mmSingle;

	public string mmWithFriend;
	public string mmOptions;
	public string mmMoreGames;

	
	public string opSoundVolume;

	public string opMusicVolume;
	public string opPlayBy;
	public string opRotateCamera;
	public string opEnemyPower;
	public string opClose;
	public string opLanguage;


	public string gmWhite;
	public string gmBlack;
	public string gmGoal;
	public string gmNoGoal;
	public string gmVicWhite;
	public string gmVicBlack;
	public string gmVicBot;
    public string gmQuite;
	public string gmPlayAgain;
	public string gmToMenu;
	public string gmReady;
	public string gmPlay;
	public string mgClose;
	}

/// <summary>
/// Constructing RU fills every Pack field with Russian text, so one new instance is a complete
/// language.
/// </summary>
public class RU:Pack{

		public RU(){
			playerLevel = "Уровень игры";
				
			plEsay = "Легкий";
			plNormal = "Нормальный";
			plHard = "Сложный";
				
			mmSingle = "Одиночная игра";
			mmWithFriend = "Парная игра";
					
			mmOptions = "Настройки";
			mmMoreGames = "Больше игр";
				
			opSoundVolume ="Громкость звука";
			opMusicVolume ="Громкость музыки";
					
			opPlayBy = "Играть за:";
				
			opRotateCamera = "Поворот доски";
					
			opEnemyPower = "Сложность бота";
				
			opClose = "Закрыть настройки";
				
			// This holds the name of the language the button switches to, not the current one. RU
			// shows English here and EN shows Russian, to match the toggle in
			// UIController.ClickonChangeLanguage.
			opLanguage ="Английский";
				
			gmWhite = "Белые";
			gmBlack = "Черные";
					
			gmGoal ="Гол!!!";

			gmNoGoal ="Пропущена шайба!!!";

			gmVicWhite ="Вы выиграли";
			gmVicBlack = "Вы проиграли";

			gmVicBot = "Победил бот";

            gmQuite = "Выход";
			gmPlayAgain = "Еще партию!";

			gmToMenu = "Выйти в меню";

			gmReady = "Приготовтесь";
			gmPlay = "Шайба в игре!";


			mgClose = "В меню";
		}
	}

/// <summary>
/// Constructing EN fills the same set of fields as RU, with English text.
/// </summary>
public class EN:Pack{
		
		public EN(){
			playerLevel = "Player level";
		
			plEsay = "Esay";
			plNormal = "Normal";
			plHard = "Hard";
		
			mmSingle = "Single play";
			mmWithFriend = "Play with friend";

			mmOptions = "Options";
			mmMoreGames = "More games";
		
			opSoundVolume ="Volume sound";
			opMusicVolume ="Volume music";

			opPlayBy = "Play by:";

			opRotateCamera = "Rotate board";

			opEnemyPower = "Bot power";

			opClose = "Close options";

			opLanguage ="Russian";

			gmWhite = "White";
			gmBlack = "Black";

			gmGoal ="Goal!!!";

			gmNoGoal ="A puck is let through!!!";

			gmVicWhite ="You win";
			gmVicBlack = "You loose";
			
			gmVicBot = "Win bot";

            gmQuite = "Quit";
			gmPlayAgain = "Play again";

			gmToMenu = "Quit to menu";

			gmReady = "Ready";
			gmPlay = "Start!";

			mgClose = "Close";
		}
	}

}
