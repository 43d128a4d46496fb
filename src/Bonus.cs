/*
 * When the ball enters the trigger, records an extra point and a destroyed part, hides this bonus
 * and sends four spheres flying; after half a second they steer toward the ball, after one second
 * each within 0.3 units is collected, and the object is destroyed once all four are inactive.
 */
using UnityEngine;
using System;

public class Bonus : MonoBehaviour {

	public GameObject[] spheres;
	public GameObject myBall;
	public Vector3[] startedDirections;
	private bool pickedUp=false;
	private float time;
	private LevelEditor editor;
	private BallController control;


	// Use this for initialization
	void Start () {
		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
		control = (BallController)FindObjectOfType (typeof(BallController));
	}
	
	// Update is called once per frame
	void Update () {
		if (pickedUp) {

			if(time >=0) {
				time -= Time.deltaTime;

			}
			else {
				// Spheres can only be collected once the one-second countdown has run out.
				for(int i=0; i<4; i++) {
					if(Vector3.Distance(spheres[i].transform.position, myBall.transform.position) < 0.3f && spheres[i].activeSelf) {
						myBall.SendMessage("PlayExtraCollect");
						spheres[i].SetActive(false);
					}
				}
			}
			bool isDead = true;
			for(int i=0; i<4; i++) {

				if(spheres[i].activeSelf) {
					isDead = false;
					// Steering begins with 0.5 s left; the Lerp bends the heading gradually toward
					// the ball.
					if(time <= 0.5f) {
						Vector3 dir = myBall.transform.position - spheres[i].transform.position;
						startedDirections[i] = Vector3.Lerp(startedDirections[i].normalized, dir.normalized, Time.deltaTime*2f);
					}
					spheres[i].transform.position += startedDirections[i].normalized*Time.deltaTime*2f;
				}
			}
			if(isDead) {
				Destroy(gameObject);
			}
		}

	}

	void OnTriggerEnter(Collider other) {
		if(other.name == "Ball" && pickedUp == false)  {
			control.extraPoints.Add (new ExtraPoints(Time.time));
			editor.destroyedParts.Add(new DestroyedPart(transform.position, transform.rotation, GetComponent<LevelPart>().index));
			renderer.enabled = false;
			time = 1f;
			pickedUp = true;
			GetComponent<Animator>().enabled = false;
			myBall = other.gameObject;
			myBall.SendMessage("PlayExtraGet");

			for(int i=0; i<4; i++) {
				// Integer Random.Range excludes its maximum, so the sideways offsets are -1 or 0
				// and the upward one is 0 to 4.
				startedDirections[i] = (spheres[i].transform.position-myBall.transform.position)+Vector3.right*UnityEngine.Random.Range(-1,1)+Vector3.forward*UnityEngine.Random.Range(-1,1)+Vector3.up*UnityEngine.Random.Range(0,5);
			}
		}
	}
}
