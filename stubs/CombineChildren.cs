// Stand-in for Unity's standard asset CombineChildren: not Unity's script. Combine() merges the
// meshes of the children into one mesh on this object and hides the children's renderers.
using System.Collections.Generic;
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
	public void Combine()
	{
		List<Vector3> vertices = new List<Vector3>();
		foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
		{
			if (filter.gameObject == gameObject) continue;
			foreach (Vector3 v in filter.mesh.vertices)
				vertices.Add(Quaternion.Inverse(transform.rotation) * (filter.transform.position + filter.transform.rotation * v - transform.position));
			if (filter.renderer) filter.renderer.enabled = false;
		}
		MeshFilter own = GetComponent<MeshFilter>() ? GetComponent<MeshFilter>() : gameObject.AddComponent<MeshFilter>();
		own.mesh = new Mesh { vertices = vertices.ToArray() };
	}
}
