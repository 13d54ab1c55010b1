using UnityEngine;
using System;
#if UNITY_5 || UNITY_2017_1_OR_NEWER
using UnityEngine.SceneManagement;
#endif
using UnityEngine.EventSystems;
using UnityEngine.Events;


public static class GameHelper {

	static Vector3 vectorBuffer;

	/// <summary>
	/// 리소스에 있는 프리팹을 기반으로 오브젝트를 생성해낸다
	/// </summary>
	/// <param name="prefabName">프리팹 명</param>
	/// <param name="position">생성 좌표</param>
	/// <param name="rotation">생성 회전값</param>
	/// <returns>생성된 오브젝트 또는 실패시 null</returns>
	public static GameObject CreateObjectFromPrefab(string prefabName, Vector3 position, Quaternion rotation) {
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) {
			return null;
		}
		
		GameObject createdObject = UnityEngine.Object.Instantiate(prefab, position, rotation);
		return createdObject;
	}

	public static GameObject HardFindGameObject(string parent, string name, bool findInChildren) {
		GameObject root = GameObject.Find(parent);
		if (root == null) return null;

		foreach(Transform child in root.transform) {
			if (child.gameObject.name == name) {
				return child.gameObject;
			}

			if (findInChildren == true) {
				GameObject findObject = HardFindGameObject(child.gameObject, name, findInChildren);
				if (findObject != null) return findObject;
			}
		}
		return null;
	}

	public static GameObject HardFindGameObject(GameObject parent, string name, bool findInChildren) {
		if (parent == null) return null;
		
		foreach(Transform child in parent.transform) {
			if (child.gameObject.name == name) {
				return child.gameObject;
			}
			
			if (findInChildren == true) {
				GameObject findObject = HardFindGameObject(child.gameObject, name, findInChildren);
				if (findObject != null) return findObject;
			}
		}
		return null;
	}

	/// <summary>
	/// 문자열을 정수로 변환
	/// </summary>
	/// <param name="value">int형으로 변환할 문자열</param>
	/// <returns>변환된 정수</returns>
	public static int ToInt(string value) {
		int ret = 0;
		try {
			ret = Convert.ToInt32(value);
		}
		catch(FormatException) { }
		catch(OverflowException) { }
		return ret;
	}

	/// <summary>
	/// 문자열을 실수로 변환
	/// </summary>
	/// <param name="value">float형으로 변환할 문자열</param>
	/// <returns>변환된 실수</returns>
	public static float ToFloat(string value) {
		float ret = 0f;
		try {
			ret = Convert.ToSingle(value);
		}
		catch(FormatException) { }
		catch(OverflowException) { }
		return ret;
	}

	public static Vector3 ProjectPlaneXZ(Vector3 vec) {
		vec.y = 0;
		return vec;
	}

	public static Vector3 NormalizeToPlaneXZ(Vector3 vec) {
		vectorBuffer = vec;
		vectorBuffer.y = 0;
		vectorBuffer.Normalize();
		return vectorBuffer;
	}

	public static void AddEventTriggerListener(UnityEngine.EventSystems.EventTrigger eventTrigger, UnityEngine.EventSystems.EventTriggerType eventTriggerType, UnityAction<BaseEventData> eventAction)
	{
		UnityEngine.EventSystems.EventTrigger.TriggerEvent trigger = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
		trigger.AddListener(eventData => { eventAction.Invoke(eventData); });
		UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry {callback = trigger, eventID = eventTriggerType};
		eventTrigger.triggers.Add(entry); 
	}

	// map 이름을 string으로 반환
	public static string GetMapTypeString(MapType mapType) {
		switch (mapType) {
		case MapType.MainBuilding1:
			{
				return Global.strings.GetString("MAP_MAINBUILDING1");	// 본관 1층
			}
		case MapType.MainBuilding2:
			{
				return Global.strings.GetString("MAP_MAINBUILDING2");	// 본관 2층
			}
		case MapType.NewBuilding:
			{
				return Global.strings.GetString("MAP_NEWBUILDING");	// 신관
			}
		case MapType.Hall:
			{
				return Global.strings.GetString("MAP_HALL");	// 강당
			}
		case MapType.Maze:
			{
				return Global.strings.GetString("MAP_MAZE");	// 미로
			}
		case MapType.Ending:
			{
				return Global.strings.GetString("UI_CHECKPOINT_ENDING");	// 엔딩
			}
		}
		return string.Empty;
	}

	// map 아이디를 반환
	public static MapType GetCurrentMapID() {
		// find로 구별 
		if(GameObject.Find("/MainBuilding1"))
			return MapType.MainBuilding1;
		if(GameObject.Find("/MainBuilding2"))
			return MapType.MainBuilding2;
		if(GameObject.Find("/NewBuilding"))
			return MapType.NewBuilding;
		if(GameObject.Find("/Hall"))
			return MapType.Hall;
		if(GameObject.Find("/Maze"))
			return MapType.Maze;

		if(GameObject.Find("/Openning")) {
			Global.playerInfo.mapID = MapType.Openning;
		}
		else if(GameObject.Find("/Intro")) {
			Global.playerInfo.mapID = MapType.Intro;
		}
		else if(GameObject.Find("/Ending")) {
			Global.playerInfo.mapID = MapType.Ending;
		}

		return MapType.None;
	}

	// map enum을 이용해 컷씬 string으로 반환
	public static string GetMapSceneName(MapType mapType) {
		switch (mapType) 
		{
			case MapType.MainBuilding1:
				return "SceneMainBuilding1";
			case MapType.MainBuilding2:
				return "SceneMainBuilding2";
			case MapType.NewBuilding:
				return "SceneNewBuilding";
			case MapType.Hall:
				return "SceneHall";
			case MapType.Maze:
				return "SceneMaze";
			case MapType.Ending:
				return "WhiteDayEndingScene";
			default:
				return string.Empty;
		}
	}

	// map Scene이름을 실제 맵 enum으로 반환
	public static MapType GetMapSceneID(string mapName) {
		if(mapName == "SceneMainBuilding1")
			return MapType.MainBuilding1;
		else if(mapName == "SceneMainBuilding2")
			return MapType.MainBuilding2;
		else if(mapName == "SceneNewBuilding")
			return MapType.NewBuilding;
		else if(mapName == "SceneHall")
			return MapType.Hall;
		else if(mapName == "SceneMaze")
			return MapType.Maze;
		else if(mapName == "WhiteDayEndingScene")
			return MapType.Ending;

		return MapType.None;
	}

	// 인트로씬 출력시 map enum을 이용해 컷씬 string으로 반환 
	public static string GetCinemaSceneName(MapType mapType) {
        switch (mapType) {
        case MapType.MainBuilding1: return "CinemaMainBuilding1";
            case MapType.MainBuilding2: return "CinemaMainBuilding2";
            case MapType.NewBuilding: return "CinemaNewBuilding";
            case MapType.Hall: return "CinemaHall";
            case MapType.Maze: return "CinemaMaze";
            case MapType.Openning: return "CinemaSchoolBack";
            case MapType.Intro: return "CinemaSchoolNight";
            case MapType.Ending: return "CinemaSchoolFront";
        }
		return string.Empty;
	}

	// 몬스터 이름으로 인덱스 값 찾기
	public static GhostType GetGhostIndex(string ghostName) {
		for(int idx = 0; idx < 21; ++idx) {
			if(ghostName == Enum.GetName(typeof(GhostType), idx)) {
				return (GhostType)idx;
			}
		}
		return GhostType.None;
	}

	// 현재 위치에서의 층 반환
	public static int GetCurrentFloor(Vector3 position) {
        if (position.y > 8.9f) {
			return 4;	// 옥상
        } else if (position.y > 5.9f) {
			return 3;	// 3층
        } else if (position.y > 2.9f) {
			return 2;	// 2층
        } else if (position.y > -10f) {
			return 1;	// 1층
		}
		else {
			return 0;   // 지하
		}
	}

	// 제곱 계산
	public static float Pow2(float val) {
		return val * val;
	}

	// 부호 유지한 제곱 계산
	public static float Pow2Sign(float val) {
		return val * val * Mathf.Sign(val);
	}

	public static float Pow3(float val) {
		return val * val * val;
	}

	public static GameObject[] GetRootObjects() {
		var rootList = new System.Collections.Generic.List<GameObject>(); 
		foreach (Transform go in UnityEngine.Object.FindObjectsOfType<Transform>()) {
			if (go.parent == null) {
				rootList.Add(go.gameObject);
			}
		}
		return rootList.ToArray(); 
	} 

	public static string GetScenarioSpriteString(MapType mapType) {
        switch (mapType) {
        case MapType.MainBuilding1: return "ImgSaveSlotMap1";
            case MapType.MainBuilding2: return "ImgSaveSlotMap2";
            case MapType.NewBuilding: return "ImgSaveSlotMap3";
            case MapType.Hall: return "ImgSaveSlotMap4";
        }
		return Global.strings.GetString("unknown");
	}

	public static string GetLevelString(LevelofDifficulty level) {
		switch (level){
			case LevelofDifficulty.VeryEasy:{
				return Global.strings.GetString("VERY_EASY");
			}
			case LevelofDifficulty.Easy:{
				return Global.strings.GetString("EASY");
			}
			case LevelofDifficulty.Normal:{
				return Global.strings.GetString("NORMAL");
			}
			case LevelofDifficulty.Hard:{
				return Global.strings.GetString("HARD");
			}
			case LevelofDifficulty.VeryHard:{
				return Global.strings.GetString("VERY_HARD");
			}
		}
		return Global.strings.GetString("unknown");
	}
}
