using UnityEngine;

/// <summary>
/// Where a run starts; editorMode is set on the editor's preview, which is no start.
/// </summary>
public class StartBlock : MonoBehaviour {
	public bool editorMode;
}
