/*
 * Each physics step, eases the camera toward a snow reference point, raising it when needed so the
 * player stays in view. It also eases the orthographic zoom toward a size proportional to the
 * player's ground speed, clamped between minSize and maxSize.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public GameObject player;
	private Rigidbody2D playerRB;
	public GameObject SnowCenterPos;
	public SnowSlope slope;
	public float speed = 10;
	public float zoomSpeed = 1;
	public float playerPadding = 20;
	public float speedToSizeRatio = 0.5f;
	public float minSize = 25;
	public float maxSize = 40;
	private Player playerScript;
	private float playerSpeed;

	void Start()
	{
		playerRB = player.GetComponent<Rigidbody2D>();
		playerScript = player.GetComponent<Player>();
	}

	void FixedUpdate()
	{
		Vector3 newPos = transform.position;
		newPos.x = SnowCenterPos.transform.position.x;
		newPos.y = SnowCenterPos.transform.position.y;

		// A centre at player height minus half the view height plus 2 puts the top edge 2 units
		// above the player; e.g. player y 10 and size 30 give centre -18 and top edge 12.
		float bottomDesired = player.transform.position.y - Camera.main.orthographicSize + 2f;
		if(bottomDesired > newPos.y)
			newPos.y = bottomDesired;

		transform.position = Vector3.Lerp (transform.position, newPos, speed * Time.deltaTime);


		//moveSpeed off the player
		if(playerScript.onGround)
			playerSpeed = playerRB.velocity.magnitude * speedToSizeRatio;

		// The speed target is refreshed only while grounded, so jumps keep the last zoom target;
		// e.g. speed 60 at ratio 0.5 aims for 30, which the clamp below keeps within range.
		Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, playerSpeed, Time.deltaTime * zoomSpeed);

		Camera.main.orthographicSize = Mathf.Clamp (Camera.main.orthographicSize, minSize, maxSize);
	}
}
