/*
 * Gives each tree its own copy of the material with a random brightness. Each frame the tree snaps
 * to the snow, is destroyed at once when no snow is below it, and eases its rotation toward a tilt
 * halfway between the slope and its starting angle.
 */
using UnityEngine;

public class PlacedTree : PlacedItem {

	public float darknessRange;
	private float defaultRotation;
	public float rotationSpeed = 1;
	private Material mat;

	public override void Start ()
	{
		base.Start ();

		MeshRenderer meshRend = GetComponent<MeshRenderer>();
		// Copying the shared material keeps this tree's tint from changing other trees; a
		// darknessRange of 0.2 gives a multiplier from 0.8 to 1.2.
		mat = new Material(meshRend.sharedMaterial);
		float darkness = 1 + Random.Range(-darknessRange, darknessRange);
		mat.color = new Color(mat.color.r * darkness, mat.color.g * darkness, mat.color.b * darkness, 1);
		meshRend.material = mat;

		defaultRotation = transform.rotation.eulerAngles.z;
	}

	void OnDestroy ()
	{
		// The copied material goes with the tree.
		Destroy(mat);
	}

	public override void Update ()
	{
		Vector2 pos = transform.position;

		pos.y = snowCenterPos.transform.position.y + 100;
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.down, 1000, solids);

		if(hit.collider == null)
		{
			Destroy(gameObject);
		}
		else
		{
			Vector3 newPos = hit.point;
			newPos.z = transform.position.z;
			transform.position = newPos;

			// The normal's angle minus 90 gives the slope tilt, e.g. normal (0,1) gives 0;
			// LerpAngle at 0.5 averages it with the starting angle.
			float newAngle = Mathf.LerpAngle(Mathf.Atan2(hit.normal.y, hit.normal.x) * Mathf.Rad2Deg - 90f, defaultRotation, 0.5f);

			transform.rotation = Quaternion.Euler (0, 0, Mathf.LerpAngle(transform.rotation.eulerAngles.z, newAngle, Time.deltaTime * rotationSpeed));
		}

	}
}
