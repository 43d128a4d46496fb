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
		if (other.rigidbody)
		if (!other.rigidbody.isKinematic)
		{
			// Eases the body's velocity toward the belt's right axis each step; a higher speed
			// converges faster.
			other.rigidbody.velocity 
			= Vector3.Lerp(other.rigidbody.velocity, transform.right, Time.fixedDeltaTime * speed);
		}
		
	}
}
