/*
 * Shared names and tuning values: scene names, layer and tag names, Animator state hashes,
 * Resources prefab paths, object names, an item id and difficulty-dependent gameplay tables. The
 * string and int entries are const, so their values are compiled into the code that uses them. The
 * gameplay values are static fields and arrays that can be changed while the game runs. Most
 * tables hold five values, the same count as the non-empty level keys in difficultyString.
 */
using System;
using UnityEngine;

public static class Constants
{	
	// Scene Name
	public const string sceneLogin                    = "SceneLogin";
	public const string sceneLobby                    = "SceneLobby";
	public const string sceneStage                    = "SceneStage";
	public const string sceneGame                     = "SceneGame";
	public const string sceneGameBase                 = "SceneGameBase";
	public const string sceneMainBuilding1            = "SceneMainBuilding1";
	public const string sceneMainBuilding2            = "SceneMainBuilding2";
	public const string sceneNewBuilding              = "SceneNewBuilding";
	public const string sceneHall                     = "SceneHall";
	public const string sceneMaze                     = "SceneMaze";
	public const string sceneMainLoabby				= "SceneMainLobby";
	public const string sceneEnding					= "WhiteDayEndingScene";
	
	public const string sceneCinemaMainBuilding1      = "CinemaMainBuilding1";
	public const string sceneCinemaMainBuilding2      = "CinemaMainBuilding2";
	public const string sceneCinemaNewBuilding        = "CinemaNewBuilding";
	public const string sceneCinemaHall               = "CinemaHall";
	public const string sceneCinemaMaze               = "CinemaMaze";
	public const string sceneCinemaOpenning			= "CinemaSchoolBack";
	public const string sceneCinemaIntro				= "CinemaSchoolNight";
	public const string sceneCinemaEnding				= "CinemaSchoolFront";
	
	public const string sceneSchoolBack               = "Scene_School_back";
	public const string sceneSchoolFront              = "Scene_School_front";
	public const string sceneSchoolNight              = "Scene_School_night";
	
	// Layer
	public const string layerIgnoreRaycast            = "Ignore Raycast";
	public const string layerPlayer                   = "Player";
	public const string layerCharacter                = "Character";
	public const string layerHeeMin                   = "HeeMin";
	public const string layerJiHyeon                  = "JiHyeon";
	public const string layerSungA                    = "SungA";
	public const string layerSoYoung                  = "SoYoung";
	public const string layerBonGu                    = "BonGu";
	public const string layerDalSu                    = "DalSu";
	public const string layerGhost                    = "Ghost";
	public const string layerItem                     = "Item";
	public const string layerEventTrigger             = "EventTrigger";
	public const string layerMoveCollision            = "MoveCollision";
	public const string layerTouchCollision           = "TouchCollision";
	public const string layerTransparentCollision     = "TransparentCollision";
	
	// Tag
	public const string tagUntagged                   = "Untagged";
	public const string tagPlayer                     = "Player";
	public const string tagNonPlayer                  = "NonPlayer";
	public const string tagEnemy                      = "Enemy";
	public const string tagEventTrigger               = "EventTrigger";
	public const string tagDragObject                 = "DragObject";
	public const string tagLightController            = "LightController";
	public const string tagWayPoint                   = "WayPoint";
	
	// Animator State hash values
	public const int idleStateHash                    = 2081823275;
	public const int walkStateHash                    = 765711723;
	public const int runStateHash                     = 1748754976;
	public const int cinemaStateHash                  = -1999835543;
	public const int attack01StateHash                = 1331344109;
	public const int attack02StateHash                = -699145385;
	public const int attack03StateHash                = -1588276287;
	

	// Prefab Path
	public const string prefabHeeMin					= "Prefabs/Characters/HeeMin";
	public const string prefabSungA					= "Prefabs/Characters/SungA";
	public const string prefabJiHyeon					= "Prefabs/Characters/JiHyeon";
	public const string prefabSoYoung					= "Prefabs/Characters/JiHyeon";
	public const string prefabBonGu					= "Prefabs/Enemies/BonGu";
	public const string prefabDalsu					= "Prefabs/Enemies/BonGu";
	public const string prefabGhost					= "Prefabs/Enemies/Ghost";
	
	// Effect Prefab
	public const string prefabIndicator				= "Prefabs/Game/Indicator";

	// UI
	public const string uiScreenFader					= "/ScreenFader";
	
	// Object Name(s)
	public const string objPlayer						= "Player";
	public const string objSungA						= "SungA";
	public const string objJiHyeon					= "JiHyeon";

	// Item
	public const int itemMagicPen						= 40040;
	
	/// <summary>
	/// Static rather than const, so it can be changed at runtime.
	/// </summary>
	public static float touchDistance              = 2.1f; //interact distance
	/// <summary>
	/// Every five-entry table below must be read with an index from 0 to 4; a larger one throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static float[] damageModFactor          = new float[]{0.5f, 0.75f, 1f, 1.5f, 2.0f};
	/// <summary>
	/// These values are negative while breathRecoverFactor's are positive, and their size grows
	/// with the index.
	/// </summary>
	public static float[] breathConsumeFactor      = new float[]{-1f, -1.65f, -2.5f, -3.5f, -4.0f};
	public static float[] breathRecoverFactor      = new float[]{5.0f, 3, 2.7f, 2.5f, 2.5f}; //recover : normal scale
	
	public static float[] securityGuardAggroPntFactor    = new float[]{0.2f, 1.0f, 2.5f, 4.0f, 8.0f};
	/// <summary>
	/// The values stay at 5.0 for three entries, then drop to 4 and 0.35.
	/// </summary>
	public static float[] securityGuardVisibilityDropFactor = new float[]{5.0f, 5.0f, 5.0f, 4f , 0.35f};

	/// <summary>
	/// In every column close is less than near, which is less than far; near is 0.7 times far, as
	/// in 21.5 × 0.7 = 15.05.
	/// </summary>
	public static float[] securityGuardCloseDistance = new float[]{4.9f, 6.2f,  7.35f, 8.33f, 10.5f};
	public static float[] securityGuardNearDistance = new float[]{7.0f, 8.75f, 10.5f,  11.9f,  15.05f};
	public static float[] securityGuardFarDistance = new float[]{ 10.0f, 12.5f, 15f,    17f,    21.5f};
	public static float[] securityGuardAudibleDistance = new float[]{7.5f, 7.5f, 10f, 12f, 15f};

	public static int[] securityGuardRandomZoneClearingFactor = new int[]{5,  20,  50,  75,  95};
	
	/// <summary>
	/// Mathf.Infinity in the first two entries means no finite elapsed time ever reaches the
	/// cooldown, so it never expires at those indices.
	/// </summary>
	public static float[] womanHeadCooltime = new float[]{Mathf.Infinity, Mathf.Infinity, 1080f,  540f,   420f};
	/// <summary>
	/// The treeMan, bigBaby, hall and maze tables hold the same values but are separate arrays, so
	/// changing one at runtime leaves the others alone.
	/// </summary>
	public static float[] treeManTimeAttack = new float[]{1200f,  900f,  600f,  480f,  270f};
	public static float[] bigBabyTimeAttack = new float[]{1200f,  900f,  600f,  480f,  270f};
	public static float[] mirroredManTimeAttack = new float[]{300f,  240f,  180f,  120f,  60f};
	public static float[] hallTimeAttack = new float[]{1200f,  900f,  600f,  480f,  270f};
	public static float[] mazeTimeAttack = new float[]{1200f,  900f,  600f,  480f,  270f};
	
	/// <summary>
	/// These two QTE tables rise with the index, while faceFishBabyQteTime falls from 10 to 2.5.
	/// </summary>
	public static float[] treeManQteTime = new float[]{1f, 2f, 3.0f, 4.0f, 5.0f};
	public static float[] bigBabyQteTime = new float[]{1f, 2f, 3.0f, 4.0f, 5.0f};
	public static float[] faceFishBabyQteTime = new float[]{10.0f, 7.0f, 5.0f, 3.0f, 2.5f};

	
	/// <summary>
	/// Nine entries indexed as in the trailing note; endingName uses the same indices, so the two
	/// arrays must grow together.
	/// </summary>
	public static int[] endingPoint  = new int[]{0, 520, 120, 140, 510, 130, 500, 110, 100};	//0:unknown, 1:HappyEnding, 2:Ending-BestFriend, 3:Ending-BestFriend-Spot, 4:Ending-HateUser, 5:Ending-HateUser-Spot, 6:Ending-Murderer, 7:Ending-Murderer-Spot, 8:Ending-bad
	/// <summary>
	/// Index 0 is empty; if these keys go through DefaultStringManager.GetString, an empty key
	/// returns an empty string without a lookup.
	/// </summary>
	public static string[] endingName = new string[] { string.Empty, "NOTICE_ENDING_NAME_01", "NOTICE_ENDING_NAME_02", "NOTICE_ENDING_NAME_03",
															 "NOTICE_ENDING_NAME_04", "NOTICE_ENDING_NAME_05", "NOTICE_ENDING_NAME_06", 
															 "NOTICE_ENDING_NAME_07", "NOTICE_ENDING_NAME_08" };

											 
	/// <summary>
	/// Index 0 is empty, so the five level keys sit at indices 1 to 5, whereas the five-value
	/// tables above use indices 0 to 4.
	/// </summary>
	public static string[] difficultyString  = new string[]{string.Empty, "LEVEL_VERY_EASY", "LEVEL_EASY", "LEVEL_NORMAL", "LEVEL_HARD", "LEVEL_VERY_HARD"};
}
