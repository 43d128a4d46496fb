/*
 * One records entry: player id, name, score and the grid object showing it.
 */
using UnityEngine;
[System.Serializable]
public class RecordsData {
	public int playerId, score;
	public string playerName;
	public GameObject inGridObject;
	public RecordsData(int id, string name, int sc){
		playerId = id;
		playerName = name;
		score = sc;
	}
}
