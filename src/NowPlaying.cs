/*
 * A music player in which one instance survives scene loads and draws tracks at random, without
 * repeats until all have played. Each new track slides a panel in from the left; the panel waits
 * and then slides out, driven by movingIn, waiting and movingOut flags that Update advances while
 * animatingNowPlaying is set. A volume under 0.015 counts as muted: playback pauses and a mute
 * icon is shown. Liked flags are saved in PlayerPrefs under a key built from track name and
 * artist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NowPlaying : MonoBehaviour {

	[System.Serializable]
	public struct Track
	{
		public string name;
		public string artist;
		public AudioClip clip;
		public Sprite image;

		/// <summary>
		/// Null until first read; it caches the saved flag so PlayerPrefs is read once per struct
		/// value.
		/// </summary>
		private bool? _liked;

		public bool liked
		{
			get
			{
				if(!_liked.HasValue)
					_liked = PlayerPrefs.GetInt(GetHashCode().ToString()) == 1;

				return _liked.Value;
			}

			set
			{
				// Writes only when the value changes or has never been loaded.
				if(!_liked.HasValue || _liked.Value != value)
				{
					PlayerPrefs.SetInt(GetHashCode().ToString(), value ? 1 : 0);
					_liked = value;
				}
			}
		}

		public override int GetHashCode ()
		{
			// Tracks with the same name and artist share one saved key.
			return (name + "+" + artist).GetHashCode();
		}
	}

	private bool paused;
	public List<Track> availableTracks;
	private List<Track> TrackQueue = new List<Track>();
	private AudioSource player;
	public Track trackPlaying;

	private bool animatingNowPlaying;
	private bool movingOut;
	private bool movingIn;
	public float moveSpeed;
	
	public float leftOffset;

	private bool waiting;
	private float waitingTimer;
	public float waitTime;

	public Color notLiked, liked;

	public Text uiTitle, uiArtist, uiLiked;
	public Image uiImage;
	public Slider slider;
	public RectTransform rectTrans;
	public PauseMenu pause;
	private bool playMusic = true;
	public GameObject muteIndicator;

	void Start()
	{
		// A second copy arriving with a reloaded scene destroys itself, leaving the first, which
		// DontDestroyOnLoad keeps alive.
		if(GameObject.FindGameObjectsWithTag("Now Playing").Length > 1)
		{
			DestroyImmediate(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		player = GetComponent<AudioSource>();

		TrackQueue.AddRange (availableTracks);
	}

	void Update()
	{
		// Looks the panel up again after the previous scene's panel has been destroyed.
		if(rectTrans == null)
		{
			rectTrans = GameObject.FindGameObjectWithTag("Now Playing").GetComponent<RectTransform>();
		}

		// Starts the next track only when nothing is playing and the volume is above the mute
		// threshold, so a muted source waits until the volume is raised.
		if(!player.isPlaying && playMusic && !paused && player.volume > 0.015f)
			PlayRandomNext();

		if(animatingNowPlaying)
			AnimateNowPlaying();
	}

	public void PlayRandomNext()
	{
		player.Stop ();

		// The queue is refilled only when empty, so every track plays once before any track
		// repeats.
		if(TrackQueue.Count == 0)
		{
			TrackQueue.AddRange (availableTracks);
		}

		int index = Random.Range(0, TrackQueue.Count);
		trackPlaying = TrackQueue[index];
		TrackQueue.RemoveAt(index);

		player.clip = trackPlaying.clip;

		if(player.volume < 0.015f)
		{
			player.Pause();
			muteIndicator.SetActive(true);
		}
		else
		{
			muteIndicator.SetActive(false);
			player.Play();
			ShowNowPlaying();
		}
	}

	public void ShowNowPlaying()
	{
		uiTitle.text = trackPlaying.name;
		uiArtist.text = "by " + trackPlaying.artist;
		uiImage.sprite = trackPlaying.image;
		uiLiked.color = trackPlaying.liked ? liked : notLiked;

		if(movingIn || waiting)
		{
			// If the panel is already sliding in or showing, restarting the wait keeps it up
			// longer instead of replaying the slide.
			waitingTimer = 0;
		}
		else
		{
			animatingNowPlaying = true;
			movingIn = true;
			movingOut = false;
			waiting = false;
			rectTrans.anchoredPosition = new Vector2(-leftOffset, rectTrans.anchoredPosition.y);
		}
	}

	void AnimateNowPlaying()
	{
		if(player.volume < 0.015f)
		{
			player.Pause();
			muteIndicator.SetActive(true);
		}

		if(trackPlaying.clip)
			slider.value = player.time / trackPlaying.clip.length;

		if(movingIn)
		{
			Vector2 pos = rectTrans.anchoredPosition;
			// Aims past 0 at 10 so the lerp crosses -3 in finite time; the check below reads the
			// position from before this step and then snaps it to 0.
			pos.x = Mathf.Lerp(pos.x, 10, Time.unscaledDeltaTime * moveSpeed);

			if(rectTrans.anchoredPosition.x >= -3)
			{
				pos.x = 0;
				movingIn = false;
				waiting = true;
				waitingTimer = 0;
			}

			rectTrans.anchoredPosition = pos;
		}
		else if(waiting)
		{
			// Scaled time makes the wait stretch while the pause menu slows time, and the panel
			// does not slide out while that menu is open.
			waitingTimer += Time.deltaTime;

			if(pause == null)
				pause = GameObject.FindObjectOfType<PauseMenu>();

			if(waitingTimer > waitTime)
			{
				if(pause == null || !pause.paused)
				{
					waiting = false;
					movingOut = true;
					waitingTimer = 0;
				}
			}
		}
		else if(movingOut)
		{
			Vector2 pos = rectTrans.anchoredPosition;
			// Targets 20 units beyond -leftOffset so the panel actually passes that edge and the
			// animation can end.
			pos.x = Mathf.Lerp(pos.x, (-leftOffset-20), Time.unscaledDeltaTime * moveSpeed);

			if(rectTrans.anchoredPosition.x < -leftOffset)
			{
				movingOut = false;
				animatingNowPlaying = false;
			}
			else
				rectTrans.anchoredPosition = pos;
		}
		else
			animatingNowPlaying = false;
	}

	public void HideNowPlaying()
	{
		animatingNowPlaying = true;
		movingIn = false;
		waiting = false;
		movingOut = true;
		waitingTimer = 0;
	}

	public void ToggleLikeTrack()
	{
		trackPlaying.liked = !trackPlaying.liked;
		uiLiked.color = trackPlaying.liked ? liked : notLiked;
	}
}
