/*
 * Plays the game's background music and sound effects through AudioSource components it adds to
 * its own GameObject, reached through a singleton that is found or created on demand. init picks a
 * resource folder from the game type, adds one rhythm source, one effects source and MAXLOOPS loop
 * sources, then loads clips over several frames in a coroutine. prepareMusicForGame waits for that
 * load flag, then restarts loop 0 together with the rhythm track. The slow-effect coroutines ramp
 * the current loop's pitch in 0.1 steps and share currentPitch, so each one stops the other before
 * it starts. Update samples the rhythm track's spectrum every second frame into a clamped scale
 * that callers read, while menuInit sets up a single silent menu loop that is faded in and out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

	public bool DEBUGMODE;

	private AudioSource[] loop;//Controllerà il "ciclo" per quel singolo livello
	private AudioSource kontrol;//Controlla il "kontrollo" (il ritmo) del determinato livello
	private AudioSource audioSfx;

	[HideInInspector]
	public int
		currentPlayingLoop;

	private float currentPitch;
	private MazeManager.GameType currentGameType;

	private float[] spectrum;
	[HideInInspector]
	public int
		MAXLOOPS = 6;

	private float spectrumScale;
	private bool spectrumSamplingFrame;

	private bool musicIsLoaded;

	private AudioClip pUpClip, pDownClip, nextStageClip, stopClip, noMoneyClip, beforeExplodeClip, explodeClip, respawnClip, getReadyClip, hitByTriggerClip, retryClip, autoModeClip, rightPathClip;

 
	private static MusicManager s_Instance = null;
	/// <summary>
	/// A component created here has DEBUGMODE false and no audio sources until init or menuInit
	/// runs.
	/// </summary>
	public static MusicManager instance{
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(MusicManager)) as MusicManager;
			}
			if (s_Instance == null) {
				GameObject obj = new GameObject ("MusicManager");
				s_Instance = obj.AddComponent (typeof(MusicManager)) as MusicManager;
			}
			return s_Instance;
		}
	}
	
	public void init(MazeManager.GameType g){
		currentGameType = g;

		if (DEBUGMODE) {
			Debug.Log ("MUSIC MANAGER: init");
		}

		// MAXLOOPS must be set before init, because both the array size and the number of added
		// sources come from it.
		loop = new AudioSource[MAXLOOPS];
		
		kontrol = gameObject.AddComponent<AudioSource> ();
		audioSfx = gameObject.AddComponent<AudioSource> ();

		for (int i = 0; i < MAXLOOPS; i++) {
			loop[i] = gameObject.AddComponent<AudioSource>();
		}
		
		currentPitch = 1;
		spectrum = new float[32];
		
		// musicIsLoaded stays false until this coroutine ends, and prepareMusicForGame polls that
		// flag.
		StartCoroutine("loadMusic");
	}
	
	public void prepareMusicForGame(){//Prepara la musica per la partita: il ritmo  e i loop
		if (DEBUGMODE) {
			Debug.Log ("MUSIC MANAGER: prepare musci for game");
		}
		StartCoroutine ("waitUntilMusicIsLoaded");
	}

	IEnumerator waitUntilMusicIsLoaded(){
		while (!musicIsLoaded) {
			if (DEBUGMODE) {
				Debug.Log ("MUSIC MANAGER: musica non ancora caricata. aspetto");
			}
			yield return null;
		}

		if (DEBUGMODE) {
			Debug.Log ("MUSIC MANAGER: musica caricata. posso preparare musica per partita e iniziare play");
		}

		currentPlayingLoop = 0;

		// Stopping everything, then starting loop 0 and kontrol back to back, keeps the rhythm
		// track aligned with the loop.
		kontrol.Stop ();

		for (int i = 0; i < MAXLOOPS; i++) {
			loop[i].Stop();
		}
		
		loop [currentPlayingLoop].Play ();
		kontrol.Play ();
		
		// A leftover slow effect is cleared by zeroing the current loop's pitch and letting
		// removeSlowEffect ramp it back to 1.
		if(currentPitch != 1){
			if(DEBUGMODE){
				Debug.Log("MUSIC MANAGER: pitch diverso da 1. resetto e rimuovo slow effect");
			}

			for (int i = 0; i < MAXLOOPS; i++) {
				loop[i].pitch = 1;
			}

			loop [currentPlayingLoop].pitch = 0;

			removeSlowEffect ();
		}
	}

	IEnumerator loadMusic(){
		
		if (DEBUGMODE) {
			Debug.Log ("MUSIC MANAGER: inizo a caricare loops");
		}
		
		string pathName;
		if (currentGameType == MazeManager.GameType.MINIMAL) {
			pathName = "minimal";
		} else if (currentGameType == MazeManager.GameType.EXTREME) {
			pathName = "extreme";
		} else {
			pathName = "hyper";
		}

		pUpClip = Resources.Load ("audio/"+pathName+"/pUp") as AudioClip; 
		pDownClip = Resources.Load ("audio/"+pathName+"/pDown") as AudioClip; 
		nextStageClip = Resources.Load ("audio/"+pathName+"/next") as AudioClip; 
		stopClip = Resources.Load ("audio/"+pathName+"/stop") as AudioClip; 

		explodeClip = Resources.Load ("audio/explode") as AudioClip; 
		respawnClip = Resources.Load ("audio/respawn") as AudioClip; 
		beforeExplodeClip = Resources.Load ("audio/vanishBeforeExplode") as AudioClip;

		noMoneyClip = Resources.Load ("audio/noMoney") as AudioClip;
		getReadyClip = Resources.Load ("audio/get_ready") as AudioClip;

		hitByTriggerClip = Resources.Load ("audio/hit_by_trigger") as AudioClip;

		retryClip = Resources.Load ("audio/retry") as AudioClip;
		autoModeClip = Resources.Load ("audio/auto_mode") as AudioClip;
		rightPathClip = Resources.Load ("audio/right_path") as AudioClip;


		kontrol.clip = Resources.Load ("audio/"+pathName+"/kontrol") as AudioClip;
		kontrol.loop = true;
		kontrol.playOnAwake = false;
		// The rhythm track plays silently, and the only use shown for it is as the source for
		// spectrum analysis.
		kontrol.volume = 0;

		audioSfx.loop = false;
		audioSfx.playOnAwake = false;
		audioSfx.volume = 1;
		
		// The tutorial loads and starts only loop[0], without yielding, so the other loop sources
		// keep no clip.
		if (currentGameType == MazeManager.GameType.TUTORIAL) {
			loop[0].clip = Resources.Load("audio/tutorial/tutorial") as AudioClip;
			loop[0].loop = true;
			loop[0].playOnAwake = false;
			loop[0].Play();
		}else{
			
			for(int i=0; i<MAXLOOPS; i++){
				string loopName = ("loop"+i);
				
				loop[i].clip = Resources.Load("audio/"+pathName+"/"+loopName) as AudioClip;
				loop[i].loop = true;
				loop[i].playOnAwake = false;
				
				// Waiting one frame per clip spreads loading over MAXLOOPS frames.
				yield return null;
			}
			
		}
		musicIsLoaded = true;
		
		if (DEBUGMODE) {
			Debug.Log ("MUSIC MANAGER: finito di caricare loops");
		}
	}
	
	public void nextLoop(){
		loop [currentPlayingLoop].Stop();
		kontrol.Stop ();
		// At the last index the loop steps back instead: with 6 loops, index 5 goes to 4, and the
		// next call returns to 5.
		if(currentPlayingLoop<MAXLOOPS-1){
			currentPlayingLoop++;
			loop [currentPlayingLoop].Play();
		}else{
			currentPlayingLoop--;
			loop [currentPlayingLoop].Play();
		}
		kontrol.Play ();

		if(DEBUGMODE){
			Debug.Log("MUSIC MANAGER: aggiungo un loop al play");
		}
	}
	
	public void applySlowEffect(){
		if (DEBUGMODE) {
			Debug.Log("MUSIC MANAGER: applico slow effect");
		}
		// Coroutines are started by name so they can also be stopped by name.
		StopCoroutine ("removeEffect");
		
		currentPitch = 1;
		StartCoroutine ("applyEffect");
	}
	
	public void removeSlowEffect(){
		if (DEBUGMODE) {
			Debug.Log("MUSIC MANAGER: rimuovo slow effect");
		}
		StopCoroutine ("applyEffect");
		retryClipSfx ();
		
		currentPitch = 0;
		StartCoroutine ("removeEffect");
	}
	
	public void pauseMusic(){
		loop [currentPlayingLoop].Pause ();
		kontrol.Pause ();
	}
	
	public void resumeMusic(){
		loop [currentPlayingLoop].Play ();
		kontrol.Play ();
	}
	
	IEnumerator applyEffect(){
		// Starting from 1, the pitch drops by 0.1 every 0.3 s, which takes about ten steps or
		// roughly 3 s; only the loop's pitch changes, not kontrol's.
		while (currentPitch > 0) {
			
			currentPitch -= 0.1f;
			loop [currentPlayingLoop].pitch = currentPitch;
			
			yield return new WaitForSeconds (0.3f);

		}
		
		// Clamping to 0 removes float drift before both tracks pause.
		currentPitch = 0;
		
		pauseMusic ();
	}
	
	IEnumerator removeEffect(){
		
		// Resuming first lets the pitch climb back while the music can be heard.
		resumeMusic ();
		
		while (currentPitch < 1) {
			
			currentPitch += 0.1f;
			loop [currentPlayingLoop].pitch = currentPitch;
			
			yield return new WaitForSeconds (0.3f);
			
		}
		
		currentPitch = 1;
	}
	
	public void powerMenuSlowMo(float pitchChange){
		// Each call lowers the pitch further, so repeated calls add up until removePowerMenuSlowMo
		// resets both pitches to 1.
		loop [currentPlayingLoop].pitch -= pitchChange;
		kontrol.pitch -= pitchChange;
	}
	
	public void removePowerMenuSlowMo(){
		loop [currentPlayingLoop].pitch = 1;
		kontrol.pitch = 1;
	}
	
	void analyzeSpectrum(){
		// This returns a new 64-bin array, which replaces the 32-element one allocated earlier.
		spectrum = kontrol.GetSpectrumData (64, 0, FFTWindow.BlackmanHarris);
		
		// Bins 28–30 are averaged, multiplied by 1000 and clamped to [0.1, 2]. For example, an
		// average of 0.0005 gives 0.5, while 0.00005 gives 0.05, which is raised to 0.1.
		spectrumScale = (spectrum [28] + spectrum [29] + spectrum [30]) / 3.0f * 1000;
		if (spectrumScale < 0.1f) {
			spectrumScale = 0.1f;
		}
		if (spectrumScale > 2f) {
			spectrumScale = 2f;
		}
		
	}
	
	void Update(){
		if (musicIsLoaded) {

			// Toggling means analysis runs on every other frame, and spectrumScale keeps its last
			// value between samples.
			spectrumSamplingFrame = !spectrumSamplingFrame;			
			
			if (spectrumSamplingFrame) {

				analyzeSpectrum ();
			}
			
		}
		
	}
	
	public float getCurrentSpectrumScale(){
		return spectrumScale;
	}
	
	public void menuInit(){
		if (DEBUGMODE) {
			Debug.Log ("MUSIC MANAGER: menu init");
		}

		// Menu mode uses one source that starts silent and stopped; fadeInMenuMusic starts it.
		loop = new AudioSource[1];
		loop [0] = gameObject.AddComponent<AudioSource> ();
		
		
		
		currentPitch = 1;
		currentPlayingLoop = 1;
		
		loop [0].clip = Resources.Load ("audio/menu") as AudioClip;
		loop [0].loop = true;
		loop [0].volume = 0;
		
		
		spectrum = new float[32];
	}
	
	IEnumerator fadeOutMenuMusicCoroutine(){
		// AudioSource clamps volume to [0, 1], so from full volume this takes about ten 0.05 s
		// steps before the source stops.
		while (loop[0].volume > 0) {
			loop [0].volume -= 0.1f;
			yield return new WaitForSeconds (0.05f);
		}
		loop [0].Stop ();
	}
	
	IEnumerator fadeInMenuMusicCoroutine(){

		if (!loop [0].isPlaying) {
			loop [0].Play ();
		}

		while (loop[0].volume < 1) {
			loop [0].volume += 0.1f;
			yield return new WaitForSeconds (0.05f);
		}

	}
	
	public void fadeOutMenuMusic(){
		StartCoroutine ("fadeOutMenuMusicCoroutine");
	}
	
	public void fadeInMenuMusic(){
		StartCoroutine ("fadeInMenuMusicCoroutine");
	}
	
	public void nextStageSfx(){
		// All effects share audioSfx, and PlayOneShot lets them overlap. The clips stay null until
		// loadMusic has run.
		audioSfx.PlayOneShot (nextStageClip);
	}
	
	public void stopSfx(){
		audioSfx.PlayOneShot (stopClip);
	}
	
	public void pUpSfx(){
		audioSfx.PlayOneShot (pUpClip);
	}
	
	public void pDownSfx(){
		audioSfx.PlayOneShot (pDownClip);
	}
	
	public void getReadySfx(){
		audioSfx.PlayOneShot (getReadyClip);
	}
	
	public void explodeSfx(){
		// The second argument scales this effect's volume relative to audioSfx's volume of 1.
		audioSfx.PlayOneShot (explodeClip, 0.7f);
	}
	
	public void respawnSfx(){
		audioSfx.PlayOneShot (respawnClip, 0.7f);
	}
	
	public void beforeExplosionSfx(){
		audioSfx.PlayOneShot (beforeExplodeClip);
	}
	
	public void noMoneySfx(){
		audioSfx.PlayOneShot (noMoneyClip);
	}
	
	public void hitByTriggerSfx(){
		audioSfx.PlayOneShot (hitByTriggerClip, 0.5f);
	}
	
	public void retryClipSfx(){
		audioSfx.PlayOneShot (retryClip, 0.7f);
	}
	
	public void autoModeSfx(){
		audioSfx.PlayOneShot (autoModeClip);
	}
	
	public void rightPathSfx(){
		audioSfx.PlayOneShot (rightPathClip);
	}
	
}
