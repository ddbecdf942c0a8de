/*
 * GameOver stops the player, opens the pause menu without slowing time, shows coins and score
 * against the saved high score, and banks the run's coins. DoubleCoins works once: it banks the
 * coins a second time and starts Update's animations, in which the coin counter climbs to twice
 * the run's coins and the sliders fill. FixedUpdate then emits coin particles for a set time.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGame : MonoBehaviour
{
	public ScoreController scoreController;
	public Text scoreFrac, coinsText, bigScoreText;
	public Slider scoreSlider, coinsSlider;
	public Player player;
	public RectTransform coinImage;
	public Slider[] coinsSecondDoubleSliders;
	/// <summary>
	/// Both prefs come from a shared registry, so other scripts using the same keys read and write
	/// the same cached values.
	/// </summary>
	private PlayerPref coins = PlayerPref.Create(pKey.Coins, pType.Int);
	private PlayerPref highScore = PlayerPref.Create(pKey.Highscore, pType.Int);
	private float softCoinsValue;
	private bool coinsDoubled;
	public float doubleSpeed = 1f;
	public float maxCoinSliderValue = 0.85f, targetCoinSliderValue = 1f;
	private float halfAnchorCoin;
	public GameObject noNewHighScore, newHighScore;
	public PauseMenu pause;
	public NowPlaying nowPlaying;
	private bool gameEnded;
	public ParticleSystem coinParticles;
	public float dropCoinsFor = 4;
	private float coinsTimer;
	public int particlesPerFrame = 3;

	public void Start()
	{
		// Hides the screen at scene start, unless GameOver has already run.
		if(!gameEnded)
			gameObject.SetActive(false);
	}
	
	public void GameOver()
	{
		gameEnded = true;

		// Player calls this every frame while it is slow, so once the screen is shown, later calls
		// only set the flag.
		if(gameObject.activeSelf)
			return;

		player.GameOver();
		pause.Pause(false);

		gameObject.SetActive(true);
		coinsText.text = scoreController.coins.ToString();
		coins.i += scoreController.coins;

		// Half the coin image's anchor width, e.g. anchors 0.45 to 0.55 give 0.05; it keeps the
		// image's width while centring it on the slider value.
		halfAnchorCoin = (coinImage.anchorMax.x - coinImage.anchorMin.x) / 2;

		bigScoreText.text = Mathf.RoundToInt(scoreController.totalScore) + " Points";

		// A tie counts as a new high score, and a stored high score of 0 with a non-negative score
		// also takes the else branch, which keeps the division below off zero.
		if(scoreController.totalScore < highScore.i)
		{
			scoreFrac.text = Mathf.RoundToInt(scoreController.totalScore) + " / " + highScore.i;

			scoreSlider.value = scoreController.totalScore / highScore.i;

			newHighScore.SetActive(false);
			noNewHighScore.SetActive(true);
		}
		else
		{
			highScore.i = Mathf.RoundToInt(scoreController.totalScore);

			newHighScore.SetActive(true);
			noNewHighScore.SetActive(false);
		}

		foreach(Slider slide in coinsSecondDoubleSliders)
			slide.value = 0;
	}

	void FixedUpdate()
	{
		if(coinsDoubled && coinsTimer < dropCoinsFor)
		{
			coinsTimer += Time.deltaTime;

			coinParticles.Emit(particlesPerFrame);
		}
	}
	
	void Update()
	{
		if(coinsDoubled)
		{
			// The slider stops moving once it passes maxCoinSliderValue, even though it eases
			// toward the higher target.
			if(coinsSlider.value < maxCoinSliderValue)
				coinsSlider.value = Mathf.Lerp(coinsSlider.value, targetCoinSliderValue, doubleSpeed * Time.unscaledDeltaTime);

			// A rate of Length*doubleSpeed/(i+1) fills the first slider fastest; with three
			// sliders and doubleSpeed 1 the rates are 3, 1.5 and 1.
			for(int i = 0; i < coinsSecondDoubleSliders.Length; i++)
				coinsSecondDoubleSliders[i].value = Mathf.Lerp(coinsSecondDoubleSliders[i].value, 1, coinsSecondDoubleSliders.Length * doubleSpeed * Time.unscaledDeltaTime / (i+1));

			coinImage.anchorMin = new Vector2(coinsSlider.value - halfAnchorCoin, 0);
			coinImage.anchorMax = new Vector2(coinsSlider.value + halfAnchorCoin, 1);

			softCoinsValue = Mathf.Lerp(softCoinsValue, scoreController.coins * 2, doubleSpeed * Time.deltaTime);
			coinsText.text = Mathf.RoundToInt(softCoinsValue).ToString();
		}
	}

	public void DoubleCoins()
	{
		if(!coinsDoubled)
		{
			coinsDoubled = true;
			softCoinsValue = scoreController.coins;
			// Adds the run's coins to the bank a second time, on top of the amount GameOver
			// already added.
			coins.i += scoreController.coins; 
			Debug.Log("Doubling!");
		}
	}
}
