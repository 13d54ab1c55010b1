using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A track keeps its keys in _keys and the actions built from them in _caches. Most lookups below
/// scan linearly, and several of them assume _keys is sorted by frame.
/// </summary>
[System.Serializable]
public class GOTrack : ScriptableObject
{
	//액터의 인덱스
    [SerializeField]
    private int _actor_index;
    public int actor_index
    {
        get { return _actor_index; }
        set { _actor_index = value; }
    }

    //트랙의 ID
    public int _id;
    //트랙의 이름
    public string _name;
    //트랙이 속한 테이크가 무엇인지 알려주는 변수
    public GOTake _parent_take;

    //트랙에는 여러가지 키가 있다. (트랜스폼, 조명, 배우, 연출)
    public List<GOKey> _keys = new List<GOKey>();
    public List<GOAction> _caches = new List<GOAction>();
    //그리고 트랙은 폴드 아우트 되어있다는 변수?
    public bool _fold_out = true;

    //트랙에 인덱스에 따라 이름을 설정해주는 함수
    public void set_name(int index)
    {
        // Sets the Unity object name, not _name, so index 0 gives "TRACK #1".
        name = "TRACK #" + (index + 1);
    }
    //트랙의 이름을 설정해주는 함수
    public void set_name(string name)
    {
		_name = name;
    }

    //프레임에 키가 있는지 확인하는 함수
    public bool has_key_on_frame(int frame)
    {
        foreach (GOKey key in _keys)
        {
            if (key._frame == frame) return true;
        }
        return false;
    }

    //트랙에 기즈모 그리는 함수
    public virtual void drawGizmos(float gizmo_size)
    {
    }

    //프레임 미리보기
    public virtual void previewFrame(float frame, GOTrack extraTrack = null)
    {
    }

    //https://forum.unity.com/threads/override-virtual-getter-setter-inside-derived-class.564662/
    public virtual void updateCache()
    {

    }
    public virtual string getTrackType()
    {
        return "Unknown";
    }
    public GOKey get_key_on_frame(int frame)
    {
        foreach (GOKey key in _keys)
        {
            if (key._frame == frame)
            {
                return key;
            }
        }
        // Never returns null. When no key sits on the frame, a fresh key that is not in _keys
        // comes back, so test with has_key_on_frame first.
        return new GOKey();
    }

    public void sort_keys()
    {
        _keys.Sort((GOKey c, GOKey d) => c._frame.CompareTo(d._frame));
    }

    //특정한 프레임 키 삭제하기
    public void delete_key_on_frame(int frame)
    {
        for (int i = 0; i < _keys.Count; i++)
        {
            if (_keys[i]._frame == frame)
            {
                _keys[i].destroy();
                _keys.RemoveAt(i);
                i -= 1;
            }
        }
    }

    //중복된 키 삭제하기
    public void delete_duplicate_keys()
    {
        // Sorting puts equal frames next to each other, so comparing with the previous kept frame
        // is enough.
        sort_keys();
        int last_frame = -1;
        for (int i = 0; i < _keys.Count; i++)
        {
            if (_keys[i]._frame == last_frame)
            {
                _keys[i].destroy();
                _keys.RemoveAt(i);
                // Step back so the element that moved into slot i after RemoveAt is also checked.
                i -= 1;
            }
            else
            {
                last_frame = _keys[i]._frame;
            }
        }
    }

    //모든 키 삭제
    public void delete_all_keys()
    {
        foreach (GOKey key in _keys)
        {
            key.destroy();
        }
        _keys.Clear();
        destroy_cache();
        _caches = new List<GOAction>();
    }

    //프레임 이후의 키 모두 삭제
    public void deleteKeysAfter(int frame)
    {
        for (int i = 0; i < _keys.Count; i++)
        {
            if (_keys[i]._frame > frame)
            {
                _keys[i].destroy();
                _keys.RemoveAt(i);
                i -= 1;
            }
        }
    }

    //  Destructor
    public void destroy()
    {
        foreach (GOKey key in _keys)
        {
            key.destroy();
        }
        destroy_cache();
        DestroyImmediate(this);
    }

    //https://forum.unity.com/threads/override-virtual-getter-setter-inside-derived-class.564662/
    public virtual List<GameObject> getDependencies()
    {
        return new List<GameObject>();
    }

    #region  dependency update functions
    //diffrent types of tracks will have a different dependency list
    public virtual List<GameObject> updateDependencies(List<GameObject> newReferences, List<GameObject> oldReferences)
    {
        return new List<GameObject>();
    }
    #endregion

    /// <summary>
    /// Leaves _caches null, so a second call returns at once.
    /// </summary>
    public void destroy_cache()
    {
        if (_caches == null)
            return;

        foreach (GOAction action in _caches)
        {
            if (action == null) continue;

            action.destroy();
        }
        _caches = null;
    }

    //특정한 프레임에서부터 몇가지만 건너 뛰기
    public void offset_keys_from_by(int frame, int amount)
    {
        if (_keys.Count <= 0) return;

        for (int i = 0; i < _keys.Count; i++)
        {
            // A frame of 0 or below shifts every key. With frame 10 and amount 5, keys at 10 and
            // 12 become 15 and 17, while a key at 9 stays.
            if (frame <= 0 || _keys[i]._frame >= frame)
            {
                _keys[i]._frame += amount;
            }
        }
        // Cached actions are rebuilt so their start frames follow the moved keys.
        updateCache();
    }

    //얼마나 밖에 있는지 확인하는 함수
    public int shift_out_of_bounds_keys()
    {
        if (_keys.Count <= 0)
            return 0;
        sort_keys();
        if (_keys[0]._frame >= 1)   //[0] guaranteed to exist since checked for count>0 above
            return 0;

        // Moves the earliest key to frame 1: a first key at 0 gives a shift of 1, and one at -3
        // gives a shift of 4. Every key moves by that amount, and 0 is returned when nothing
        // moves.
        int shift_amount = Mathf.Abs(_keys[0]._frame) + 1;

        foreach (GOKey key in _keys)
        {
            key._frame += shift_amount;
        }

        updateCache();

        return shift_amount;
    }

    //프레임을 포함하는 액션을 반환하는 함수
    public GOAction get_action_containing_frame(int frame)
    {
        //The clamping is done when playing
        for (int i = _caches.Count-1; i >= 0; i--)
        {
            // Walking backwards returns the last action starting at or before the frame, which
            // holds only while _caches is ordered by start frame.
            if (frame >= _caches[i]._start_frame)
            {
                return _caches[i];
            }
        }

        //This happens when animation is previewed from negitive frame. even though its a wrong frame number, return the first action in this case
        if(_caches.Count > 0)
        {
            return _caches[0];
        }

        //This is an emergency code to return 'Empty Action'
        GOAction emptyAct = CreateInstance<GOAction>();
        return emptyAct;
    }

    //시작 프레임의 액션을 반환하는 함수
    public GOAction get_action_for_frame(int start_frame)
    {
        foreach (GOAction action in _caches)
        {
            if (action._start_frame == start_frame) return action;
        }

        // As above, the fallback is a new instance outside _caches.
        GOAction emptyAct = CreateInstance<GOAction>();
        return emptyAct;
    }

    public int get_action_index_for_frame(int start_frame)
    {
        for (int i = 0; i < _caches.Count; i++)
        {
            if (_caches[i]._start_frame == start_frame)
                return i;
        }
        return -1;
    }

    //해당 프레임의 액션이 있는지 확인하는 함수
    public bool has_action_on_frame(int frame)
    {
        foreach (GOAction action in _caches)
        {
            if (action._start_frame == frame) return true;
        }
        return false;
    }

    //프레임 이후에 키 프레임을 알려주는 함수
    //whole_take는 further 검색을 허가하는지, 아님 중단하는지 알려주는 변수
    public int get_key_frame_after_frame(int frame, bool whole_take = true)
    {
        // Relies on _keys being sorted. With keys at 5, 10 and 20, frame 20 wraps to 5 when
        // whole_take is true and gives -1 when it is false.
        foreach (GOKey key in _keys)
        {
            if (key._frame > frame) return key._frame;
        }
        if (!whole_take) return -1;
        if (_keys.Count > 0) return _keys[0]._frame;
        return -1;
    }
    //프레임 이전에 키 프레임을 알려주는 함수
    public int get_key_frame_before_frame(int frame, bool whole_take = true)
    {
        // The same wrap runs the other way: with keys at 5, 10 and 20, frame 5 gives 20 when
        // whole_take is true.
        for (int i = _keys.Count - 1; i >= 0; i--)
        {
            if (_keys[i]._frame < frame) return _keys[i]._frame;
        }
        if (!whole_take) return -1;
        if (_keys.Count > 0) return _keys[_keys.Count - 1]._frame;
        return -1;
    }

    //키 프레임 사이에 있는 값들을 반환하는 함수
    public GOKey[] get_key_frames_in_between(int start_frame, int end_frame)
    {
        List<GOKey> keys = new List<GOKey>();

        // Both ends must be positive and in order, and both must already hold keys, or the result
        // is empty. Only keys strictly between them are returned.
        if (start_frame <= 0 || end_frame <= 0
            || start_frame >= end_frame
            || !has_key_on_frame(start_frame)
            || !has_key_on_frame(end_frame))
        {
            return keys.ToArray();
        }

        sort_keys();
        foreach (GOKey key in _keys)
        {
            if (key._frame >= end_frame)
                break;
            if (key._frame > start_frame) keys.Add(key);
        }
        return keys.ToArray();
    }

    //키 프레임 사이에 어느정도 있는 값들을 반환
    public float[] get_key_frame_ratio_in_between(int start_frame, int end_frame)
    {
        List<float> ratios = new List<float>();

        if (start_frame <= 0 || end_frame <= 0
            || start_frame >= end_frame
            || !has_key_on_frame(start_frame)
            || !has_key_on_frame(end_frame))
        {
            return ratios.ToArray();
        }

        sort_keys();
        foreach (GOKey key in _keys)
        {
            if (key._frame >= end_frame)
                break;
            // This is each inner key's position as a fraction of the span: start 10, end 30 and a
            // key at 15 give 0.25.
            if (key._frame > start_frame) ratios.Add((float)(key._frame - start_frame) / (float)(end_frame - start_frame));
        }
        return ratios.ToArray();
    }

    //이벤트 타겟 받아오기
    //1은 게임매니저, 2는 시네마 오브젝트 매니저
    public GameObject get_event_target_by_index(int index)
    {
		GameObject target = null;

        // Any index other than 1 or 2 leaves target null.
        switch (index)
        {
            case 1:
				target = GameObject.Find("GameManager");
                break;

			case 2:
				target = GameObject.Find("CinemaObjectManager");
				break;
			   
        }

		//액터가 없다면 스킵
		if (target == null)
			return null;

       return target;
    }

	//액터 정보가 필요할 때 받아오는 함수. 액터가 없을 경우 null 출력
	public Transform get_actor_transform_by_index(int index, bool bTranslation = false)
	{
		// The guard tests this track's actor_index, not the index argument, so a track with
		// actor_index 0 or below gets null for every index.
		if (actor_index <= 0) return null;

        GameObject actor = null;
        switch (index)
		{
		

		case 1:
			// FindGameObjectWithTag throws when the tag is not defined in the project, unlike
			// Find, which returns null.
			actor = GameObject.FindGameObjectWithTag("HeeMin");
			break;
		case 2:
			actor = GameObject.FindGameObjectWithTag("SoYoung");
			break;
		case 3:
			actor = GameObject.FindGameObjectWithTag("JiHyeon");
			break;
		case 4:
			actor = GameObject.FindGameObjectWithTag("SungA");
			break;
		case 5:
			actor = GameObject.FindGameObjectWithTag("Dalsu");
			break;
		case 6:
			actor = GameObject.FindGameObjectWithTag("BonGu");
			break;
		case 7:
			actor = GameObject.FindGameObjectWithTag("EunMi");
			break;
		case 8:
			// With bTranslation set, indexes 8 and 9 both resolve to the Cinema_Assets object
			// instead of a camera.
			if (bTranslation)
			{
				actor = GameObject.Find("Cinema_Assets");
			}
			else
			{
				actor = GameObject.Find("CinemaCamera");
			}
			break;
		case 9:
			if (bTranslation)
			{
				actor = GameObject.Find("Cinema_Assets");
			}
			else
			{
				actor = GameObject.Find("CinemaCamera2");
			}
			break;

		case 10:
			// Unity appends "(Clone)" to instantiated objects, so these lookups find only spawned
			// copies with exactly that name.
			actor = GameObject.Find("Ghost_TreeMan(Clone)");
			break;
		case 11:
			actor = GameObject.Find("Ghost_HangedGirl(Clone)");
			break;
		case 12:
			actor = GameObject.FindGameObjectWithTag("ChoiYinHyeop");
			break;
		case 13:
			actor = GameObject.Find("Ghost_BabySpirit(Clone)");
			break;
		case 14:
			actor = GameObject.Find("Ghost_BigBaby(Clone)");
			break;
		case 15:
			actor = GameObject.Find("Ghost_MirroredMan(Clone)");
			break;
		case 16:
			actor = GameObject.Find("KimJiWon(Clone)");
			break;
		case 17:
			actor = GameObject.Find("ChoiEunMi_Young(Clone)");
			break;
		case 18:
			actor = GameObject.FindGameObjectWithTag("CinemaSoyoung");
			break;
		case 19:
			actor = GameObject.Find("ChoiEunMi_Ghost(Clone)");
			break;
		case 20:
			actor = GameObject.Find("Ghost_FaceFish(Clone)");
			break;
		case 21:
			actor = GameObject.Find("Ghost_LookbackGirl(Clone)");
			break;
		case 22:
			actor = GameObject.Find("KimSungA_Ghost(Clone)");
			break;
		case 23:
			actor = GameObject.Find("SeolJiHyeon_Bandaged(Clone)");
			break;
		case 24:
			actor = GameObject.FindGameObjectWithTag("CinemaHeemin");
			break;
		case 25:
			actor = GameObject.Find("Ghost_SpiderGirl(Clone)");
            break;

        }


        // An unknown index or a missing object gives null.
        if (actor == null) return null;



        Transform t = actor.transform;
        return t;
	}


} // End of Class
