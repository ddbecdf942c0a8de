/*
 * Sets a scenery item to its depth with a random tilt, then drops it onto the snow each frame with
 * a downward raycast. If no snow lies below it for more than destroyAfter seconds, it is
 * destroyed.
 */
using UnityEngine;

public class PlacedItem : MonoBehaviour {

	public LayerMask solids;
	public float destroyAfter = 3;
	public float z;
	public float rotRange;
	public GameObject snowCenterPos;
	
	float destroyTimer;

	public virtual void Start()
	{
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
		transform.Rotate(0, 0, Random.Range(-rotRange, rotRange));
	}

	public virtual void Update()
	{
		Vector2 pos = transform.position;
		
		// Casting from 100 above the snow reference point finds the surface even when the item has
		// sunk below it.
		pos.y = snowCenterPos.transform.position.y + 100;
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.down, 1000, solids);
		
		if(hit.collider == null)
		{
			// The timer is not reset when snow reappears, so time spent over gaps adds up.
			destroyTimer += Time.deltaTime;
			
			if(destroyTimer > destroyAfter)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			Vector3 newPos = hit.point;
			newPos.z = transform.position.z;
			
			transform.position = newPos;
		}
	}
}
