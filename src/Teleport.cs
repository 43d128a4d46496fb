/*
 * Links teleporter pieces of an edited level in pairs and moves rigidbodies between them. Start
 * pairs this teleporter with the last unpaired index-108 part in the editor's list and sets the
 * link on both sides. Update shows a target line to the partner only while editing. OnTriggerEnter
 * moves a body to the partner and puts both ends on a one-second lockout.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {
	public Teleport connectedTP;

    public float reEnterTimer;
    public ParticleSystem tpIn, tpOut;
	LevelEditor editor;

	public GameObject target;
	bool showGUI;
	// Use this for initialization
	void Start () {
		bool connected = false;
		editor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
		if(editor.currentSelectedObject && gameObject == editor.currentSelectedObject){
			connected = true;	
		}

		for (int i = editor.levelParts.Count-1; i >= 0; i--) {
			if(!connected){
				if(editor.levelParts[i].index == 108){
					if(editor.levelParts[i].gameObject != gameObject && (editor.levelParts[i].GetComponent<Teleport>().connectedTP == null)){
						connected = true;
						connectedTP = editor.levelParts[i].GetComponent<Teleport>();
						editor.levelParts[i].GetComponent<Teleport>().connectedTP = this;
					}
				}
			}
		}
	}
	// Update is called once per frame
	void Update () {
        reEnterTimer -= Time.deltaTime;
		if(connectedTP != null && editor.editMode && VK.loadedLevelData.editorMode && !VK.loadedLevelData.releaseMode){
			target.SetActive(true);
			target.transform.position = transform.position + Vector3.up*0.95f;
			target.transform.LookAt(connectedTP.transform.position + Vector3.up*0.95f);
			// Z scale is the distance between the two raised points, which stretches the target
			// across the link.
			target.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position + Vector3.up*0.95f, connectedTP.transform.position + Vector3.up*0.95f));
		}else{
			target.SetActive(false);
		}
	}

    void OnTriggerEnter(Collider other) {
        if (reEnterTimer <= 0 && other.rigidbody && connectedTP != null) {
            tpIn.Play();
			connectedTP.tpOut.Play(true);
			// Setting the partner's timer too stops the arriving body from triggering an immediate
			// return trip.
			connectedTP.reEnterTimer = 1f;
            reEnterTimer = 1f;
            other.rigidbody.velocity = Vector3.zero;
            other.rigidbody.angularVelocity = Vector3.zero;
            other.transform.position = connectedTP.transform.position + Vector3.up*0.5f;
        }
    }
}
