using UnityEngine;

public class Conveyor : MonoBehaviour {
	
	public float speed;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerStay(Collider other)
	{
		if (other.collider.rigidbody)
		if (!other.collider.rigidbody.isKinematic)
		{
			// Eases the body's velocity toward the belt's right axis each step; a higher speed
			// converges faster.
			other.collider.rigidbody.velocity 
			= Vector3.Lerp(other.collider.rigidbody.velocity, transform.right, Time.fixedDeltaTime * speed);
		}
		
	}
}
