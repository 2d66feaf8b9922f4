/*
 * Plays the sounds of a run. Other code raises one-shot request flags in the shared defines state,
 * and each frame Update plays the matching clip, usually a random one from an array, then clears
 * the flag so it plays once. Volumes come from the saved sound status; they drop to zero while
 * paused or on the save screen and come back when neither of those nor game over holds. The start
 * voice-over and the engine clip are chosen together, and gameplay sounds wait while gamePause,
 * takeTheRace or showSelectCheckPoint is set.
 */
using UnityEngine;

public class InGameSoundController : MonoBehaviour
{
	public AudioSource bodyFallSource;
	public AudioSource bonesCrackSource;
	public AudioSource carCrashSource;
	public AudioSource coinSource;
	public AudioSource gruntSource;
	public AudioSource hitObstacleSource;
	public AudioSource menuClickSource;
	public AudioSource playerEngineSource;
	public AudioSource tiresSkidSource;
	public AudioSource voiceOversSource;
	public AudioSource carScrapeSource;
	public AudioSource passBySource1, passBySource2;
	
	public AudioClip[] bodyFallClip;
	public AudioClip[] bonesCrackClip;
	public AudioClip[] carCrashClip;
	public AudioClip[] carHitTrafficClip;
	public AudioClip[] coinClip;
	public AudioClip[] gruntClip;
	public AudioClip[] hitObstacleClip;
	public AudioClip[] menuClip;
	public AudioClip   startClip;
	public AudioClip[] tiresSkidClip;
	public AudioClip[] startVoiceOversClip;
	public AudioClip[] tireClip;
	public AudioClip carScrapeClip;
	public AudioClip slidingClip;
	public AudioClip bigFootEngine;
	public AudioClip f1Engine;
	public AudioClip hummerEngine;
	public AudioClip tankEngine;
	public AudioClip busEngine;
	public AudioClip genericEngine;
	public AudioClip purchaseClip;
	public AudioClip[] passByClip;
	
	/// <summary>
	/// Records that volumes were muted, so muting and restoring run once per change rather than
	/// every frame.
	/// </summary>
	private bool      pause;
	private bool      playStartVoiceOver;
	
	void Start()
	{
		setSoundSources (PlayerPrefs.GetInt ("soundStatus", 1));
		pause = false;
		playStartVoiceOver = false;
	}
	
	/// <summary>
	/// val scales each base level: with a saved status of 1 the coin source plays at 0.7, and with
	/// 0 every source is silent. The scrape source also gets its looping clip here.
	/// </summary>
	private void setSoundSources(int val)
	{
		voiceOversSource.volume = 1 * val;
		voiceOversSource.loop = false;
		bodyFallSource.volume   = 1 * val;
		bodyFallSource.loop = false;
		bonesCrackSource.volume = 1 * val;
		bonesCrackSource.loop = false;
		carCrashSource.volume   = 1 * val;
		carCrashSource.loop = false;
		coinSource.volume       = 0.7f * val;
		coinSource.loop = false;
		gruntSource.volume      = 1 * val;
		gruntSource.loop = false;
		hitObstacleSource.volume= 0.7f * val;
		hitObstacleSource.loop = false;
		menuClickSource.volume  = 1 * val;
		menuClickSource.loop = false;
		playerEngineSource.volume = 0.4f * val;
		playerEngineSource.loop = true;
		carScrapeSource.volume = 0.7f * val;
		carScrapeSource.loop = true;
		carScrapeSource.clip = carScrapeClip;
		tiresSkidSource.volume  = 0.5f * val;
		tiresSkidSource.loop = false;
		passBySource1.volume = 0.7f * val;
		passBySource1.loop = false;
		passBySource2.volume = 0.7f * val;
		passBySource2.loop = false;
	}
	
	void Update()
	{
		// This is handled before the pause check, so purchase feedback plays even while the game
		// is paused.
		if (defines.playPurchaseSound)
		{
			defines.playPurchaseSound = false;
			menuClickSource.clip = purchaseClip;
			menuClickSource.Play ();
		}
	
		if (defines.playCarScrapeSound)
		{
			defines.playCarScrapeSound = false;
			carScrapeSource.Play ();
		}
		
		if (defines.stopCarScrapeSound)
		{
			defines.stopCarScrapeSound = false;
			carScrapeSource.Stop();
		}
		
		if (defines.playStartSound)
		{
			defines.playStartSound = false;
		}
		
		if (defines.playStartVoiceOver)
		{
			defines.playStartVoiceOver = false;
			// Redraws until the index differs from the one saved last time, so the same voice-over
			// does not open two runs in a row.
			int t = Random.Range (0, startVoiceOversClip.Length);
			while (t == PlayerPrefs.GetInt ("lastStartVoiceIndex", -1))
				t = Random.Range (0, startVoiceOversClip.Length);

			voiceOversSource.clip = startVoiceOversClip [t];
			PlayerPrefs.SetInt("lastStartVoiceIndex", t);
			voiceOversSource.Play();
		
			// The engine clip is chosen by a substring of the player car's name, and the first
			// match wins; names that match nothing get the generic engine.
			if(defines.playerCar.transform.name.Contains ("Foot"))
				playerEngineSource.clip = bigFootEngine;
			else
			if (defines.playerCar.transform.name.Contains ("Formula1"))
				playerEngineSource.clip = f1Engine;
			else
			if (defines.playerCar.transform.name.Contains ("Bus"))
				playerEngineSource.clip = busEngine;
			else
			if (defines.playerCar.transform.name.Contains ("Hummer"))
				playerEngineSource.clip = hummerEngine;
			else
			if (defines.playerCar.transform.name.Contains ("Tank"))
				playerEngineSource.clip = tankEngine;
			else
			if (defines.playerCar.transform.name.Contains ("Kamaz"))
				playerEngineSource.clip = tankEngine;
			else
				playerEngineSource.clip = genericEngine;
			playerEngineSource.Play ();
			// Reapplies the saved volumes, since a pause or save screen may have left them at
			// zero.
			setSoundSources(PlayerPrefs.GetInt ("soundStatus", 1));
		}
		
		if (defines.playTireSkidClip)
		{
			defines.playTireSkidClip = false;
			tiresSkidSource.clip = tiresSkidClip [Random.Range (0, tiresSkidClip.Length)];
			tiresSkidSource.Play ();
		}

		if (defines.playSlidingSound)
		{
			defines.playSlidingSound = false;
			gruntSource.clip = slidingClip;
			gruntSource.Play ();
		}
		
		// Pause and the save screen both mute through the same flag, so whichever comes first
		// mutes and the other is skipped.
		if (defines.gamePause && pause == false)
		{
			pause = true;
			setSoundSources (0);
		}
		
		if (defines.showSaveScreen && pause == false)
		{
			pause = true;
			setSoundSources (0);
		}
		
		
		// Restoring waits until pause, save screen and game over are all clear, so a mute from
		// pause or the save screen stays in place while game over is set.
		if (defines.gamePause == false && defines.showSaveScreen == false && defines.gameOver == false && pause == true)
		{
			pause = false;
			setSoundSources (PlayerPrefs.GetInt ("soundStatus", 1));
		}
		
		// Flags raised while this returns stay set and play once the state clears.
		if (defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint)
			return;
		
		if (defines.playBodyFallClip)
		{
			defines.playBodyFallClip = false;
			bodyFallSource.clip = bodyFallClip [Random.Range (0, bodyFallClip.Length)];
			bodyFallSource.Play ();
		}
		
		if (defines.playbonesCrackClip)
		{
			defines.playbonesCrackClip = false;
			bonesCrackSource.clip = bonesCrackClip [Random.Range (0, bonesCrackClip.Length)];
			bonesCrackSource.Play ();
		}
		
		if (defines.playCarCrashClip)
		{
			defines.playCarCrashClip = false;
			carCrashSource.clip = carCrashClip [Random.Range (0, carCrashClip.Length)];
			carCrashSource.Play ();
		}
		
		if (defines.playCarHitTrafficClip)
		{
			defines.playCarHitTrafficClip = false;
			// Traffic hits reuse the crash source, so one cuts off the other.
			carCrashSource.clip = carHitTrafficClip [Random.Range (0, carHitTrafficClip.Length)];
			carCrashSource.Play ();
		}
		
		if (defines.playCoinClip)
		{
			defines.playCoinClip = false;
			coinSource.clip = coinClip [Random.Range (0, coinClip.Length)];
			coinSource.Play ();
		}

		if (defines.playGruntClip)
		{
			defines.playGruntClip = false;
			gruntSource.clip = gruntClip [Random.Range (0, gruntClip.Length)];
			gruntSource.Play ();
		}

		if (defines.playHitObstacleClip)
		{
			defines.playHitObstacleClip = false;
			hitObstacleSource.clip = hitObstacleClip [Random.Range (0, hitObstacleClip.Length)];
			hitObstacleSource.Play ();
		}

		if (defines.playMenuClickClip)
		{
			defines.playMenuClickClip = false;
			menuClickSource.clip = menuClip [Random.Range (0, menuClip.Length)];
			menuClickSource.Play ();
		}
		
		if (defines.playTireSkidClip)
		{
			defines.playTireSkidClip = false;
			tiresSkidSource.clip = tiresSkidClip [Random.Range (0, tiresSkidClip.Length)];
			tiresSkidSource.Play ();
		}
	
		// Two sources let two pass-by clips overlap. The second starts only while the first is
		// busy, and the first starts whenever it is free; if both are busy, the request is
		// dropped.
		if (defines.playPassCar)
		{
			defines.playPassCar = false;
			
			if (passBySource1.isPlaying && !passBySource2.isPlaying)
			{
				passBySource2.clip = passByClip [Random.Range (0, passByClip.Length)];
				passBySource2.Play();
			}
			if (!passBySource1.isPlaying)
			{
				passBySource1.clip = passByClip [Random.Range (0, passByClip.Length)];
				passBySource1.Play();
			}
		}
	}
}
