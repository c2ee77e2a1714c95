/*
 * Finds the active friendly fighters and the player, then fires pooled enemy missiles at each of
 * them. OnEnable starts FindSceneEnemies on a repeating timer, and each run rebuilds the target
 * list and calls FireVolley. A volley either launches one missile per target at once or, with
 * MultipleMissiles set, starts a repeating FireMultipleMissiles salvo. OnDisable stops both timers
 * and clears the salvo count.
 */
using UnityEngine;
using System.Collections.Generic;

public class SepratistCommanderMissileController : MonoBehaviour {
	
	PooledObjectController PooledObjectControl;
	public List<GameObject> Enemies = new List<GameObject>();
	GameObject Missile;
	public Transform MissileSpawnPos;
	GameObject Player;
	public float TimeToRetrackTargets = 20f;
	
	public bool MultipleMissiles;
	public int MissilesFired;
	void OnEnable() {
	Player =  GameObject.FindGameObjectWithTag("Player");
	if(PooledObjectControl == null)
	PooledObjectControl = GameObject.FindGameObjectWithTag("PooledObjects").GetComponent<PooledObjectController>();
	InvokeRepeating("FindSceneEnemies", 0.1f, TimeToRetrackTargets);
	}
	
	void OnDisable() {
	CancelInvoke("FindSceneEnemies");
	CancelInvoke("FireMultipleMissiles");
	MissilesFired = 0;
	}
	
	public void FindSceneEnemies() {
		Enemies.Clear();
		GameObject[] FriendlyFighters = GameObject.FindGameObjectsWithTag("FriendlyFighter");
		foreach(GameObject F in FriendlyFighters) {
			if(F.activeInHierarchy)
			Enemies.Add(F);
		}			
		Enemies.Add(Player);
		FireVolley();
	}
	
	void FireVolley() {
		if(MultipleMissiles == false) {
		foreach(GameObject Enemy in Enemies) {
			Missile = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyMissiles);
			EnemyMissileController EMC = Missile.GetComponent<EnemyMissileController>();
			EMC.Target = Enemy;
			EMC.MissileRange = 5000f;
			// Random.Range with int arguments returns 50 to 99, so each missile spawns offset up
			// and sideways from MissileSpawnPos.
			Vector3 VectorOffset = new Vector3(Random.Range(50, 100), Random.Range(50, 100), 0);
			Missile.transform.position = MissileSpawnPos.position + VectorOffset;
			Missile.transform.LookAt(Enemy.transform);
			Missile.SetActive(true);		
		}
		}
		else
		InvokeRepeating("FireMultipleMissiles" ,0.1f ,0.75f);
	}
	
	public void FireMultipleMissiles() {
		foreach(GameObject Enemy in Enemies) {
			Missile = PooledObjectControl.GetPooledInstance(PooledObjectControl.EnemyMissiles);
			EnemyMissileController EMC = Missile.GetComponent<EnemyMissileController>();
			EMC.Target = Enemy;
			EMC.MissileRange = 5000f;
			Missile.transform.position = MissileSpawnPos.position;
			Missile.transform.LookAt(Enemy.transform);
			Missile.SetActive(true);			
			MissilesFired += 1;
		}
		// MissilesFired counts missiles, not salvos: with three targets one salvo reaches 3 and
		// stops the repeat, and with one target it takes three salvos.
		if(MissilesFired >= 3) {
		CancelInvoke("FireMultipleMissiles");
		MissilesFired = 0;
		}
}
}
