/*
 * Inspector tool for viewing and editing the saved game data under the "data" key. ReadData loads
 * that data and unpacks its bitfields into binary strings, flag enums and parallel level lists.
 * InjectData packs those fields back and saves them, and DeleteData clears the key. InjectData
 * writes every listed field from the inspector values, so calling ReadData first keeps untouched
 * values intact.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataTester : MonoBehaviour {

	[Header ("Tiles (Bynary)")]
	[SerializeField]
	string tilesWhite;
	[SerializeField]
	string tilesBlack;

	[Header ("Pieces  (Bynary)")]
	[SerializeField]
	string pieces;

	[Header ("Game")]
	[SerializeField]
	bool animateNewLevel;

	[Header ("Tutorials")]
	[EnumFlag("Tutors")]
	public Tutorials _tutors;

	[Header ("Game Bools")]
	[EnumFlag("Gamebools_01")]
	public GameBools01 _bools01;

	[Header ("Skins")]
	[EnumFlag("Skins Aquired")]
	public SkinID _skins;
	public SkinID _activeSkin;

	[Header ("Pages")]
	[EnumFlag("Pages Found")]
	public DiaryPageID _pages;


	[Header ("Levels")]
	[SerializeField]
	List <int> levelID;
	[SerializeField]
	List <LevelData> levelData;

	[Header ("Game Data")]
	[SerializeField]
	GameData gameData;
	
	public void ReadData ()
	{

		gameData = SaveLoad.Load<GameData> ("data");

		// TILEMAP
		// Pieces
		uint val = gameData.pieces;
		// The value is widened to long to use the base-2 Convert overload; for example, 5 becomes
		// "101", with no leading zeros.
		pieces = System.Convert.ToString ( (long) val, 2 );

		// TILES
		// Black
		val = gameData.tiles_b;
		tilesBlack = System.Convert.ToString ( (long) val, 2 );

		val = gameData.tiles_w;
		tilesWhite = System.Convert.ToString ( (long) val, 2 );

		// Level
		animateNewLevel = gameData.newLv;
		levelID.Clear ();
		levelData.Clear ();

		// The levels map is flattened into two lists kept index-aligned so the inspector can edit
		// them.
		foreach( KeyValuePair<int, LevelData> entry in gameData.levels )
		{
			levelID.Add( entry.Key );
			levelData.Add( entry.Value );
		}

		_bools01 = (GameBools01) gameData.gamebools_01;
		_skins = (SkinID) gameData.skins;
		_activeSkin = (SkinID) gameData.activeSkin;
		_tutors = (Tutorials) gameData.tutors;
		_pages = (DiaryPageID) gameData.drPag;

		Debug.Log ("GameDataTester: Data loaded.");
	}

	public void InjectData ()
	{
		// Tiles

		// White
		uint val = System.Convert.ToUInt32 ( tilesWhite, 2 );
		gameData.tiles_w = val;


		// Black
		val = System.Convert.ToUInt32 ( tilesBlack, 2 );
		gameData.tiles_b = val;
		// Pieces
		val = System.Convert.ToUInt32 ( pieces, 2 );
		gameData.pieces = val;

		// Game
		gameData.newLv = animateNewLevel;

		gameData.levels.Clear ();
		// Pairs levelID[i] with levelData[i], so levelData needs at least as many entries as
		// levelID.
		for (int i = 0; i < levelID.Count; i++)
		{
			gameData.levels.Add ( levelID[i], levelData[i]);
		}

		gameData.gamebools_01 = (uint) _bools01;
		gameData.skins = (uint) _skins;
		gameData.activeSkin = (uint) _activeSkin;
		gameData.tutors = (uint) _tutors;
		gameData.drPag = (uint) _pages;


		SaveLoad.Save<GameData> ( gameData, "data" );

		Debug.Log ("GameDataTester: Data saved.");
	}

	public void DeleteData ()
	{
		SaveLoad.Clear ("data");
		Debug.Log ("GameDataTester: Data deleted.");
	}
}
