/*
 * Serializable record holding a part's position, rotation and index together.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyedPart {
	public Vector3 position;
	public Quaternion rotation;
	public int index;
	
	public DestroyedPart(Vector3 pos, Quaternion rot, int ind)
	{
		position = pos;
		rotation = rot;
		index = ind;
	}
}
