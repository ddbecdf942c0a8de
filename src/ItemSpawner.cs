/*
 * Each entry keeps a countdown that shrinks with the player's horizontal travel. When it runs out,
 * one of the entry's prefabs is picked at random and spawned at the spawner's position, and the
 * countdown is re-rolled.
 */
using UnityEngine;

public class ItemSpawner : MonoBehaviour {

	[System.Serializable]
	public class SpawnItem
	{
		public string name;
		public GameObject[] prefabs;
		public float minWait, maxWait;

		internal float timer;

		internal void SetTimer()
		{
			timer = Random.Range(minWait, maxWait);
		}
	}

	public SpawnItem[] items;
	public Rigidbody2D player;

	void Start()
	{
		foreach(SpawnItem spawn in items)
		{
			spawn.SetTimer();
		}
	}

	void Update()
	{
		foreach(SpawnItem spawn in items)
		{
			// The countdown measures distance rather than time: with minWait 20 and maxWait 40, a
			// spawn comes every 20 to 40 units moved right.
			spawn.timer -= player.velocity.x * Time.deltaTime;

			if(spawn.timer < 0)
			{
				spawn.SetTimer();
				
				int index = Random.Range(0, spawn.prefabs.Length);
				GameObject toSpawn = Instantiate(spawn.prefabs[index], transform.position, new Quaternion());
				toSpawn.SetActive(true);
			}
		}
	}
}
