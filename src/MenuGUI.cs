/*
 * Declares serializable groupings of NGUI widgets and scene objects for the menu screens, so their
 * fields can be set in the Unity Inspector. These cover player level entries, editor level rows,
 * daily reward days, group and invite panels, and shop items. MenuGUI gathers these together with
 * the labels, windows, grids and prefabs of each menu screen. Apart from the EditorMenuLevel
 * constructor, these types hold only data and run no logic.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UserLevel
{
	public GameObject go;
	public UILabel levelName;
	public int levelIndex;
	public UILabel stars;
	public UISprite gold;
}



[System.Serializable]
public class EditorMenuLevel
{
	public GameObject rootObject;
	public UILabel levelNameLabel;
	public UIButton edit;
	public UIButton release;
	public UIButton play;
	public GameObject networkIcon;

	/// <summary>
	/// Only the root is set here; the label, the buttons and the network icon stay null until
	/// something assigns them.
	/// </summary>
	public EditorMenuLevel(GameObject root)
	{
		rootObject = root;
	}

}

[System.Serializable]
public class DailyDay
{
	public UILabel time;
	public GameObject dailyPrize;
}

[System.Serializable]
public class Daily
{
	public GameObject gui;
	public string dailyData;
	public UISlider slider;
	public int[] dailyTimes;
	/// <summary>
	/// The initializer only sizes the array to five slots; in code, each slot starts as null.
	/// </summary>
	public DailyDay[] days = new DailyDay[5];
}

[System.Serializable]
public class GroupMember
{
	public TweenScale gui;
	public int group = 0;
}

[System.Serializable]
public class InviteFriends
{
	public TweenScale gui;
	public UISlider slider;
	public UILabel sliderValue;
	public int friendsCount;
}

[System.Serializable]
public class CustomItem
{
	public GameObject mainObject;
	public GameObject priceObject;
	public GameObject bougthObject;
	public GameObject assignedObject;
	public int price;
}

/// <summary>
/// MenuGUI is a plain serializable class, not a component, so it cannot be attached to a GameObject
/// by itself. Its fields are filled through whichever component declares a field of this type.
/// </summary>
[System.Serializable]
public class MenuGUI
{

	public UISprite onlineSprite;
	public UILabel onlineCount;
	public GroupMember groupMember;
	public InviteFriends inviteFriends;
	public Daily daily;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject playerinGridPrefab;
	public GameObject inviteFriendsPrefab;

	public TweenAlpha mainPanelAlpha;
	public TweenAlpha banAlpha;
	public UILabel banReason;


	public UILabel pointsLabel;
	public UILabel starsLabel;
	public UILabel energyLabel;
	public UILabel energyCheckLabel;
	public UISlider energySlider;
	public UILabel goldLabel;


	public GameObject shopObject;

	/// <summary>
	/// Starts at 0; it is meant to be read alongside shopWindows, which holds one object per entry.
	/// </summary>
	public int currentShopType = 0;

	public GameObject[] shopWindows;
	public UILabel goldText;
	public BoxCollider[] blockGroups;
	public GameObject[] alreadyBuy;
	/// <summary>
	/// Each array holds the CustomItem entries for one item category, and each entry carries its
	/// own price and state objects.
	/// </summary>
	public CustomItem[] paperBall;
	public CustomItem[] woodBall;
	public CustomItem[] stoneBall;
	public CustomItem[] hats;

	public GameObject loadingItems;

	public GameObject reallyBuy;
	public UILabel reallyBuyPrice;

	public GameObject editorWindow;
	public UIGrid gridForLevelsInEditor;
	public GameObject myLevelInGridPrefab;

	/// <summary>
	/// Holds one EditorMenuLevel per row in gridForLevelsInEditor; the list is empty until rows are
	/// added.
	/// </summary>
	public List<EditorMenuLevel> levelsInGrid;

	public GameObject settingsWindow;
	public UIToggle ssaoEffect;
	public UIPopupList qualityPopup;

	public GameObject scenarioWindow;
	public GameObject energy;
	public GameObject[] tutorial;

	public GameObject loadingLevelsobject;
	public GameObject levelsLayer;
	public GameObject levelsWindow;
	public UILabel currentPageLabel;
	/// <summary>
	/// page and lastPage both start at 0 unless set in the Inspector.
	/// </summary>
	public int page;
	public int lastPage;

	public GameObject highscoreObject;
	public GameObject highscoreLayer;
	public GameObject loadingHighscore;
	public int gamerOfBuilders = 0;
	public bool seasons = false;
	public UILabel seasonTimeLast;
	public GameObject highscorePlayerPrefab;
	public UIGrid recordsGrid;
	public UIScrollView recordScroll;
	/// <summary>
	/// Starts false, like seasons, and stays so unless it is set.
	/// </summary>
	public bool readyToOpenPage = false;

	public GameObject playerPageobject;
	public GameObject playerPageLayer;
	public GameObject loadingPlayerPage;
	public UILabel pageName;
	public UILabel pagePoints;
	public UILabel pageStars;
	public UILabel levelsCount;
	public UIGrid pageLevelsGrid;
	public GameObject pageLevelsPrefab;

	public GameObject[] scenarioCompletes;

	public GameObject userLevelInGridPrefab;
	public UIGrid userLevelsGrid;
	public GameObject userLevelsButton;
	public GameObject editorButton;
	public GameObject seasonsButton;
	public GameObject googlePlayButton;
	public UIToggle everyplayToggle;

	public UILabel joys;
}
