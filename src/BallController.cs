using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Play controls shown next to the ball's view.
/// </summary>
[Serializable]
public class BallControllerGUI {
	public GameObject joyO;
	public GameObject cameraRotations;
}

/// <summary>
/// Rolls the ball, follows it with the camera and keeps the run's state: ball type, checkpoints
/// reached, extra points and whether the finish was reached.
/// </summary>
public class BallController : MonoBehaviour {

	public GameObject myBall;
	public int currentType;
	public Material[] materials;
	public float[] masses;
	public GameObject ballCellsPrefab;
	public AudioClip extraGetSound;
	public AudioClip extraCollectSound;

	public List<ExtraPoints> extraPoints;
	public List<Checkpoint> checkpoints;
	public bool finished;

	/// <summary>
	/// Quarter turns of the camera: 0 looks along +z, 1 along +x, 2 along -z, 3 along -x.
	/// </summary>
	public int cameraRotation;
	public float upOffset = 1;
	public float backOffset = 2;

	public BallControllerGUI gui;

	private LevelEditor editor;
	private float startTime;
	private const float push = 10;

	// Use this for initialization
	void Start () {
		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
	}

	// Update is called once per frame
	void Update () {
		myBall.renderer.material = materials[currentType];
		myBall.rigidbody.mass = masses[currentType];

		// A held ball (loading, finished) neither rolls nor falls.
		if (myBall.rigidbody.isKinematic) {
			return;
		}

		Quaternion turn = Quaternion.Euler(0, cameraRotation * 90, 0);
		myBall.rigidbody.AddForce((turn * Vector3.right * Input.GetAxis("Horizontal") + turn * Vector3.forward * Input.GetAxis("Vertical")) * push);

		// Below the level the run goes on from the last checkpoint reached, with the ball type it
		// had there, or starts again.
		if (myBall.transform.position.y < editor.mininumHeigth) {
			if (checkpoints.Count > 0) {
				Checkpoint last = checkpoints[checkpoints.Count - 1];
				myBall.transform.position = last.respawnPoint.transform.position;
				myBall.rigidbody.velocity = Vector3.zero;
				myBall.rigidbody.angularVelocity = Vector3.zero;
				currentType = last.savedBallId;
			}
			else {
				Clear();
			}
		}
	}

	void LateUpdate () {
		Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, CameraPlace(), Time.deltaTime * 5);
		Camera.main.transform.LookAt(myBall.transform.position);
	}

	Vector3 CameraPlace () {
		return myBall.transform.position + Vector3.up * upOffset + Quaternion.Euler(0, cameraRotation * 90, 0) * Vector3.back * backOffset;
	}

	/// <summary>
	/// A new run: the ball still on the start block, type 0, no checkpoints or extra points.
	/// </summary>
	public void Clear () {
		foreach (StartBlock start in FindObjectsOfType(typeof(StartBlock)) as StartBlock[]) {
			if (!start.editorMode) {
				myBall.transform.position = start.transform.position + Vector3.up * 0.5f;
			}
		}
		myBall.rigidbody.isKinematic = false;
		myBall.rigidbody.velocity = Vector3.zero;
		myBall.rigidbody.angularVelocity = Vector3.zero;
		currentType = 0;
		foreach (Checkpoint checkpoint in checkpoints) {
			checkpoint.Clear();
		}
		checkpoints.Clear();
		extraPoints.Clear();
		finished = false;
		startTime = Time.time;
	}

	public void LevelLoaded () {
		Camera.main.transform.position = CameraPlace();
		Camera.main.transform.LookAt(myBall.transform.position);
		startTime = Time.time;
	}

	public void Finish () {
		finished = true;
		myBall.rigidbody.isKinematic = true;
		Debug.Log("Finished in " + (Time.time - startTime).ToString("F2") + " s with " + extraPoints.Count + " extra points");
	}

	public void PlayExtraGet () {
		audio.clip = extraGetSound;
		audio.Play();
	}

	public void PlayExtraCollect () {
		audio.clip = extraCollectSound;
		audio.Play();
	}
}
