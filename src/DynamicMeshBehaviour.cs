/*
 * Serves as a base behaviour that keeps one instance of a mesh prefab as its child. The instance
 * is created when the object is enabled and destroyed when it is disabled, so each enable builds a
 * fresh copy. Subclasses extend it through four virtual hooks, each called after the base work.
 */
using UnityEngine;

public class DynamicMeshBehaviour : MonoBehaviour
{
	public GameObject meshPrefab;
	[HideInInspector]public GameObject mesh { get; protected set; }
	[HideInInspector]public Animator animator { get; protected set; }
	[HideInInspector]public bool isMeshLoaded { get; protected set; }
	/// <summary>
	/// When this is set, each new instance has its tag cleared to "Untagged".
	/// </summary>
	[HideInInspector]public bool changeTag = false;
	
	void Awake()
	{
		mesh = null;
		animator = null;
		isMeshLoaded = false;
		OnAwake();
	}
	
	void OnEnable()
	{
		// OnDisable destroys the mesh, so this usually reloads from meshPrefab on every enable.
		if (mesh == null)
		{
			if (meshPrefab != null)
				ReloadMesh(meshPrefab);
		}
		OnEnabled();
	}
	
	void OnDisable()
	{
		if (mesh != null)
		{
			Destroy(mesh);
			mesh = null;
			animator = null;
			isMeshLoaded = false;
		}
		OnDisabled();
	}
	
	/// <summary>
	/// Any current instance is dropped first. Destroy is deferred to the end of the frame, so the
	/// old object briefly exists beside the new one. Passing null leaves no mesh and isMeshLoaded
	/// false, and OnReloadMesh still fires.
	/// </summary>
	public void ReloadMesh(GameObject meshObject)
	{
		if (mesh != null)
		{
			Destroy(mesh);
			mesh = null;
			animator = null;
			isMeshLoaded = false;
		}
		
		if (meshObject != null)
		{
			mesh = Instantiate(meshObject);
			
			if (mesh != null)
			{
				if( changeTag )
					mesh.tag = "Untagged";
					
				// Parenting and then resetting the local transform makes the instance sit exactly
				// on this object.
				mesh.transform.parent = transform;
				mesh.transform.localPosition = Vector3.zero;
				mesh.transform.localRotation = Quaternion.identity;
				mesh.transform.localScale = Vector3.one;
				
				// Is null when the prefab root has no Animator.
				animator = mesh.GetComponent<Animator>();
				
				isMeshLoaded = true;
			}
		}
		
		OnReloadMesh();
	}
	
	public virtual void OnAwake()
	{
	}
	
	public virtual void OnEnabled()
	{
	}
	
	public virtual void OnDisabled()
	{
	}
	
	public virtual void OnReloadMesh()
	{
	}
}
