/*
 * Plays one effect clip at a time on sourceSound, chosen by SoundAction, and keeps music going on
 * sourceMusic by restarting it whenever it is not playing. Both volumes come from
 * gc.actualOptions.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

    public AudioSource sourceSound;
    public AudioSource sourceMusic;
    public GameController gc;
    public AudioClip attackClip_1;
    public AudioClip attackClip_2;
    public AudioClip bortClip;
    public AudioClip ballInPool;
    public AudioClip ballInPoolByEnemy;
    public AudioClip vicWhiteClip;
    public AudioClip vicBlackClip;
    public AudioClip startGameClip;
    public AudioClip music;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        // The volume is re-applied every frame, so option changes reach the music at once.
        sourceMusic.volume = gc.actualOptions.volumeMusic;
        if(!sourceMusic.isPlaying){
            PlayMusic();
        }
    }

    public void PlaySound(SoundAction soundAction){

        float volume = gc.actualOptions.volumeSound;

        AudioClip myClip;

        // Actions without a clip return before touching sourceSound; otherwise the new clip
        // replaces whatever sourceSound was playing.
        switch(soundAction){
            case SoundAction.BallInPoolByEnemy : myClip = ballInPoolByEnemy; break;
            case SoundAction.KickBallMax : myClip = attackClip_1; break;
            case SoundAction.KickBallMin : myClip = attackClip_2; break;
            case SoundAction.KickToBort : myClip = bortClip; break;
            case SoundAction.VictoryPlayer : myClip = vicWhiteClip; break;
            case SoundAction.VictoryEnemy : myClip = vicBlackClip; break;
            case SoundAction.StartGame : myClip = startGameClip; break;
            case SoundAction.BallInPool : myClip = ballInPool; break;
            default : return;
        }

        sourceSound.volume = volume;
        sourceSound.clip = myClip;
        sourceSound.Play();
    }

    public void PlayMusic(){

        float volume = gc.actualOptions.volumeMusic;

        sourceMusic.volume = volume;
        sourceMusic.clip = music;
        sourceMusic.Play();
    }
}
