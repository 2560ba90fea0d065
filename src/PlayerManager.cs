/*
 * Spawns one player per spawn point when the scene wakes and keeps them in a list in spawner
 * order. It counts spawn and ready notifications against that total, and PlayerSpawned tells
 * LevelManager when the last expected player has reported; Reset and KillPlayers act on each
 * listed player.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour {
	public static PlayerManager Instance; 

	public PlayerSpawner[] spawnPoints;
	public GameObject tealPlayer;
	public GameObject orangePlayer;

	int playerSpawnedCount,
		playerReadyCount,
		totalPlayersCount;
	List<PlayerController> players = new List<PlayerController>();
	public List<PlayerController> Players{
		get{ return players; }
	}

	/// <summary>
	/// Registers the single instance. A second manager destroys its own object at once and returns
	/// before spawning anything.
	/// </summary>
	void Awake(){
		if(PlayerManager.Instance){
			Debug.LogError("TWO PLAYER MANAGERS SITTING IN A TREE");
			DestroyImmediate (this.gameObject); 
			return;
		}
		else {
			PlayerManager.Instance = this; 
		}
		playerSpawnedCount = 0;
		playerReadyCount = 0;
		totalPlayersCount = 0;

		foreach(PlayerSpawner spawner in spawnPoints){
			// Starts as the teal prefab, so a spawner of any other colour still spawns a teal
			// player after the warning.
			GameObject prefabPlayer = tealPlayer;
			switch(spawner.eColourType){
			case GameGlobals.ColourType.Teal:
				prefabPlayer = tealPlayer;
				break;
			case GameGlobals.ColourType.Orange:
				prefabPlayer = orangePlayer;
				break;
			default:
				Debug.LogWarning( "PLAYER SPAWNER OF A NON_PLAYER COLOUR" );
				break;
			}
			GameObject gameObj = Instantiate(prefabPlayer, spawner.transform.position, spawner.transform.rotation);
			gameObj.transform.SetParent (this.transform);
			// The index is the spawner's position in spawnPoints, e.g. the third spawner gets
			// index 2. Reset relies on players and spawnPoints sharing this order to return each
			// player to its own spawner.
			gameObj.GetComponent<PlayerController> ().SetIndex (totalPlayersCount);
			totalPlayersCount++;

			spawner.gameObject.SetActive(false);
			players.Add (gameObj.GetComponent<PlayerController> ());
		
			Debug.Log( "Spawned a " + spawner.eColourType + " player (index " + (totalPlayersCount - 1) + ")" );
		}
	}

	void Update(){
	}

	public void Reset(){
		int i = 0;
		foreach(PlayerController p in players){
			p.ResetPlayer(spawnPoints[i].GetPosition());
			i++;
		}
	}

	public void PlayerSpawned(){
		playerSpawnedCount++;
		// Uses an equality test, so LevelManager is told only when the count reaches the total
		// from Awake; calls past that do nothing more.
		if(playerSpawnedCount == totalPlayersCount){
			LevelManager.Instance.AllPlayersSpawned();
		}
	}

	public void PlayerReady(){
		playerReadyCount++;
		if(playerReadyCount == totalPlayersCount){
			Debug.Log("AllPlayersReady (" + playerReadyCount + " players)");
		}
	}

	public void KillPlayers()
	{
		foreach(PlayerController p in players){
			p.KillPlayer ();
		}
	}
}
