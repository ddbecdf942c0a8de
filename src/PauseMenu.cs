/*
 * A pause menu that also owns the audio settings. Start loads the saved music and effects volumes
 * (default 0.75), records the normal time scale and physics step, then hides the menu. While the
 * menu is shown with time freezing on, Update eases time down to a fraction of normal. Resume
 * restores both, saves the volumes and hides the menu; MainMenu and Restart call Resume first, so
 * the new scene starts at normal speed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour {

	private AudioSource music;
	private NowPlaying nowPlaying;

	public Slider musicVolume;

	public AudioSource FX;
	public Slider fxVolume;

	public bool paused;

	private float defaultFixedTimeStep;
	private float defaultTimeScale;
	public GameObject tricks;
	private bool freezeTime;
	public float timeSlowSpeed = 1f;
	public float speedInPauseMenu = 0.05f;

	void Start()
	{
		// The music source sits on the parent of the object tagged "Now Playing", and that same
		// object carries NowPlaying.
		music = GameObject.FindGameObjectWithTag("Now Playing").transform.parent.GetComponent<AudioSource>();
		nowPlaying = music.gameObject.GetComponent<NowPlaying>();

		if(PlayerPrefs.HasKey("music_volume"))
			music.volume = PlayerPrefs.GetFloat("music_volume");
		else
			music.volume = 0.75f;

		if(PlayerPrefs.HasKey("fx_volume"))
			FX.volume = PlayerPrefs.GetFloat("fx_volume");
		else
			FX.volume = 0.75f;

		gameObject.SetActive(false);

		defaultFixedTimeStep = Time.fixedDeltaTime;
		defaultTimeScale = Time.timeScale;
	}

	void Update()
	{
		if(paused && freezeTime)
		{
			// The physics step shrinks with the time scale: at 0.05, time runs at 5% speed with
			// steps 5% as long, so physics keeps the same number of steps per real second.
			// Unscaled time keeps the easing independent of the slowdown.
			Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, defaultFixedTimeStep * speedInPauseMenu, Time.unscaledDeltaTime * timeSlowSpeed);
			Time.timeScale = Mathf.Lerp(Time.timeScale, speedInPauseMenu, Time.unscaledDeltaTime * timeSlowSpeed);
		}
	}

	public void Pause()
	{
		Pause(true);
	}

	public void Pause(bool freezeTime)
	{
		this.freezeTime = freezeTime;
		paused = true;
		
		fxVolume.value = FX.volume;
		musicVolume.value = music.volume;

		gameObject.SetActive(true);

		tricks.SetActive(false);

		nowPlaying.ShowNowPlaying();
	}

	public void Resume()
	{
		paused = false;
		Time.fixedDeltaTime = defaultFixedTimeStep;
		Time.timeScale = defaultTimeScale;

		PlayerPrefs.SetFloat("music_volume", music.volume);
		PlayerPrefs.SetFloat("fx_volume", FX.volume);

		tricks.SetActive(true);
		gameObject.SetActive(false);
	}

	public void MainMenu()
	{
		Resume();
		SceneManager.LoadScene("MainMenu");
	}

	public void Restart()
	{
		Resume();
		SceneManager.LoadScene("Slope");
	}

	public void ChangeMusicVolume()
	{
		music.volume = musicVolume.value;
	}

	public void ChangeFXVolume()
	{
		FX.volume = fxVolume.value;
	}
}
