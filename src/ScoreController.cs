/*
 * Tracks a run's score as a bar that fills toward escalating multipliers, along with coins and a
 * running total. AddScore puts points into a pending pool, scoreToAdd, and Update moves part of it
 * into score each frame by lerping. When score crosses the current threshold, UpdateScore carries
 * the excess into the next multiplier level, and when it drops below zero it falls back a level.
 * Every level change also sets the player's drag. LandFlip and RockJump grade a landing by the dot
 * product of the player's and the ground's up vectors, and each trick queues a banner that is
 * shown one at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour {
    int _coins = 0;

    /// <summary>
    /// Setting coins also redraws the counter, so coinsCountText must be assigned before Start sets
    /// it.
    /// </summary>
    public int coins {
        get { return _coins; }
        set { 
            _coins = value;
            coinsCountText.text = _coins.ToString();
        }
    }

    public int maxMultiplier = 20;
    public Text coinsCountText, multiplierText;
    public Slider scoreSlider;
    public Text scoreText, totalScoreText;
    public Rigidbody2D playerRB;
    /// <summary>
    /// Both arrays are indexed by multiplier, which stays between 1 and maxMultiplier, so each
    /// needs maxMultiplier + 1 entries; index 0 is never read.
    /// </summary>
    public float[] scoreForMultipliers, playerDragAtMultipliers;

    int multiplier = 1;

    float score = 0;
    public float totalScore;
    float scoreForNextMultiplier;
    public float scoreGainSpeed;
    /// <summary>
    /// Pending points not yet moved into score; Start does not reset it, so its initial value
    /// drains at the start of the run.
    /// </summary>
    public float scoreToAdd = 10;

    public GameObject trickDisplayPrefab;
    public EndGame gameOverScreen;

    public int flipMaxScore = 1000;
    public int flipFailMaxLoss = 2000;

    public string[] backFlipIntesifierNames;
    /// <summary>
    /// While this countdown is positive RockJump does nothing, so a rock scores at most once per
    /// rockJumpCooldown seconds.
    /// </summary>
    float rockJumpTimer = 0;
    float rockJumpCooldown = 1;

    public List<TrickDisplay> tricks = new List<TrickDisplay>();
    // Use this for initialization
    void Start ()
    {
        coins = 0;
        scoreForNextMultiplier = scoreForMultipliers[multiplier];
        score = 0;
        totalScore = 0;
        totalScoreText.text = "0";

    }
    // Update is called once per frame
    void Update()
    {
        if (rockJumpTimer > 0) rockJumpTimer -= Time.deltaTime;

        float scoreBeforeChange = score;

        // If the pending points fit below the threshold, score eases toward score + scoreToAdd;
        // otherwise it aims 5 past the threshold so it actually crosses it. Example: score 90,
        // threshold 100, pending 30 gives a target of 105.
        if (score + scoreToAdd < scoreForNextMultiplier)
        {
            score = Mathf.Lerp(score, (score + scoreToAdd), scoreGainSpeed * Time.deltaTime);
        }
        else
        {
            score = Mathf.Lerp(score, (scoreForNextMultiplier + 5), scoreGainSpeed * Time.deltaTime);
        }

        // Only the amount actually moved this frame leaves the pool. Example: score going from 90
        // to 93 leaves 27 of 30 pending.
        scoreToAdd -= (score - scoreBeforeChange);

        // Pending points are discarded when score sits exactly at zero or has reached the
        // threshold at the top multiplier.
        if (score == 0 || (score >= scoreForNextMultiplier && multiplier == maxMultiplier))
        {
            scoreToAdd = 0;
        }

        // One frame's change can cross more than one threshold, and each UpdateScore call handles
        // one level. At the cap the loop ends because score is clamped to the threshold.
        while(score > scoreForNextMultiplier || score < 0)
        {
            UpdateScore();
        }

        UpdateScoreText();
    }

    public void AddCoin(int amount)
    {
        coins += amount;
    }

    void UpdateScore()
    {
        if(score >= scoreForNextMultiplier)
        {
            if(multiplier < maxMultiplier)
            {
                // The excess carries over. Example: score 120 against threshold 100 leaves 20 on
                // the next level's bar.
                score -= scoreForNextMultiplier;
                multiplier += 1;
                playerRB.drag = playerDragAtMultipliers[multiplier];
                scoreForNextMultiplier = scoreForMultipliers[multiplier];
            }
            else if(score > scoreForNextMultiplier)
            {
                score = scoreForNextMultiplier;
            }
        }
        else if(score < 0)
        {
            // At the lowest level, losses stop at an empty bar and the remaining pending loss is
            // dropped.
            if(multiplier == 1)
            {
                score = 0;
                scoreToAdd = 0;
            }
            else
            {
                multiplier -= 1;
                playerRB.drag = playerDragAtMultipliers[multiplier];
                scoreForNextMultiplier = scoreForMultipliers[multiplier];
                // The deficit comes off the top of the lower bar. Example: score -30 with a
                // level-1 threshold of 100 becomes 70.
                score += scoreForNextMultiplier;
            }
        }
    }

    void UpdateScoreText()
    {
        multiplierText.text = multiplier.ToString();
        scoreText.text = Mathf.RoundToInt(score) + " / " + Mathf.RoundToInt(scoreForNextMultiplier);

        scoreSlider.value = score / scoreForNextMultiplier;
    }

    /// <summary>
    /// The amount is scaled by the current multiplier. Negative amounts only reduce the pending
    /// pool, so totalScore never decreases. Example: 500 at multiplier 3 adds 1500.
    /// </summary>
    public void AddScore(float score)
    {
        scoreToAdd += score * multiplier;
        if (score > 0){
            totalScore+=score*multiplier;
            totalScoreText.text = Mathf.RoundToInt(totalScore).ToString();
        }
    }

    public void LandFlip(Vector3 playerUp, Vector3 groundUp, float degreesFliped)
    {
        // For unit vectors the dot is 1 when aligned and 0 when perpendicular; after subtracting
        // 0.25, only tilts under about 75 degrees score.
        float upAmount = Vector3.Dot(playerUp, groundUp);
        upAmount -= 0.25f;
        if (upAmount > 0)
        {
            // Maps a dot of 0.25..1 onto 0..1. Example: a dot of 0.85 gives 0.8, which is 800
            // points with flipMaxScore at 1000.
            float upPercent = upAmount / 0.75f;
            int flipScore = Mathf.RoundToInt(flipMaxScore * upPercent);

            if (degreesFliped < 400)
            {
                AddScore(flipScore);
                // Better landings pick later names. Example: with 5 names, 0.8 × 4 rounds to index
                // 3.
                int index = Mathf.RoundToInt(upPercent * (backFlipIntesifierNames.Length - 1));
                AddTrick(backFlipIntesifierNames[index], flipScore);
            }
            else
            {
                // Rotations of 400 degrees or more count as a double flip and score ten times as
                // much.
                flipScore *= 10;
                AddScore(flipScore);
                AddTrick("! DOUBLE FLIP !", flipScore);
            }
        }
        else
        {
            // upAmount is at most 0 here, so the trick shows a loss. A dot of 0 costs 0.25 ×
            // flipFailMaxLoss; landing upside down costs 1.25 times it.
            AddTrick("Bad landing", (int)(flipFailMaxLoss * upAmount));
            AddScore(flipFailMaxLoss * upAmount);
        }
    }

    public void RockJump(Vector3 playerUp, Vector3 groundUp)
    {
        if (rockJumpTimer <= 0)
        {
            float upAmount = Vector3.Dot(playerUp, groundUp);
            // Needs the two up vectors within about 60 degrees of each other; anything worse ends
            // the game.
            upAmount -= 0.5f;
            if (upAmount > 0)
            {

                AddTrick("Rock Jump", 1000);
                AddScore(1000);
                rockJumpTimer = rockJumpCooldown;
            }
            else
            {
                gameOverScreen.GameOver();
            }
        }
    }

    /// <summary>
    /// Called by the front banner as it leaves. It removes index 0 and reveals the next queued
    /// banner.
    /// </summary>
    public void TrickDisplayComplete()
    {
        tricks.RemoveAt(0);
        if (tricks.Count > 0)
        {
            tricks[0].Show();
        }
    }

    public void AddTrick(string name, int points)
    {
        // The clone is placed under the prefab's parent and kept hidden. Only the first banner in
        // the queue shows at once. Each banner records the multiplier in effect when it was
        // queued.
        GameObject obj = Instantiate(trickDisplayPrefab);
        obj.transform.SetParent(trickDisplayPrefab.transform.parent, false);
        TrickDisplay trickDisplay = obj.GetComponent<TrickDisplay>();
        trickDisplay.points = points;
        trickDisplay.trickName = name;
        trickDisplay.score = this;
        trickDisplay.multiplier = multiplier;
        trickDisplay.gameObject.SetActive(false);
        tricks.Add(trickDisplay);
        if (tricks.Count == 1)
            tricks[0].Show();
    }
}
