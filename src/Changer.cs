/*
 * Grabs a ball named "Ball" that enters its trigger when the shared BallController type differs
 * from newType, and holds it at ballPlace while the Animator's "Play" flag is on. Change then
 * bursts pieces styled by the old type, switches the controller's type and releases the ball; it
 * needs a captured ball.
 */
using UnityEngine;

public class Changer : MonoBehaviour {
	public int newType;
	public GameObject ballPlace;
	public GameObject currentBall;
	private BallController control;
	
	// Use this for initialization
	void Start() {
		control = (BallController)FindObjectOfType(typeof(BallController));
	}

	void LateUpdate() {
		if (currentBall) {
			// Clearing velocities each frame stops physics from pulling the ball away; the lerp
			// then covers about a sixth of the remaining gap per frame at 60 fps.
			currentBall.rigidbody.velocity = Vector3.zero;
			currentBall.rigidbody.angularVelocity = Vector3.zero;
			currentBall.transform.position = Vector3.Lerp(currentBall.transform.position, ballPlace.transform.position, Time.deltaTime*10);
		}
	}
	
	public void Change() {
		gameObject.GetComponent<Animator>().SetBool("Play", false);
		GameObject o = Instantiate(control.ballCellsPrefab, currentBall.transform.position - Vector3.up*0.4f, control.ballCellsPrefab.transform.rotation) as GameObject;
		for (int i = 0; i < o.transform.childCount; i++) {
			// Pieces use the old type's material and a tenth of its mass, read before currentType
			// is overwritten below.
			o.transform.GetChild(i).renderer.material = control.materials[control.currentType];
			o.transform.GetChild(i).rigidbody.mass = 0.1f*control.masses[control.currentType];
			o.transform.GetChild(i).rigidbody.AddForce(Vector3.right + Vector3.forward);
			Destroy(o.transform.GetChild(i).gameObject, 10);
		}

		control.currentType = newType;
		currentBall = null;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.name == "Ball" && control.currentType != newType && !currentBall) {
			gameObject.GetComponent<Animator>().SetBool("Play", true);
			currentBall = other.gameObject;
		}
	}
	void OnTriggerStay(Collider other) {
		// The repeated test catches a ball already inside once the type differs; !currentBall
		// keeps the hold to one ball.
		if (other.name == "Ball" && control.currentType != newType && !currentBall) {
			gameObject.GetComponent<Animator>().SetBool("Play", true);
			currentBall = other.gameObject;
		}
	}
}
