/*
 * Serializable holder of references to the level editor's UI widgets, windows and tweens, with no
 * behaviour of its own. Clouds reads whether levelEditorGUILayer is active to pause cloud
 * emission.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelEditorGUI {
	
	public GameObject comfirmationWindow;
	
	public UIToggle editorMode;
	
	public GameObject newLevelName;
	public UILabel newLevelNamelabel;
	
	public TweenAlpha helpAfterNewLevel;
	
	public GameObject levelEditorGUILayer;
	
	public UISlider priceSlider;
	
	public UILabel priceLabel;
	
	public TweenScale blockListTween;
	
	public UISprite currentSelectedSprite; 
	
	public UIInput levelName;
	
	/// <summary>
	/// Starts at zero, the first group.
	/// </summary>
	public int selectedGroup = 0;
	
	public GameObject loadingWindow;
	public UISlider loadingSlider;
	
	public TweenScale[] blockGroups;
	
	/// <summary>
	/// Each donate group pairs its item colliders with one warning object.
	/// </summary>
	public BoxCollider[] donateGroup1Items;
	public GameObject donateGroup1Warning;
	
	public BoxCollider[] donateGroup2Items;
	public GameObject donateGroup2Warning;

    public TweenAlpha saved;
    public TweenAlpha neGold;
    public GameObject toShopWindow;
    public TweenAlpha goodLevelsLabel;
    public GameObject[] joysticks;
    public GameObject editorButtons;
	
	public GameObject helpOverview;
}
