/*
 * Turns shadows off below quality level 2, otherwise uses hard shadows.
 */
using UnityEngine;

public class LightController : MonoBehaviour 
{
	void Start () 
	{
		if(QualitySettings.GetQualityLevel() < 2)
		{
			light.shadows = LightShadows.None;
		}
		else
		{
			light.shadows = LightShadows.Hard;
		}
	}
	

}
