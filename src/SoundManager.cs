/*
 * Plays one-shot effects through the shared effects source and keeps the looping sources (ski
 * surfaces, AI skier, chatter, helicopter, rain, music) running on demand. Awake prepares every
 * loop source, so the Start and Stop calls only have to play or stop them. While skiing is set,
 * LateUpdate remixes the three surface loops each frame from the current surface, the public mix
 * volumes and one shared pitch. Helicopter fades are coroutines tagged with a shared counter, so
 * only the newest fade acts. Music picks its track from the gear equipped in InventoryManager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the game's effects, loops and music. AudioListener.volume stays the master volume.
/// </summary>
public class SoundManager : Singleton<SoundManager> 
{
	// Sources.
	public AudioSource effects;
	public AudioSource music;
	public AudioSource softSnow;
	public AudioSource iceSnow;
	public AudioSource deepSnow;
	public AudioSource aiSkiing;
	public AudioSource chatting;
	public AudioSource helicopter;
	public AudioSource rain;

	// One-shot effects.
	public AudioClip addMoney;
	public AudioClip addMoreMoney;
	public AudioClip bearTrap;
	public AudioClip birdFlutter;
	public AudioClip buttonBack;
	public AudioClip buttonChallengeSelective;
	public AudioClip buttonForward;
	public AudioClip buttonSwitch;
	public AudioClip clipFlag;
	public AudioClip crash;
	public AudioClip deerCrash;
	public AudioClip diamondLevel;
	public AudioClip doofDoof;
	public AudioClip eatenByYeti;
	public AudioClip failRace;
	public AudioClip fallLanding;
	public AudioClip finishGold;
	public AudioClip finishRace;
	public AudioClip fogHorn;
	public AudioClip gunShot;
	public AudioClip hitCliff;
	public AudioClip passFlag;
	public AudioClip rankUp;
	public AudioClip rankUpPop;
	public AudioClip rankUpPrize;
	public AudioClip rankUpSlide;
	public AudioClip skidToStop;
	public AudioClip startDialogue;
	public AudioClip timerBeep;
	public AudioClip zipline;
	public AudioClip yetiFootstep;
	public AudioClip deerGallop;
	public AudioClip[] roars;
	public AudioClip[] thunder;
	// Chatter voice per CharacterEnum value; a missing entry falls back to the first voice.
	public AudioClip[] chatterVoices;

	// Loops.
	public AudioClip softSnowLoop;
	public AudioClip iceSnowLoop;
	public AudioClip deepSnowLoop;
	public AudioClip aiSkiingLoop;
	public AudioClip helicopterLoop;
	public AudioClip rainLoop;

	// Music: the usual track, and the 80s gear's own.
	public AudioClip musicTrack;
	public AudioClip eightiesMusicTrack;

	/// <summary>
	/// The level StartHelicopter fades up to; it is read when each fade starts.
	/// </summary>
	public float helicopterVolume = 1f;

	// Surface mix, written by Player every step.
	public float ice_iceSnowVolume = 1f;
	public float deep_softSnowVolume;
	public float deep_deepSnowVolume;
	public float soft_softSnowVolume;
	public float soft_deepSnowVolume;

	/// <summary>
	/// Which surface mix is heard; OnSoft, OnIce and OnDeep set it, and only MixSurfaces reads it.
	/// </summary>
	enum Surface { soft, ice, deep }
	Surface surface = Surface.soft;
	float skiPitch = 1f;
	public bool skiing;
	/// <summary>
	/// Raised by each FadeHelicopter; a running fade compares its own number with it to learn
	/// whether it has been replaced.
	/// </summary>
	int heliFade;

	/// <summary>
	/// Music and chatting get their clips later, in StartMusic and StartChatting, so only looping
	/// is set for them here; the other sources get their fixed loop clip now.
	/// </summary>
	void Awake()
	{
		music.loop = true;
		chatting.loop = true;
		SetLoop(softSnow, softSnowLoop);
		SetLoop(iceSnow, iceSnowLoop);
		SetLoop(deepSnow, deepSnowLoop);
		SetLoop(aiSkiing, aiSkiingLoop);
		SetLoop(helicopter, helicopterLoop);
		SetLoop(rain, rainLoop);
	}

	/// <summary>
	/// The settings' mute switch; SceneManager.Awake applies the saved choice at launch.
	/// </summary>
	public void SwitchMute()
	{
		// Reads the saved flag (unmuted when nothing is saved), flips it, saves it and applies it;
		// a first press with nothing saved stores true and sets the volume to 0.
		bool mute = !PlayerPrefsX.GetBool("mute", false);
		PlayerPrefsX.SetBool("mute", mute);
		AudioListener.volume = mute ? 0f : 1f;
	}

	void SetLoop(AudioSource source, AudioClip clip)
	{
		source.clip = clip;
		source.loop = true;
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so surface and pitch changes made in Update
	/// are heard in the same frame.
	/// </summary>
	void LateUpdate()
	{
		if(skiing)
		{
			MixSurfaces();
		}
	}

	void MixSurfaces()
	{
		// All three loops keep playing, and a surface change only moves volumes. On deep snow the
		// soft loop plays at deep_softSnowVolume, the deep loop at deep_deepSnowVolume and ice is
		// silent. On ice both snow loops drop to 0 and only iceSnow plays, at ice_iceSnowVolume.
		softSnow.volume = surface == Surface.soft ? soft_softSnowVolume : surface == Surface.deep ? deep_softSnowVolume : 0f;
		deepSnow.volume = surface == Surface.soft ? soft_deepSnowVolume : surface == Surface.deep ? deep_deepSnowVolume : 0f;
		iceSnow.volume = surface == Surface.ice ? ice_iceSnowVolume : 0f;
		// One pitch drives all three loops, so they stay in step.
		softSnow.pitch = skiPitch;
		deepSnow.pitch = skiPitch;
		iceSnow.pitch = skiPitch;
	}

	void Play(AudioClip clip, float volume = 1f)
	{
		effects.PlayOneShot(clip, volume);
	}

	void PlayLoop(AudioSource source)
	{
		// Calling Play on a source that is already playing restarts its clip, so the guard lets
		// Start calls repeat without the loop jumping back to the start.
		if(!source.isPlaying)
		{
			source.Play();
		}
	}

	// Effects.
	public void AddMoney()
	{
		Play(addMoney);
	}

	public void AddMoreMoney()
	{
		Play(addMoreMoney);
	}

	public void BearTrap()
	{
		Play(bearTrap);
	}

	public void BirdFlutter()
	{
		Play(birdFlutter);
	}

	public void ButtonBack()
	{
		Play(buttonBack);
	}

	public void ButtonChallengeSelective()
	{
		Play(buttonChallengeSelective);
	}

	public void ButtonForward()
	{
		Play(buttonForward);
	}

	public void ButtonSwitch()
	{
		Play(buttonSwitch);
	}

	public void ClipFlag()
	{
		Play(clipFlag);
	}

	public void Crash()
	{
		Play(crash);
	}

	public void DearCrash()
	{
		Play(deerCrash);
	}

	public void DiamondLevel()
	{
		Play(diamondLevel);
	}

	public void DoofDoof()
	{
		Play(doofDoof);
	}

	public void EatenByYeti()
	{
		Play(eatenByYeti);
	}

	public void FailRace()
	{
		Play(failRace);
	}

	public void FallLanding()
	{
		Play(fallLanding);
	}

	public void FinishGold()
	{
		Play(finishGold);
	}

	public void FinishRace()
	{
		Play(finishRace);
	}

	public void FogHorn()
	{
		Play(fogHorn);
	}

	public void GunShot()
	{
		Play(gunShot);
	}

	public void HitCliff()
	{
		Play(hitCliff);
	}

	public void PassFlag()
	{
		Play(passFlag);
	}

	public void RankUp()
	{
		Play(rankUp);
	}

	public void RankUpPop()
	{
		Play(rankUpPop);
	}

	public void RankUpPrize()
	{
		Play(rankUpPrize);
	}

	public void RankUpSlide()
	{
		Play(rankUpSlide);
	}

	public void SkidToStop()
	{
		Play(skidToStop);
	}

	public void StartDialogue()
	{
		Play(startDialogue);
	}

	public void TimerBeep()
	{
		Play(timerBeep);
	}

	public void Zipline()
	{
		Play(zipline);
	}

	public void YetiFootstep(float volume)
	{
		// An out-of-range volume is clamped: 1.4 plays at 1 and -0.2 plays at 0.
		Play(yetiFootstep, Mathf.Clamp01(volume));
	}

	public void DearGallop(float volume)
	{
		Play(deerGallop, Mathf.Clamp01(volume));
	}

	/// <summary>
	/// index -1 picks a random roar.
	/// </summary>
	public void Roar(int index)
	{
		// Any index outside the array, not only -1, picks a random roar; the integer Random.Range
		// excludes its upper bound, so with four roars it gives 0 to 3.
		if(index < 0 || index >= roars.Length)
		{
			index = Random.Range(0, roars.Length);
		}
		Play(roars[index]);
	}

	public void Thunder(int index, float volume)
	{
		// Thunder clamps instead of randomising: index 5 with three clips plays the last one, and
		// -1 plays the first.
		Play(thunder[Mathf.Clamp(index, 0, thunder.Length - 1)], volume);
	}

	// The player's ski loops.
	public void StartSkiing()
	{
		skiing = true;
		// The mix is set before the loops start, so they begin at the current surface's volumes
		// and not at whatever was left from the last run.
		MixSurfaces();
		PlayLoop(softSnow);
		PlayLoop(iceSnow);
		PlayLoop(deepSnow);
	}

	public void StopSkiing()
	{
		// Clearing the flag stops LateUpdate from writing the volumes while the loops are stopped.
		skiing = false;
		softSnow.Stop();
		iceSnow.Stop();
		deepSnow.Stop();
	}

	public void OnSoft()
	{
		surface = Surface.soft;
	}

	public void OnIce()
	{
		surface = Surface.ice;
	}

	public void OnDeep()
	{
		surface = Surface.deep;
	}

	public void SetSkiPitch(float pitch)
	{
		// The new pitch takes effect at the next MixSurfaces, that is the next LateUpdate while
		// skiing.
		skiPitch = pitch;
	}

	// The AI skier's loop; PlayerAI sets its pitch and volume while it skis.
	public void AISkiingStart()
	{
		PlayLoop(aiSkiing);
	}

	public void AISkiingStop()
	{
		aiSkiing.Stop();
	}

	/// <summary>
	/// character is a CharacterEnum value.
	/// </summary>
	public void StartChatting(int character)
	{
		// Speakers without a voice of their own use the first one.
		chatting.clip = character >= 0 && character < chatterVoices.Length ? chatterVoices[character] : chatterVoices[0];
		// Play restarts the chatter even when it is already playing, so a new speaker is heard at
		// once.
		chatting.Play();
	}

	public void StopChatting()
	{
		chatting.Stop();
	}

	public void StartHelicopter(float fade)
	{
		// A fresh start begins from silence. When the source is already playing, for example
		// during a fade-out, the new fade starts from the current volume, and the fade-out is
		// cancelled, so Stop is never reached.
		if(!helicopter.isPlaying)
		{
			helicopter.volume = 0f;
			helicopter.Play();
		}
		StartCoroutine(FadeHelicopter(helicopterVolume, fade, false));
	}

	public void StopHelicopter(float fade)
	{
		if(helicopter.isPlaying)
		{
			// A silent, stopped helicopter needs no fade; otherwise the fade ends by stopping the
			// source.
			StartCoroutine(FadeHelicopter(0f, fade, true));
		}
	}

	/// <summary>
	/// A newer fade ends any older one. Fades run in unscaled time so slow motion does not stretch
	/// them.
	/// </summary>
	IEnumerator FadeHelicopter(float target, float time, bool stopAtEnd)
	{
		// Example: a fade-in takes number 1, and StopHelicopter then starts fade 2. On its next
		// frame fade 1 sees the mismatch and quits, so fade 2 alone drives the volume.
		int id = ++heliFade;
		float start = helicopter.volume;
		float t = 0f;
		// A time of 0 or less skips the loop, and the volume jumps straight to the target.
		while(t < time)
		{
			if(id != heliFade)
			{
				yield break;
			}
			// t / time rises from 0 toward 1; Lerp clamps, so a final step past time cannot
			// overshoot.
			helicopter.volume = Mathf.Lerp(start, target, t / time);
			t += Time.unscaledDeltaTime;
			yield return null;
		}
		// The final snap and stop happen only if no newer fade has started in the meantime.
		if(id == heliFade)
		{
			helicopter.volume = target;
			if(stopAtEnd)
			{
				helicopter.Stop();
			}
		}
	}

	public void StartRaining()
	{
		PlayLoop(rain);
	}

	public void StopRaining()
	{
		rain.Stop();
	}

	// Music.
	AudioClip TrackForGear()
	{
		// A currGear of -1 selects the 80s track; every other value selects the usual one.
		return Singleton<InventoryManager>.Instance.currGear == -1 ? eightiesMusicTrack : musicTrack;
	}

	public void StartMusic()
	{
		music.clip = TrackForGear();
		music.Play();
	}

	public void StopMusic()
	{
		music.Stop();
	}

	/// <summary>
	/// Plays the equipped gear's track, restarting only when the track changes.
	/// </summary>
	public void CheckGearForMusic()
	{
		AudioClip track = TrackForGear();
		// The track also restarts when the right track is set but stopped, for example after
		// StopMusic.
		if(music.clip != track || !music.isPlaying)
		{
			music.clip = track;
			music.Play();
		}
	}
}
