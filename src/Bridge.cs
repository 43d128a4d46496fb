using UnityEngine;

public class Bridge : MonoBehaviour {
	public float angle;
	
	public int rotation;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Parent yaw in quarter turns: 0, 90, 180 and 270 degrees give 0 to 3; a yaw that reads
		// back a little off its quarter rounds to it.
		rotation = Mathf.RoundToInt(transform.parent.eulerAngles.y / 90.0f) % 4;
		
		// Torque is applied only while the bridge's forward tips upward, pushing it back toward
		// level.
		if (transform.forward.y > 0)
		{
			// Torque sign flips with the parent's facing, since the tilt axis alternates between
			// world x and z.
			if (rotation == 0)
			{
				angle = transform.forward.x;
				if (angle > 0)
				{
					rigidbody.AddTorque(-transform.right);
				} 
				else
				{
					rigidbody.AddTorque(transform.right);
				}
			} else
			if (rotation == 1)
			{
				angle = transform.forward.z;
				if (angle > 0)
				{
					rigidbody.AddTorque(transform.right);
				} 
				else
				{
					rigidbody.AddTorque(-transform.right);
				}
			} else
			if (rotation == 2)
			{
				angle = transform.forward.x;
				if (angle > 0)
				{
					rigidbody.AddTorque(transform.right);
				} 
				else
				{
					rigidbody.AddTorque(-transform.right);
				}
			} else
			if (rotation == 3)
			{
				angle = transform.forward.z;
				if (angle > 0)
				{
					rigidbody.AddTorque(-transform.right);
				} 
				else
				{
					rigidbody.AddTorque(transform.right);
				}
			}
		
			Debug.DrawRay(transform.position, transform.parent.forward);
			Debug.DrawRay(transform.position, transform.right);
		}
		
		
	}
}
