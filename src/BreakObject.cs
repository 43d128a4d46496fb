/*
 * Shatters when the Ball hits it hard enough: it hides itself, records a destroyed part, activates
 * its pieces to vanish after 1.5 to 4 seconds, and removes itself after 4 seconds.
 */
using UnityEngine;
using System;

public class BreakObject : MonoBehaviour {

	public float energyToBreak=5f;
	public GameObject[] miniObjects;
	
	LevelEditor editor;
	private BallController control;

	// Use this for initialization
	void Start () {
		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
		control = (BallController)FindObjectOfType (typeof(BallController));
	}


	void OnCollisionEnter(Collision other) {
		// Impact is relative speed times the ball's mass; for example, 5 × 1 = 5 just meets the
		// default threshold of 5.
		if(other.relativeVelocity.magnitude*other.collider.rigidbody.mass >= energyToBreak && other.collider.name == "Ball") {
				collider.enabled = false;
				renderer.enabled = false;
				editor.destroyedParts.Add(new DestroyedPart(transform.position, transform.rotation, GetComponent<LevelPart>().index));
				
				foreach(GameObject mini in miniObjects) {
					Destroy(mini, UnityEngine.Random.Range(1.5f,4f));
					mini.SetActive(true);
				}
				Destroy (gameObject, 4f);
		}
	}
}
