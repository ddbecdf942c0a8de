/*
 * Drives the sled by rebuilding its velocity each frame: two downward raycasts a short distance
 * apart find the snow, decide whether the sled is grounded and give the slope direction. On the
 * ground, slope steepness speeds or slows the sled and its speed is turned along the surface. In
 * the air it falls and may spin through a flip; score events are reported on landing and on
 * hitting obstacles. Speed is capped, and below 2 the end screen is triggered, which calls
 * GameOver here to freeze the body.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	public GameObject playerVisual;
	public LayerMask snow, obstacles;
	public float angleImpactUp = 20, angleImpactDown = 10, distOnGround = 0.1f, fallSpeed = 1;
	public bool onGround;
	public ScoreController score;
	private Rigidbody2D rb;
	public ParticleSystem groundParticles;
	public float maxDot = 0.8f, minDot = 0.5f, maxSpeed = 35, flipSpeed = 140, velocityFlipSpeedImpact = 0.01f, particleFrequency = 1;
	public bool doAFlip;
	public float upDistToFlip, velocityToFlip = 13;
	private float upDist;
	private float flippedSoFar;
	private Vector3 visualForward = Vector3.up;
	private bool stopped;
	public float matchSlopeSpeed;
	public GameObject snowCenterPos;
	public EndGame gameOverScreen;

	void Start()
	{
		rb = GetComponent<Rigidbody2D>();
		// An initial push of 30 to the right; the run ends once speed drops under 2.
		rb.velocity += Vector2.right * 30;
	}

	void Update()
	{
		if(stopped)
		{
			rb.velocity = Vector2.zero;
			rb.angularVelocity = 0;
		}

		Vector2 movement = rb.velocity;

		Vector2 pos = transform.position;
		// The second ray, 0.05 to the right, pairs with the first to give the surface direction
		// and a second normal.
		Vector2 pos2 = transform.position + (Vector3.right * 0.05f);

		pos.y = snowCenterPos.transform.position.y + 100;
		pos2.y = snowCenterPos.transform.position.y + 100;

		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.down, 1000, snow);
		RaycastHit2D hitRight = Physics2D.Raycast(pos2, Vector2.down, 1000, snow);

		bool wasInAir = !onGround;
		bool wasOnGround = onGround;

		if(hit.collider == null || hitRight.collider == null)
		{
			onGround = false;
		}
		else
		{
			onGround = transform.position.y - hit.point.y < distOnGround;
		}

		groundParticles.enableEmission = onGround;

		if(onGround)
		{
			float dotProduct = Vector2.Dot(hit.normal, Vector2.right);

			// A normal leaning right means the surface falls away ahead, so the downhill factor
			// applies; a negative dot slows the sled, scaled by angleImpactUp.
			if(dotProduct > 0)
			{
				movement += Vector2.right * dotProduct * angleImpactDown * Time.deltaTime * 10;
			}
			else
			{
				movement += Vector2.right * dotProduct * angleImpactUp * Time.deltaTime * 10;
			}

			Vector2 realMovement = (hitRight.point-hit.point).normalized;

			// Keeps the speed but points it along the line between the two hit points.
			movement = movement.magnitude * realMovement;

			if(wasInAir)
			{
				// Only flips that turned more than 180 degrees are scored, and doAFlip is cleared
				// on every landing.
				if(doAFlip && flippedSoFar > 180)
				{
					score.LandFlip(playerVisual.transform.up, hit.normal, flippedSoFar);
				}
				
				doAFlip = false;
			}
			else
			{
				float dot = Vector2.Dot(hit.normal, hitRight.normal);

				if(dot < minDot)
				{
					movement = Vector2.zero;
				}
				else if(dot < maxDot)
				{
					// Between the thresholds speed scales linearly: minDot 0.5, maxDot 0.8 and dot
					// 0.65 give 0.5, which halves it.
					float percentDown = (dot - minDot) / (maxDot - minDot);
					movement *= percentDown;
				}
			}
		}
		else
		{
			movement += Vector2.down * fallSpeed * Time.deltaTime * 10;

			if(wasOnGround)
			{
				flippedSoFar = 0;
				// A flip starts only on leaving the ground with enough upward speed and enough
				// climbed height in upDist.
				doAFlip = movement.y > velocityToFlip && upDist > upDistToFlip;
			}

			if(doAFlip)
			{
				// flippedSoFar counts only the base flip rate, not the extra spin added at speeds
				// above 30.
				flippedSoFar += flipSpeed*Time.deltaTime;

				if(movement.magnitude > 30)
				{
					playerVisual.transform.Rotate(Vector3.left * ((movement.magnitude - 30) * velocityFlipSpeedImpact) * Time.deltaTime);
				}

				playerVisual.transform.Rotate(Vector3.left * flipSpeed * Time.deltaTime);
			}
			else
			{
				Debug.DrawLine(playerVisual.transform.position, playerVisual.transform.position + playerVisual.transform.forward * 100);
				Vector3 matchTo = Vector3.Lerp(playerVisual.transform.forward, movement.normalized, matchSlopeSpeed * Time.deltaTime);
				playerVisual.transform.LookAt(transform.position + matchTo, visualForward);
			}
		}

		if(hit.collider != null)
		{
			// Pushes the body up by exactly the gap, so it sits on the hit point.
			float distance = transform.position.y - hit.point.y;

			if(distance < 0) //under ground
				transform.Translate(Vector3.up * -distance);
		}

		// Looks ahead only as far as this frame's travel, so an obstacle is reported just before
		// contact.
		RaycastHit2D hitObstacle = Physics2D.Raycast(transform.position, movement, movement.magnitude * Time.deltaTime, obstacles);
		if(hitObstacle.collider != null)
		{
			score.RockJump(playerVisual.transform.up, hitObstacle.normal);
		}

		movement = Vector2.ClampMagnitude(movement, maxSpeed);

		// upDist sums vertical travel and never drops below 0, so descending erases climbed
		// height.
		upDist += Time.deltaTime * movement.y;

		if(upDist < 0)
		{
			upDist = 0;
		}

		rb.velocity = movement;

		if(movement.magnitude < 2)
		{
			// This is called every frame while the sled is slow; EndGame ignores calls once its
			// screen is up.
			gameOverScreen.GameOver();
		}
	}

	public void GameOver()
	{
		stopped = true;
	}
}
