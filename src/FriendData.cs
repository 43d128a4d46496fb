/*
 * Holds a friend's id, name, photo, points and stars alongside the grid row widgets that display
 * them.
 */
using UnityEngine;
[System.Serializable]
public class FriendData {
	public int id;
	public string name;
	public string photoUrl;
	public Texture2D photo;
	public int points, stars;

	public GameObject inGridObject;
	public UILabel inGridName;
	public UITexture inGridPhoto;
	public UILabel inGridPoints;
	public UILabel inGridStars;
	public FriendData(int index){
		id = index;
	}
}
