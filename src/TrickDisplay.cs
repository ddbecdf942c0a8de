/*
 * A trick banner that slides in from the left, holds, then slides out and tells its
 * ScoreController to reveal the next one. AddTrick fills its fields, then Show places it
 * off-screen, writes its texts and activates it. Update moves it through three phases: moving in,
 * waiting, and moving out.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrickDisplay : MonoBehaviour {
    public RectTransform rectTrans;
    public string trickName;
    public int points;
    public int multiplier;
    public Text nameText, scoreText;
    public Image scoreColor;
    public ScoreController score;
    float timer;
    public Color positivePoints, negativePoints;
    bool movingOut = false;

    public float hideAfterNoqueue = 1f;
    public float hideAfterWithqueue = 0.5f;
    bool movingIn = true;

    public float leftOffset = 470;
    public float moveSpeed = 8;
    // Use this for initialization
    void Start () {
        // Start runs only after Show activates the object, so Show relies on rectTrans already
        // being set on the prefab.
        rectTrans = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update () {
		if(movingIn)
        {
            Vector2 pos = rectTrans.anchoredPosition;
            // Aiming 10 past the rest position lets the lerp arrive in finite time; once x reaches
            // -3 it snaps to 0.
            pos.x = Mathf.Lerp(pos.x, 10, Time.deltaTime * moveSpeed);
            if(rectTrans.anchoredPosition.x>=-3)
            {
                pos.x = 0;
                movingIn = false;
            }
            rectTrans.anchoredPosition = pos;

        }else if(movingOut)
        {
            Vector2 pos = rectTrans.anchoredPosition;
            pos.x = Mathf.Lerp(pos.x, -leftOffset-20, Time.deltaTime * moveSpeed);
            // Once past -leftOffset the banner notifies the controller, which removes index 0, so
            // this banner must be at the front of the queue.
            if (rectTrans.anchoredPosition.x < -leftOffset)
            {
                score.TrickDisplayComplete();
                Destroy(gameObject);
            }
            else
            {
                rectTrans.anchoredPosition = pos;
            }
        }else
        {
            timer += Time.deltaTime;
            // The banner holds for hideAfterNoqueue when it is alone and for the shorter
            // hideAfterWithqueue when others wait.
            if(score.tricks.Count == 1 && timer >= hideAfterNoqueue)
            {
                movingOut = true;
            }else if(score.tricks.Count>1 && timer >= hideAfterWithqueue)
            {
                movingOut = true;
            }
        }
	}

    public void Show()
    {
        rectTrans.anchoredPosition = new Vector2(-leftOffset, 0);
        rectTrans.sizeDelta = new Vector2(1, 1);
        nameText.text = trickName;
        // Base points and multiplier are shown separately, for example "800 x 3".
        scoreText.text = points +" x "+multiplier;
        if (points < 0)
            scoreColor.color = negativePoints;
        else
            scoreColor.color = positivePoints;

        gameObject.SetActive(true);
    }
}
