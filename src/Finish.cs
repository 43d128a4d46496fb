/*
 * Calls the BallController's Finish when an object named Ball enters this trigger and the
 * controller isn't finished yet.
 */
using UnityEngine;

public class Finish : MonoBehaviour {
	
	private BallController ballController;
	
	// Use this for initialization
	void Start () {
		ballController = (BallController)FindObjectOfType (typeof(BallController));
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
		
	void OnTriggerEnter(Collider other)
	{
		if (other.name == "Ball" && !ballController.finished)
		{
			Checkpoint[] checks = (Checkpoint[])FindObjectsOfType (typeof(Checkpoint));
			// The counts match once every checkpoint in the scene has added itself on its first
			// pass.
			if (checks.Length == ballController.checkpoints.Count)
			{
				ballController.Finish ();
			}
		}
	}
}
