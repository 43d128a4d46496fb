/*
 * Marks this checkpoint as passed the first time an object named Ball enters its trigger. On that
 * pass it adds itself to the scene's BallController list, stores that controller's current type,
 * shows two particle objects and plays its sound.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	
	public bool passed;
	
	public int savedBallId;
	
	public GameObject[] particles;
	
	private BallController control;
	
	public GameObject respawnPoint;
	
	// Use this for initialization
	void Start () {
		Clear ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Clear()
	{
		control = (BallController) FindObjectOfType (typeof(BallController));
		passed = false;
		particles[0].SetActive(false);
		particles[1].SetActive(false);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.name == "Ball")
		{
			// The passed flag keeps a checkpoint from being added twice until Clear resets it.
			if (!passed)
			{
				control.checkpoints.Add(this);
				passed = true;
				savedBallId = control.currentType;
				particles[0].SetActive(true);
				particles[1].SetActive(true);
				audio.Play();
			}
		}
	}
}
