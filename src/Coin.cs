/*
 * Once the player touches a coin, it flies to a spot 100 pixels in from the top-right screen
 * corner, then adds one coin to the score and destroys itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	public ScoreController score;
	public float moveSpeed = 10f;
	public float minToDelete = 0.1f;
	private bool pickedUp;
	private Vector3 camPos;

	void Update ()
	{
		if(pickedUp)
		{
			// Shifting by the camera's movement since the last frame keeps the coin at its
			// on-screen place while the view scrolls.
			transform.position += -camPos + Camera.main.transform.position;
			camPos = Camera.main.transform.position;

			Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 100, Screen.height - 100, 0));

			// Unscaled time keeps the flight going while the pause menu slows the time scale.
			transform.position = Vector3.Lerp(transform.position, target, moveSpeed * Time.unscaledDeltaTime);

			if(Vector3.Distance(transform.position, target) < minToDelete)
			{
				score.AddCoin(1);
				Destroy(gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(!pickedUp)
			if(coll.gameObject.tag == "Player")
			{
				pickedUp = true;
				camPos = Camera.main.transform.position;
			}
	}
}
