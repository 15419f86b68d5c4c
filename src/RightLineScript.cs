/*
 * Moves a particle emitter along a list of cells, emitting while it travels and parking at a
 * distant pool position with emission off when idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class RightLineScript : MonoBehaviour {

	private Transform rightWayObject;
	private ParticleSystem p;
	private bool draw = false;
	private Vector3 currentDestination;
	private int index = 0;
	
	private Vector3 poolPosition = new Vector3(1234,1234,1234);

	private aCell[] positions;
	
	void Start () {
		rightWayObject = this.transform.FindChild("rParticles");
		p =  rightWayObject.gameObject.GetComponent<ParticleSystem>();
		p.enableEmission = false;
		rightWayObject.position = poolPosition;
	}
	
	/// <summary>
	/// Needs at least two cells and must run after Start; it starts at the first cell and heads for
	/// the second.
	/// </summary>
	public void init(List<aCell> path) {
		p.enableEmission = false;
		positions = path.ToArray();
		index = 0;
		rightWayObject.position = positions[index].realWorldPosition;
		draw = true;
		p.enableEmission = true;
		index++;
		currentDestination = positions[index].realWorldPosition;
		
	}
	
	void Update () {
		if ( draw ) {
			if (Vector3.Distance(rightWayObject.transform.position,currentDestination)>0 ) {
				// MoveTowards advances 2.5 units per frame, not per second, and lands exactly on
				// the target, so the distance reaches zero and the next cell is taken.
				rightWayObject.position = Vector3.MoveTowards(rightWayObject.position, currentDestination, 2.5f);
			} else {
				index ++;
				if (index > positions.Length-1) {
					draw = false;
					p.enableEmission = false;
					rightWayObject.position = poolPosition;
				} else {
					currentDestination = positions[index].realWorldPosition;
				}
				
			}
		}
	}
}
