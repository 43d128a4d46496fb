/*
 * Holds a level part's listed rigidbodies still until they are released into physics, and can put
 * them back later. Start records each body's world pose and makes it kinematic. It also sets
 * constraints from the part's yaw and looks up a LevelEditor. Activate hands the bodies to physics
 * from rest. Restart returns them to the recorded poses and freezes them again. Restart depends on
 * the lists that Start fills, matched by position to rigidbodyToEnable.
 */
using UnityEngine;

public class LevelPart : MonoBehaviour 
{
	public int index = 0;
	public int inLevelIndex;
	public bool combine = true;
	public int heigth = 1;
	public int price = 20;

	public Vector4 sizeOffsest;

	public Rigidbody[] rigidbodyToEnable;
	
	public SavedRigidbodyParams[] rigidbodyParams;

	public System.Collections.Generic.List<Vector3>oldPositions;
	public System.Collections.Generic.List<Quaternion> oldRotations;
	LevelEditor editor;

	public System.Collections.Generic.List<GameObject> objectsToZeroRotation;

	public bool replayAnimator;

	void Start()
	{
		// Both lists are filled in the same order as rigidbodyToEnable, so entry i holds the
		// starting pose of body i.
		oldPositions = new System.Collections.Generic.List<Vector3>(0);
		oldRotations = new System.Collections.Generic.List<Quaternion>(0);

		foreach(Rigidbody rigidbody in rigidbodyToEnable)
		{
			oldPositions.Add(rigidbody.transform.position);
			oldRotations.Add(rigidbody.transform.rotation);
			rigidbody.isKinematic = true;
		}

		// Yaw in quarter turns: 0 or 180 degrees gives 0 or 2, 90 or 270 gives 1 or 3. It rounds,
		// so 89.9 degrees counts as 1.
		int rotationIndex = Mathf.RoundToInt(transform.rotation.eulerAngles.y / 90) % 4;

		// Every branch freezes all rotation and Y movement and leaves one horizontal axis free. At
		// yaw index 0 or 2, freezeX leaves X free and Z otherwise; at 1 or 3 the choice swaps, so
		// a part turned 90 degrees with freezeX moves along Z. A yaw of 359 rounds to 4 and wraps
		// to 0.
		foreach(SavedRigidbodyParams savedParams in rigidbodyParams)
		{
			if(rotationIndex == 0 || rotationIndex == 2)
			{	
				if(savedParams.freezeX)
				{
					savedParams.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ
						| RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				}
				else
				{
					savedParams.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY
						| RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				}
			}
			else
			{
				if(savedParams.freezeX)
				{
					savedParams.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY
						| RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				}
				else
				{
					savedParams.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ
						| RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				}
			}
		}


		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
	}

	void Update () 
	{
	}

	public void Restart()
	{

		foreach(GameObject go in objectsToZeroRotation)
		{
			// Sets world rotation -90 degrees about X.
			go.transform.rotation = Quaternion.Euler(new Vector3(-90, 0,0));
		}

		int i = 0;

		if(replayAnimator)
		{
			Debug.Log("Trying to restart animation...");
			GetComponent<Animator>().Rebind();
		}

		foreach(Rigidbody rigidbody in rigidbodyToEnable)
		{
			// Bodies past the recorded count keep their current pose and are only stopped and
			// frozen.
			if(oldPositions.Count >= i+1)
			{
				rigidbody.transform.position = oldPositions[i];
				rigidbody.transform.rotation = oldRotations[i];
			}

			if(!rigidbody.isKinematic)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}
			rigidbody.isKinematic = true;



			i++;
		}
	}

	public void Activate()
	{
		foreach(Rigidbody rigidbody in rigidbodyToEnable)
		{
			rigidbody.isKinematic = false;
			// Zeroing the velocities after WakeUp makes each body start falling from rest.
			rigidbody.WakeUp();
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}


}


[System.Serializable]
public class SavedRigidbodyParams
{
	public Rigidbody rigidbody;
	public bool freezeX;
}
