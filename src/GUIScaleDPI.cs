using UnityEngine;

public class GUIScaleDPI : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
		// The editor's reported dpi is skipped, and so is a dpi of 0 that a platform gives when it
		// cannot tell, keeping the UIRoot's configured size.
		if (Application.isEditor || Screen.dpi == 0)
			return;
		
		UIRoot root = GetComponent<UIRoot>();
		
		float width = Screen.width / Screen.dpi;
		float height = Screen.height / Screen.dpi;
		
		// Physical diagonal in inches with ten percent added, floored at 5.
		float diagonal = Mathf.Sqrt(width*width+height*height)*1.1f;
		
		if (diagonal < 5)
			diagonal = 5;
			
		// Scales a 800x450 base; a 10 inch diagonal gives 1600x900.
		root.manualWidth = (int)(800 * diagonal / 5);
		root.manualHeight = (int)(450 * diagonal / 5);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
