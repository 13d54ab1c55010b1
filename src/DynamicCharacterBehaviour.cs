/*
 * Base for characters whose mesh is built from meshPrefab once loading completes. The mesh is
 * shown only while the character is on the camera's floor and within visibleDistance of it.
 * Subclasses react through the virtual On* hooks, because this class keeps the Unity messages for
 * itself.
 */
using UnityEngine;


public class DynamicCharacterBehaviour : MonoBehaviour
{
	public GameObject mesh { get; protected set; }
	public bool isEnter { get; protected set; }

	[HideInInspector]
	public GameObject meshPrefab;
	
	public float visibleDistance = 10.0f; 

    public void Awake()
    {
	    mesh = null;
        isEnter = false;
        OnAwake();
    }

	public void OnEnable()
	{
		mesh = null;
		isEnter = false;
        OnEnabled();
	}
	public void OnDisable()
	{
		OnInvisible();

		// With no mesh the method returns before OnDisabled, although OnInvisible has already run.
		if (mesh == null)
			return;

		GameObject.Destroy(mesh);
		mesh = null;
		isEnter = false;
        OnDisabled();
	}

	protected void ReloadMesh(GameObject prefab)
	{
		if (prefab == null)
			return;

		if (mesh != null)
		{
			GameObject.Destroy(mesh);
			mesh = null;
		}
		
		mesh = GameObject.Instantiate(prefab);
		if (mesh == null)
		{
			gameObject.SetActive(false);
			return;
		}
		mesh.SetActive(true);
		mesh.transform.parent = transform;
		mesh.transform.localPosition = Vector3.zero;
		mesh.transform.localRotation = Quaternion.identity;
		mesh.transform.localScale = Vector3.one;

        OnReloadedMesh();

		isEnter = true;
		OnInvisible();
	}

	bool checkEnter = false;

	void Update()
	{
		if (GameManager.isLoadingComplete == false)
			return;

		if (meshPrefab != null && mesh == null)
		{
			ReloadMesh(meshPrefab);
			// This forces visibility to be applied next frame, because ReloadMesh sets isEnter to
			// true and an unchanged result would otherwise skip SetActive.
			checkEnter = true;
			return;
		}

		bool _isEnter = false;

		// 같은 층인지 먼저 검사한다.
		if (GameHelper.GetCurrentFloor(transform.position) == GameHelper.GetCurrentFloor(GameManager.currentCamera.transform.position))
		{
			// 카메라에서 특정 거리 밖이면 끕니다.
			if ((transform.position - GameManager.currentCamera.transform.position).sqrMagnitude < visibleDistance * visibleDistance)
			{
				_isEnter = true;
			}
		}
		
		// The check above compares squared distances, so a visibleDistance of 10 compares against
		// 100. SetActive and the callbacks run only when the result changes or a reload forced it.
		if (_isEnter != isEnter || checkEnter)
		{
			isEnter = _isEnter;
			checkEnter = false;

			if (mesh != null)
				mesh.SetActive(_isEnter);
			
			if (_isEnter)
			{
				OnVisible();
			}
			else
			{
				OnInvisible();
			}
		}
        
        OnUpdate();
	}

    public virtual void OnAwake() { }
    public virtual void OnEnabled() { }
    public virtual void OnDisabled() { }
    public virtual void OnUpdate() { }
    public virtual void OnVisible() { }
    public virtual void OnInvisible() { }
    public virtual void OnReloadedMesh() { }
}
