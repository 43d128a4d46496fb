/*
 * Each physics step, keeps the cloud particles at height -50 under the main camera, pausing
 * emission while editor edit mode and its GUI layer are both active.
 */
using UnityEngine;

public class Clouds : MonoBehaviour {
	
	private LevelEditor editor;
	
	// Use this for initialization
	void Start () {
		editor = (LevelEditor) FindObjectOfType (typeof(LevelEditor));
	}
	
	void FixedUpdate()
	{
		transform.position = new Vector3 (Camera.main.transform.position.x, -50, Camera.main.transform.position.z);
		if (editor.editMode && editor.gui.levelEditorGUILayer.activeSelf)
		{
			GetComponent<ParticleSystem>().enableEmission = false;
		}
		else
		{
			GetComponent<ParticleSystem>().enableEmission = true;
		}
		
	}
}
