/*
 * Base for characters whose visible model is a separate mesh object held as a child. Awake caches
 * components and calls OnAwake, and OnEnable loads meshPrefab if no mesh is present. ReloadMesh
 * swaps the mesh, re-reads its Animation, Animator, head tracer, facial animation and bone nodes,
 * and then calls OnReloadedMesh. Update does nothing until a mesh is loaded; after that it runs
 * OnUpdate, the head tracer, the shadow and the animator parameters. Subclasses change behaviour
 * through the virtual On methods and report motion through isMoving and isRun.
 */
using UnityEngine;

public class CharacterBehaviour : MonoBehaviour
{
    public GameObject shadow = null;

    [HideInInspector]
    public Transform transform { get; protected set; }
    [HideInInspector]
    public Animation animation { get; protected set; }
    [HideInInspector]
    public Animator animator { get; protected set; }
    [HideInInspector]
    public GameObject meshPrefab;
    [HideInInspector]
    public GameObject mesh { get; protected set; }
    [HideInInspector]
    public CharacterController charController { get; protected set; }
    [HideInInspector]
    public HeadTraceBehaviour headTracer { get; protected set; }
    [HideInInspector]
    public FacialAnimationBehaviour facialAnimation { get; protected set; }
    [HideInInspector]
    public ZoneTriggerBehaviour zoneTrigger = null;
    [HideInInspector]
    public GameObject rootNode { get; protected set; }
    [HideInInspector]
    public bool isMeshLoaded { get; protected set; }
    [HideInInspector]
    public bool skip_update_animation = false;

    public float walkSpeed = 0.5f;
    public float runSpeed = 2.0f;

    /// <summary>
    /// Set to 0.2 in Awake and not changed elsewhere in this class.
    /// </summary>
    public float angularVelocity { get; protected set; }
    public bool isDead { get; protected set; }
    public bool isMoving { get; protected set; }
    public bool isRun { get; protected set; }

    protected Quaternion lightRotation = Quaternion.identity;
    protected Color lightColor = Color.white;
    protected Transform shadowNode = null;



    /// <summary>
    /// Clears the mesh-dependent members before OnAwake, so subclasses see them as null until a
    /// mesh is loaded.
    /// </summary>
    void Awake()
    {
        mesh = null;
        isMeshLoaded = false;
        transform = GetComponent<Transform>();
        animation = null;
        animator = null;
        rootNode = null;
        charController = GetComponent<CharacterController>();
        headTracer = null;
        facialAnimation = null;
        angularVelocity = 0.2f;
        isDead = false;
        isMoving = false;
        isRun = false;

        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        if (isMeshLoaded == false)
        {
            return;
        }

        OnUpdate();

        if (headTracer != null)
        {
            OnUpdateHeadTracer();
        }

        if (shadow != null)
        {
            OnUpdateShadow();
        }

        // Animator parameters are not written during loading or in cinema state, so a cinema event
        // must set them itself.
        if (animator != null && animator.enabled && GameManager.isLoadingComplete && GameManager.instance.isCinemaState == false)
        {
            OnUpdateAnimatorParam();
        }
    }

    void OnEnable()
    {
        isDead = false;
        isMoving = false;
        isRun = false;
        zoneTrigger = null;

        // Unity runs OnEnable before Start, so the first mesh is loaded before OnStart; on later
        // enables an existing mesh is kept.
        if (mesh == null && meshPrefab != null)
        {
            ReloadMesh(meshPrefab);
        }
        
        OnEnabled();
    }

    void OnDisable()
    {
        isMoving = false;
        isRun = false;
        zoneTrigger = null;

        // Clears any offset the mesh picked up relative to its parent, so it starts aligned on the
        // next enable.
        if (mesh != null)
        {
            mesh.transform.localPosition = Vector3.zero;
            mesh.transform.localRotation = Quaternion.identity;
        }

        OnDisabled();
    }

    public void ReloadMesh(GameObject meshObject)
    {
        if (meshObject == null)
        {
            return;
        }

        // Passing the mesh already loaded keeps it; any other loaded mesh is destroyed and its
        // derived members reset first.
        if (mesh != null && mesh != meshObject)
        {
            Destroy(mesh);
            mesh = null;
            animation = null;
            animator = null;
            lightColor = Color.white;
            headTracer = null;
            facialAnimation = null;
            isMeshLoaded = false;
        }
        
        // If meshObject is already a child of this object it is adopted as it is; otherwise a copy
        // is instantiated at the local origin.
        for (int childIndex = 0; childIndex < transform.childCount; ++childIndex)
        {
            if (meshObject == transform.GetChild(childIndex).gameObject)
            {
                mesh = transform.GetChild(childIndex).gameObject;
                break;
            }
        }

        if (mesh == null)
        {
            mesh = GameObject.Instantiate(meshObject);
            if (mesh != null)
            {
                mesh.transform.parent = transform;
                mesh.transform.localPosition = Vector3.zero;
                mesh.transform.localRotation = Quaternion.identity;
            }
        }

        if (mesh != null)
        {
            animation = mesh.GetComponent<Animation>();
            animator = mesh.GetComponent<Animator>();
            rootNode = GameHelper.HardFindGameObject(mesh, "Bip001", true);
            headTracer = mesh.GetComponent<HeadTraceBehaviour>();
            facialAnimation = mesh.GetComponent<FacialAnimationBehaviour>();

            if (facialAnimation != null)
            {
                facialAnimation.OnReloadMesh(mesh);
            }
            
            // shadowNode is assigned only when a shadow object exists and the footsteps node is
            // found.
            if (shadow != null)
            {
                GameObject shadowNodeObject = GameHelper.HardFindGameObject(mesh, "Bip001 Footsteps", true);
                if (shadowNodeObject != null)
                {
                    shadowNode = shadowNodeObject.transform;
                }
            }

            isMeshLoaded = true;
        }

        // Runs for any non-null meshObject, even when no mesh ended up loaded.
        OnReloadedMesh();
    }

    public void ShowCharacter(bool show)
    {
        if (mesh == null)
        {
            return;
        }

        mesh.SetActive(show);
    }

    public bool IsVisible()
    {
        if (mesh == null)
        {
            return false;
        }

        return mesh.activeSelf;
    }

    public bool IsIdleState()
    {
        if (animator == null)
        {
            return false;
        }

        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        int stateInfoShortNameHash = stateInfo.shortNameHash;

        // Idle, walk and run on layer 0 count as idle; any other state is passed to
        // Companion.IsIdleState by its full path hash.
        if (stateInfoShortNameHash == Constants.idleStateHash ||
            stateInfoShortNameHash == Constants.walkStateHash ||
            stateInfoShortNameHash == Constants.runStateHash)
        {
            return true;
        }

        return Companion.IsIdleState(stateInfo.fullPathHash);
    }

    public virtual int GetCurrentFloor()
    {
        return GameHelper.GetCurrentFloor(transform.position);
    }

    public void TakeDamage(float damage, Vector3 dir)
    {
        OnDamage(damage, dir);
    }

    public virtual void OnAwake()
    {
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnEnabled()
    {
    }

    public virtual void OnDisabled()
    {
    }

    public virtual void OnUpdateHeadTracer()
    {
        // While loading or during a cinema the tracer is switched off and loses its target; this
        // method itself never switches it back on.
        if (GameManager.isLoadingComplete == false || GameManager.instance.isCinemaPlaying)
        {
            headTracer.enabled = false;
            headTracer._target_transfom = null;
            return;
        }

        int state = (animator != null) ? animator.GetCurrentAnimatorStateInfo(0).shortNameHash : 0;
        // Only idle and walk states look at the current camera; other states clear the target.
        if (state == Constants.idleStateHash ||
            state == Constants.walkStateHash )
        {
            headTracer._target_transfom = (GameManager.currentCamera != null) ? GameManager.currentCamera.transform : null;
        }
        else
        {
            headTracer._target_transfom = null;
        }

        // Sent to every component on this object; DontRequireReceiver keeps it silent when none
        // handles it.
        SendMessage("EnableCompanionHeadTracer", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnUpdateShadow()
    {
        if (GameManager.isLoadingComplete == false)
        {
            return;
        }

        // During a cinema the shadow follows the footsteps bone, which can move away from the
        // object's own position; in both cases it sits 0.005 units higher.
        if (GameManager.instance.isCinemaPlaying && shadowNode != null)
        {
            shadow.transform.position = shadowNode.position + Vector3.up * 0.005f;
        }
        else
        {
            shadow.transform.position = transform.position + Vector3.up * 0.005f;
        }
    }

    public virtual void OnUpdateAnimatorParam()
    {
        animator.SetBool("isMoving", isMoving);
        animator.SetBool("isRun", isRun);
    }

    public virtual void OnDamage(float damage, Vector3 dir)
    {
    }

    public virtual void OnDie()
    {
    }

    public virtual void OnReloadedMesh()
    {
    }

    public virtual void OnPlaySound(string sndName)
    {
        // Plays at the character's current position, with an empty second argument.
        Global.sound.Play(sndName, string.Empty, transform.position);
    }

    public virtual void OnCinemaEvent(bool enable)
    {

    }
}
