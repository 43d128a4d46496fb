/*
 * Steps a shared material's texture offset through a 4 by 4 grid every 0.04 seconds; the row
 * advances once every four steps.
 */
using UnityEngine;

public class LightingBall : MonoBehaviour 
{
	float timer;
	int x;
	float y;

	void Start () 
	{
	
	}

	void Update () 
	{
		if(timer < 0)
		{
			timer = 0.04f;

			x ++;

			if(x >= 4)
			{
				x = 0;
			}

			y += 1/4.0f;

			int currentY = (int)y;

			if(y >= 4)
			{
				y = 0;
			}

			renderer.sharedMaterial.SetTextureOffset("_Texture", new Vector2(x / 4.0f, currentY / 4.0f));


		}

		timer -= Time.deltaTime;
	}
}
