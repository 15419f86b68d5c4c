/*
 * Flies one missile along a curved path from a launch site to a target given by the maze, marks
 * that target, and explodes there. Idle missiles and their markers wait at poolPosition. launch
 * sets hasLaunched, and sM_Update then moves the missile each frame. explode checks for a player
 * hit, and reset returns the missile to the pool 0.2 seconds later.
 */
using UnityEngine;

public class MissileScript : MonoBehaviour {
	
	MissileManager mm;
	MazeManager m;
	
	public bool hasLaunched = false;
	
	private const float MISSILE_HIT_RANGE = 14f;
	private bool isExploded = false;
	private float speed = 50;
	private float journeyTime = 3;
	
	Vector3 start;
	Vector3 center;
	Vector3 end;
	
	Vector3 startRelCenter; 
	Vector3 endRelCenter;
	
	Vector3 poolPosition = new Vector3(1234, 1234, 4321);
	
	int randomY;
	int randomX;
	
	float timer;
	
	TrailRenderer trail;

	public GameObject targetEffectPrefab;
	GameObject targetEffect;
	
	public GameObject explodeEffect;

	public void init(MissileManager mManager, MazeManager mazeManager) {
		
		trail = GetComponent<TrailRenderer>();
		
		mm = mManager;
		m = mazeManager;
		transform.position = poolPosition;
		
		targetEffect = Instantiate(targetEffectPrefab, poolPosition, Quaternion.Euler(90, 0, 0)) as GameObject;	
	}
	
	
	public void launch(Vector3 launchSite) {
		start = launchSite;
		end = m.getMissileTarget();

		timer = 0;
		hasLaunched = true;
		isExploded = false;
		
		trail.time = 1;
		
		randomY = Random.Range(-160, -180);
		
		if(launchSite.x > 20) {
			randomX = Random.Range(-120, 0);
		}
		else {
			randomX = Random.Range(0, 120);
		}
		
		// The arc turns around a point moved sideways and down from the midpoint. Slerping the two
		// vectors taken relative to that point bends the path into a curve instead of a straight
		// line.
		center = (start + end) * 0.5f;
		
		center += new Vector3(randomX, randomY, 0);
			
		startRelCenter = start - center;
		endRelCenter = end - center;
		
		targetEffect.transform.position = end;
	}
	
	public void sM_Update() {

		if(hasLaunched == true) {

			timer += Time.deltaTime;
			
			float frac = timer / journeyTime;
			
			// Slerp clamps frac to 1, so after journeyTime (3 seconds) the missile rests on end
			// and explodes.
			transform.position = Vector3.Slerp(startRelCenter, endRelCenter, frac);
			transform.position += center;
			
			// isExploded prevents repeat explosions during the 0.2 seconds before reset, while
			// hasLaunched is still true.
			if(Vector3.Distance(transform.position, end) < 0.5f && !isExploded) {
				isExploded = true;
				explode();
			} 
		}
	}
	
	private void explode() {
		Instantiate(explodeEffect, transform.position, Quaternion.identity);
		MusicManager.instance.pDownSfx();
		
		targetEffect.transform.position = poolPosition;
		
		if(Vector3.Distance(m.getPlayerPositionForMissileExplosion(), transform.position) <= MISSILE_HIT_RANGE) {
			m.playerHitByMissile();
		}
	
		trail.time = -1;
		renderer.enabled = false;
		Invoke("reset", 0.2f);
		
	}
	
	private void reset() {
		transform.position = poolPosition;
		isExploded = false;
		hasLaunched = false;
		renderer.enabled = true;
	}
}
