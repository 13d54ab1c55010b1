/*
 * Runs a graph of EventNode records attached to a game object. Entry nodes of type None pick which
 * chain runs for an awake, trigger or collision event, and every node after them is sent to a
 * coroutine whose name is "Coroutine" followed by the node type. A chain that finishes without
 * reaching a Break flips isTriggered, and entry nodes branch on that flag, so each run alternates
 * between an "on" chain and an "off" chain. Objects carrying a collision tag are collected by the
 * physics callbacks and polled every 0.1 seconds to start collision runs. isBusy blocks
 * overlapping runs, and disabling the component stops every chain and resets all run state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class EventTrigger : MonoBehaviour
{
    /// <summary>
    /// The on/off state of the trigger. It flips each time a run completes without a Break. Entry
    /// nodes read it to pick slot 0 while it is off and slot 1 while it is on.
    /// </summary>
    [HideInInspector]
    public bool isTriggered
    {
        get; private set;
    }

    /// <summary>
    /// Set before a run is queued and cleared when CoroutineTriggerEventCaller finishes. Trigger,
    /// TriggerCollision and the collision poll do nothing while it is set. Trigger nodes in other
    /// triggers wait on it.
    /// </summary>
    [HideInInspector]
    public bool isBusy
    {
        get; private set;
    }

    /// <summary>
    /// The collider that started the current collision run, and the object that CollisionObject
    /// targets resolve to. It is kept after an "on" run so the matching "off" run can still address
    /// it.
    /// </summary>
    private GameObject currCollisionObject = null;
    /// <summary>
    /// Objects with a collidable tag that are inside the volume, each listed at most once.
    /// OnTriggerEnter adds to it; OnTriggerExit and the periodic poll remove from it.
    /// </summary>
    private List<GameObject> collisionObjects = new List<GameObject>();
    /// <summary>
    /// Tag of the object that started the collision run. Only an OnCollision entry node whose
    /// stringParam1 equals this tag can start, so different tags can lead into different chains.
    /// </summary>
    private string collisionTag = string.Empty;
    /// <summary>
    /// +1 or -1, depending on which side of the trigger's forward axis the collider stood on.
    /// Rotation nodes with boolParam set multiply their angles by it, so one node can turn either
    /// way depending on the side of approach.
    /// </summary>
    private float collisionFace = 1.0f;

    /// <summary>
    /// The whole graph. Nodes link to each other by the string id in nextNode. When several entry
    /// nodes match an event, array order decides which one runs.
    /// </summary>
    [HideInInspector]
    public EventNode[] nodes = new EventNode[0];

    /// <summary>
    /// When set, the object deactivates itself after the first run that completes without a Break.
    /// Through OnDisable this also stops the polling.
    /// </summary>
    public bool isOneShotTrigger = false;

    public bool isSaveDisabledOnBusy = true;

    /// <summary>
    /// Used as a set of tags; only its keys are looked up. Awake fills it from enabled OnCollision
    /// entry nodes. If it stays empty, the poll never starts and OnTriggerEnter records nothing.
    /// </summary>
    private Dictionary<string, bool> collidableTags = new Dictionary<string, bool>();

    /// <summary>
    /// Applied at the end of Awake, after the collision tags are gathered, so the tag set is ready
    /// whenever the object is switched on later.
    /// </summary>
    public bool disableOnAwake = false;

    public EventTrigger()
    {
    }

    /// <summary>
    /// Collects collision tags here because OnEnable, which runs after Awake, starts the poll only
    /// when the tag set is not empty.
    /// </summary>
    private void Awake()
    {
        isTriggered = false;
        isBusy = false;

        // initialize trigger
        for (int i = 0; i < nodes.Length; ++i)
        {
            // Disabled nodes are skipped here and in every other node lookup in this class.
            if (nodes[i].enabled == false)
                continue;

            // An entry node is a None node whose intParam1 holds the EventHandleType it answers
            // to.
            if (nodes[i].nodeType == EventTriggerNodeType.None && nodes[i].intParam1 == (int)EventHandleType.OnCollision)
            {
                // Empty tags are ignored, and a tag shared by several entry nodes is added once,
                // because Dictionary.Add throws on a duplicate key.
                if (string.IsNullOrEmpty(nodes[i].stringParam1) == false &&
                    collidableTags.ContainsKey(nodes[i].stringParam1) == false)
                {
                    collidableTags.Add(nodes[i].stringParam1, false);
                }
            }
        }

        // turn off gameObject on awake
        if (disableOnAwake == true)
        {
            // Deactivating during Awake means Start, and so any OnAwake chain, waits until
            // something activates the object.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Start runs once per component, so an OnAwake chain plays only on the first activation and
    /// not after later re-enables.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < nodes.Length; ++i)
        {
            if (nodes[i].enabled == false)
                continue;

            // Only the first enabled OnAwake entry node is used; the caller then matches it again
            // by handle. This path does not set isBusy, but a run that completes still flips
            // isTriggered.
            if (nodes[i].nodeType == EventTriggerNodeType.None && nodes[i].intParam1 == (int)EventHandleType.OnAwake)
            {
                StartCoroutine(CoroutineTriggerEventCaller(EventHandleType.OnAwake));
                break;
            }
        }
    }

    /// <summary>
    /// The first poll comes 0.1 seconds after enabling and then repeats every 0.1 seconds.
    /// InvokeRepeating finds InvokeUpdateCollision by its name string.
    /// </summary>
    private void OnEnable()
    {
        if (collidableTags.Count > 0)
            InvokeRepeating("InvokeUpdateCollision", 0.1f, 0.1f);
    }

    /// <summary>
    /// Stopping every coroutine ends any running chain partway through. The resets below leave the
    /// trigger off, idle and with no colliders, so the next enable starts fresh.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        CancelInvoke();

        isTriggered = false;
        isBusy = false;
        isBreaked = false;
        currCollisionObject = null;
        collisionObjects.Clear();
        collisionFace = 1.0f;

        // initialize trigger
        for (int i = 0; i < nodes.Length; ++i)
        {
            // Clears the running marks set by CoroutineEventChain on nodes that were cut off.
            nodes[i].isRunning = false;
        }   
    }

    /// <summary>
    /// Prunes stale colliders, then starts a collision run in two cases: the trigger is off and
    /// something is inside, or it is on and nothing is left. For example, the player enters, the
    /// on-chain completes and isTriggered becomes true. Once the player leaves, the list empties
    /// and the next poll starts the same entry node again, which now takes slot 1.
    /// </summary>
    private void InvokeUpdateCollision()
    {
        if (collisionObjects.Count > 0)
        {
            for (int i = 0; i < collisionObjects.Count; ++i)
            {
                // Unity's overloaded == treats destroyed objects as null. Inactive objects and
                // objects whose tag is no longer collidable are dropped as well.
                if (collisionObjects[i] == null || collisionObjects[i].activeInHierarchy == false ||
                    collidableTags.ContainsKey(collisionObjects[i].tag) == false)
                {
                    collisionObjects.Remove(collisionObjects[i]);
                }
            }
        }

        // Nothing starts while a run is busy. Because the list is rechecked every tick, a change
        // that happens mid-run is handled by the first poll after the run ends.
        if (isBusy == false &&
            (isTriggered == false && collisionObjects.Count > 0 ||
             isTriggered == true && collisionObjects.Count == 0))
        {
            // forcely player's collision
            if (isTriggered == false)
            {
                // A new collider is chosen only when turning on. For the off run, the tag and
                // object stored by the on run stay in place, so the same entry node matches.
                currCollisionObject = collisionObjects[0];
                collisionTag = currCollisionObject.tag;
    
                // calculate player's collision direction
                collisionFace = Mathf.Sign(Vector3.Dot(transform.forward, currCollisionObject.transform.position - transform.position));
            }

            // Set now, not inside the coroutine, because the coroutine waits a frame first and the
            // next poll must not start a second run.
            isBusy = true;
            StartCoroutine(CoroutineTriggerEventCaller(EventHandleType.OnCollision));
        }
    }
    
    /// <summary>
    /// Only records the object. Starting the run is left to the poll, so enter events arriving
    /// while busy are not lost.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (collidableTags.ContainsKey(other.tag) == false)
            return;

        // Stops an object that is already listed from being added twice.
        if (collisionObjects.Count > 0)
        {
            for (int i = 0; i < collisionObjects.Count; ++i)
            {
                if (collisionObjects[i] == other.gameObject)
                    return;
            }
        }

        collisionObjects.Add(other.gameObject);
    }

    /// <summary>
    /// Removing the object is enough: the poll sees the empty list and starts the off run.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (collidableTags.ContainsKey(other.tag) == false)
            return;

        for (int i = 0; i < collisionObjects.Count; ++i)
        {
            if (collisionObjects[i] == other.gameObject)
            {
                collisionObjects.Remove(other.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Public entry for OnTrigger chains, used by Load and by Trigger nodes in other triggers. A
    /// call made while busy is dropped, not queued.
    /// </summary>
    public void Trigger()
    {
        if (isBusy)
            return;

        isBusy = true;
        StartCoroutine(CoroutineTriggerEventCaller(EventHandleType.OnTrigger));
    }

    /// <summary>
    /// Starts a collision run as if an object tagged "Player" had entered, with no collision object
    /// and front-facing orientation. When the poll is active and nothing is inside, the next poll
    /// after completion finds the trigger on with an empty list and starts the off run.
    /// </summary>
    public void TriggerCollision()
    {
        if (isBusy)
            return;

        isBusy = true;

        // Clearing the list keeps the poll from replacing this run's tag with a real collider's
        // tag.
        currCollisionObject = null;
        collisionObjects.Clear();
        collisionTag = "Player";
        collisionFace = 1.0f;

        StartCoroutine(CoroutineTriggerEventCaller(EventHandleType.OnCollision));
    }

    /// <summary>
    /// Marks the trigger as on without running any chain and without touching isBusy.
    /// </summary>
    public void ForcedTriggeredState()
    {
        isTriggered = true;
    }

    /// <summary>
    /// Writes one byte holding the state the trigger is heading to. When idle, that is isTriggered.
    /// When busy, it is the opposite, the value a completing run will leave. For example, a trigger
    /// that is off and busy saves true.
    /// </summary>
    private void Save(LevelInfoArgs args)
    {
        bool state = isBusy == false ? isTriggered : isTriggered == false;

        // BitConverter.GetBytes on a bool gives one byte, so only byte 0 is copied.
        args.data = new byte[1];
        System.Buffer.BlockCopy(System.BitConverter.GetBytes(state), 0, args.data, 0, 1);
        args.proceed = true;
    }

    /// <summary>
    /// Reaches the saved state by replaying the OnTrigger chain once if it differs from the current
    /// state. If the trigger is busy, Trigger ignores the call, and a chain that ends in a Break
    /// leaves the state unchanged.
    /// </summary>
    private void Load(LevelInfoArgs args)
    {
        bool state = System.BitConverter.ToBoolean(args.data, 0);

        if (state != isTriggered)
            Trigger();

        args.proceed = true;
    }

    // coroutines
    private bool isBreaked = false;
    /// <summary>
    /// Runs one event: waits a frame, finds the first matching enabled entry node, waits for its
    /// chain to finish, then settles the state. isBreaked starts true, so when no entry node
    /// matches, the run ends with no state change, just as if it had been broken. Only a chain that
    /// ends with isBreaked still false flips isTriggered.
    /// </summary>
    private IEnumerator CoroutineTriggerEventCaller(EventHandleType handle)
    {
        // The one-frame wait lets the caller, such as Trigger or the poll, return before any node
        // acts.
        yield return null;

        isBreaked = true;
        for (int i = 0; i < nodes.Length; ++i)
        {
            if (nodes[i].enabled == false)
                continue;

            if (nodes[i].nodeType == EventTriggerNodeType.None && nodes[i].intParam1 == (int)handle)
            {
                // Collision entry nodes must also match the tag captured when the run started.
                if (handle == EventHandleType.OnCollision && collisionTag != nodes[i].stringParam1)
                    continue;

                // Cleared just before the chain. A Break node in this chain, or in an Async side
                // chain it launches, sets it back to true.
                isBreaked = false;
                // Yielding on the started coroutine suspends this one until the chain's loop
                // exits.
                yield return StartCoroutine("CoroutineEventChain", nodes[i]);
                // Only one entry node runs per event, even if later ones also match.
                break;
            }
        }

        // reset all
        for (int i = 0; i < nodes.Length; ++i)
            nodes[i].isRunning = false;

        // In a broken collision run, the collider is dropped from the list and the trigger stays
        // as it was. For example, if a query on entry ends in a Break, the player is removed, the
        // next poll sees an empty list while off and does nothing, and the player has to leave and
        // re-enter to try again.
        if (isBreaked == true)
        {
            if (handle == EventHandleType.OnCollision)
            {
                for (int i = 0; i < collisionObjects.Count; ++i)
                {
                    if (collisionObjects[i] == currCollisionObject)
                    {
                        collisionObjects.Remove(currCollisionObject);
                        break;
                    }
                }
                currCollisionObject = null;
                collisionFace = 1.0f;
            }

            isBreaked = false;
            isBusy = false;
        }
        else
        {
            // When the run turns the trigger off (isTriggered still true here), the collider is
            // forgotten. When it turns the trigger on, the collider is kept for the off run.
            currCollisionObject = isTriggered == true ? null : currCollisionObject;
            collisionFace = 1.0f;
            // The toggle. Everything above reads the value from before the flip.
            isTriggered = isTriggered == false;

            isBreaked = false;
            isBusy = false;

            // Deactivation calls OnDisable, which resets the state just set and cancels the poll.
            if (isOneShotTrigger == true)
            {
                gameObject.SetActive(false);
            }
        }

        // Stops any Async side chains this run launched, along with this coroutine itself.
        StopAllCoroutines();
    }

    /// <summary>
    /// Walks a chain starting at node, the entry node itself included. Each enabled node runs to
    /// completion, and then nextNode[nextNodeIndex] is followed. Node coroutines choose a branch by
    /// writing 1 or 2 to nextNodeIndex, end the chain with -1, or break it with -2. The walk also
    /// stops when the chosen slot is empty or names no node in the array.
    /// </summary>
    private IEnumerator CoroutineEventChain(EventNode node)
    {
        // Reused for each step, so a new string is built only in the final ToString.
        StringBuilder methodName = new StringBuilder();
        // One data object is shared by every node coroutine in this chain. Each reports its branch
        // choice by writing into it, and the loop reads it back after the node finishes.
        EventNodeData data = new EventNodeData();
        data.node = node;
        data.nextNodeIndex = 0;
        bool continued = true;
        while (continued == true)
        {
            if (data.node.enabled == true)
            {
                methodName.Length = 0;
                // For example, a node of type Delay runs CoroutineDelay. Every
                // EventTriggerNodeType value therefore needs a private IEnumerator method of this
                // exact name taking one argument.
                methodName.AppendFormat("Coroutine{0}", data.node.nodeType.ToString());

                // Stays true until the run ends; CoroutineTriggerEventCaller and OnDisable clear
                // it on every node.
                data.node.isRunning = true;
                // Every node coroutine below begins with a one-frame yield, so each enabled node
                // takes at least one frame.
                yield return StartCoroutine(methodName.ToString(), data);
            }

            // Indices outside 0 to 2 end the chain. The |= keeps a Break already reported by
            // another chain from being cleared.
            if (data.nextNodeIndex < 0 || data.nextNodeIndex > 2)
            {
                isBreaked |= data.nextNodeIndex == -2;
                break;
            }

            // Disabled nodes are passed over but still followed, through the index carried in from
            // the previous step, which is 0 right after each move.
            continued = false;
            if (string.IsNullOrEmpty(data.node.nextNode[data.nextNodeIndex]) == false)
            {
                for (int i = 0; i < nodes.Length; ++i)
                {
                    // Ids are matched by a linear scan, and the first node with that id wins.
                    if (data.node.nextNode[data.nextNodeIndex] == nodes[i].id)
                    {
                        // Resets the index to 0 so a node that does not choose a branch continues
                        // along slot 0.
                        data.node = nodes[i];
                        data.nextNodeIndex = 0;
                        continued = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles control nodes, entry nodes among them, which reach this method through the
    /// "Coroutine" + nodeType lookup. Entry nodes branch on the toggle state. End and Break stop
    /// the chain. Async launches a second chain without waiting for it. An intParam1 not listed
    /// leaves the index unchanged.
    /// </summary>
    private IEnumerator CoroutineNone(EventNodeData data)
    {
        yield return null;

        switch ((EventHandleType)data.node.intParam1)
        {
            // While off, slot 0 leads into the "turn on" actions; while on, slot 1 leads into the
            // "turn off" actions.
            case EventHandleType.OnTrigger:
                data.nextNodeIndex = isTriggered == false ? 0 : 1;
                break;
            case EventHandleType.OnCollision:
                data.nextNodeIndex = isTriggered == false ? 0 : 1;
                break;
            case EventHandleType.OnAwake:
                data.nextNodeIndex = 0;
                break;
            case EventHandleType.End:
                data.nextNodeIndex = -1;
                break;
            // -2 makes CoroutineEventChain set isBreaked, which cancels the toggle and, for
            // collision runs, drops the collider.
            case EventHandleType.Break:
                data.nextNodeIndex = -2;
                break;
            case EventHandleType.Async:
                // Starts the chain at nextNode[1] alongside this one and continues along slot 0 at
                // once. If the side chain is still running when the main chain ends, the
                // StopAllCoroutines in CoroutineTriggerEventCaller stops it. A Break it reaches
                // before then counts for the whole run.
                for (int i = 0; i < nodes.Length; ++i)
                {
                    if (data.node.nextNode[1] == nodes[i].id)
                    {
                        if (nodes[i].enabled == true)
                        {
                            StartCoroutine("CoroutineEventChain", nodes[i]);
                        }
                        break;
                    }
                }
                data.nextNodeIndex = 0;
                break;
        }
    }

    /// <summary>
    /// Changes a target object's active state. A missing target ends the node quietly, and the
    /// chain goes on along slot 0, as with most action nodes below.
    /// </summary>
    private IEnumerator CoroutineActivate(EventNodeData data)
    {
        yield return null;

        GameObject target = GetTargetObject(this, data.node);
        if (target == null)
            yield break;

        switch ((EventActiveType)data.node.intParam1)
        {
            case EventActiveType.Toggle:
                // Toggle reads activeSelf, so an object that is hidden only because a parent is
                // inactive still counts as active and gets switched off.
                bool active = !target.activeSelf;
                target.SetActive(active); // reset time on awake animation
                target.SetActive(active);
                break;
            case EventActiveType.Active:
                target.SetActive(true); // reset time on awake animation
                target.SetActive(true);
                break;
            case EventActiveType.Disabled:
                target.SetActive(false); // reset time on awake animation
                target.SetActive(false);
                break;
        }
    }

    private IEnumerator CoroutineDestroy(EventNodeData data)
    {
        yield return null;

        GameObject target = GetTargetObject(this, data.node);
        if (target == null)
            yield break;

        // Destroy is scheduled floatParam seconds ahead, and the chain does not wait for it.
        Destroy(target, data.node.floatParam);
    }

    /// <summary>
    /// Drives other EventTriggers, found either on the target alone or, with boolParam, on the
    /// target and its children, inactive ones included. They are handled one after another, in
    /// component order. intParam2 &gt; 0 makes the node wait for each run to finish before moving
    /// to the next trigger.
    /// </summary>
    private IEnumerator CoroutineTrigger(EventNodeData data)
    {
        yield return null;

        GameObject target = GetTargetObject(this, data.node);
        if (target == null)
            yield break;

        EventTrigger[] triggers = data.node.boolParam == true ? target.GetComponentsInChildren<EventTrigger>(true) : target.GetComponents<EventTrigger>();
        if (triggers == null)
            yield break;

        bool waitComplete = data.node.intParam2 > 0 ? true : false;
        for (int i = 0; i < triggers.Length; ++i)
        {
            switch ((EventTriggerType)data.node.intParam1)
            {
                // Inactive triggers are skipped. A busy trigger is skipped unless waiting is on,
                // in which case the node first waits for it to go idle, because Trigger would
                // ignore the call otherwise.
                case EventTriggerType.Toggle:
                    if (triggers[i].gameObject.activeInHierarchy == false)
                        continue;

                    if (triggers[i].isBusy == true && waitComplete == false)
                        continue;
                    while (triggers[i].isBusy == true)
                        yield return null;

                    triggers[i].Trigger();

                    if (waitComplete == true)
                    {
                        while (triggers[i].isBusy == true)
                            yield return null;
                    }

                    break;
                case EventTriggerType.TurnOn:
                    if (triggers[i].gameObject.activeInHierarchy == false)
                        continue;

                    // Skips triggers that are already on and idle, or busy while off, which means
                    // running toward on. Either way, calling them would not leave them on.
                    if (triggers[i].isBusy == false && triggers[i].isTriggered == true ||
                        triggers[i].isBusy == true && triggers[i].isTriggered == false)
                        continue;

                    if (triggers[i].isBusy == true && waitComplete == false)
                        continue;
                    while (triggers[i].isBusy == true)
                        yield return null;

                    triggers[i].Trigger();

                    if (waitComplete == true)
                    {
                        while (triggers[i].isBusy == true)
                            yield return null;
                    }

                    break;
                case EventTriggerType.TurnOff:
                    if (triggers[i].gameObject.activeInHierarchy == false)
                        continue;

                    // Mirror of TurnOn: skips triggers that are already off and idle, or busy
                    // while on, which means running toward off.
                    if (triggers[i].isBusy == false && triggers[i].isTriggered == false ||
                        triggers[i].isBusy == true && triggers[i].isTriggered == true)
                        continue;

                    if (triggers[i].isBusy == true && waitComplete == false)
                        continue;
                    while (triggers[i].isBusy == true)
                        yield return null;

                    triggers[i].Trigger();

                    if (waitComplete == true)
                    {
                        while (triggers[i].isBusy == true)
                            yield return null;
                    }

                    break;
                // Switching a trigger's object on or off runs its OnEnable or OnDisable. Disabling
                // clears its state and stops its chains.
                case EventTriggerType.Active:
                    triggers[i].gameObject.SetActive(true);
                    break;
                case EventTriggerType.Disabled:
                    triggers[i].gameObject.SetActive(false);
                    break;
                // Disabling and then enabling resets an active trigger through OnDisable: off,
                // idle, no colliders. Its collision poll then restarts. Start does not run again.
                case EventTriggerType.Reset:
                    if (triggers[i].gameObject.activeInHierarchy == true)
                    {
                        triggers[i].gameObject.SetActive(false);
                        triggers[i].gameObject.SetActive(true);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Tweens position, rotation or scale over floatParam seconds from the value at the start to an
    /// end value computed once, then snaps to the exact end. time grows before each check. With
    /// floatParam 2 and a deltaTime of 0.5, the fractions are 0.25, 0.5 and 0.75, then the snap. A
    /// floatParam of zero or less skips the loop and snaps at once.
    /// </summary>
    private IEnumerator CoroutineTransform(EventNodeData data)
    {
        yield return null;

        GameObject target = GetTargetObject(this, data.node);
        if (target == null)
            yield break;

        float time = 0.0f;

        switch ((EventTransformType)data.node.intParam1)
        {
            case EventTransformType.Position:
                Vector3 fromPos = Vector3.zero;
                Vector3 endPos = Vector3.zero;
                switch ((EventCoordinateType)data.node.intParam2)
                {
                    // LocalCoordinate treats vector3Param as the final localPosition;
                    // LocalDeltaCoordinate adds it to the starting localPosition.
                    case EventCoordinateType.LocalDeltaCoordinate:
                    case EventCoordinateType.LocalCoordinate:
                        fromPos = target.transform.localPosition;
                        endPos = (data.node.intParam2 == (int)EventCoordinateType.LocalCoordinate ? Vector3.zero : fromPos) + data.node.vector3Param;
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.localPosition = Vector3.Lerp(fromPos, endPos, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.localPosition = endPos;
                        break;
                    // Same rule as the local case, applied to world position.
                    case EventCoordinateType.WorldDeltaCoordinate:
                    case EventCoordinateType.WorldCoordinate:
                        fromPos = target.transform.position;
                        endPos = (data.node.intParam2 == (int)EventCoordinateType.WorldCoordinate ? Vector3.zero : fromPos) + data.node.vector3Param;
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.position = Vector3.Lerp(fromPos, endPos, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.position = endPos;
                        break;
                    // The end point is vector3Param expressed in the trigger's own axes and
                    // measured from the trigger. TransformDirection ignores scale.
                    case EventCoordinateType.TriggerDeltaCoordinate:
                        fromPos = target.transform.position;
                        endPos = transform.position + transform.TransformDirection(data.node.vector3Param);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.position = Vector3.Lerp(fromPos, endPos, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.position = endPos;
                        break;
                    // Uses the player's position and orientation at the moment the node starts;
                    // later player movement does not change the end point.
                    case EventCoordinateType.PlayerCoordinate:
                        fromPos = target.transform.position;
                        endPos = GameManager.instance.player.transform.position + GameManager.instance.player.transform.TransformDirection(data.node.vector3Param);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.position = Vector3.Lerp(fromPos, endPos, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.position = endPos;
                        break;
                    // Both camera kinds offset from the current camera. When there is no current
                    // camera, the node does nothing and the chain continues.
                    case EventCoordinateType.CameraCoordinate:
                    case EventCoordinateType.CameraCoordinateY:
                        if (GameManager.currentCamera == null)
                            break;

                        fromPos = target.transform.position;
                        endPos = GameManager.currentCamera.transform.position + GameManager.currentCamera.transform.TransformDirection(data.node.vector3Param);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.position = Vector3.Lerp(fromPos, endPos, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.position = endPos;
                        break;
                }
                break;
            // With boolParam set, every angle is multiplied by collisionFace. For example, (0, 90,
            // 0) becomes (0, -90, 0) when the collider came from behind.
            case EventTransformType.Rotation:
                Quaternion rotFrom = Quaternion.identity;
                Quaternion rotEnd = Quaternion.identity;
                switch ((EventCoordinateType)data.node.intParam2)
                {
                    case EventCoordinateType.LocalDeltaCoordinate:
                    case EventCoordinateType.LocalCoordinate:
                        rotFrom = target.transform.localRotation;
                        // Delta mode pre-multiplies, so the Euler turn is applied about the
                        // parent's axes on top of the current local rotation. The absolute mode
                        // replaces the rotation outright.
                        rotEnd = (data.node.intParam2 == (int)EventCoordinateType.LocalDeltaCoordinate) ?
                            Quaternion.Euler(data.node.boolParam == false ? data.node.vector3Param : data.node.vector3Param * collisionFace) * rotFrom :
                            Quaternion.Euler(data.node.boolParam == false ? data.node.vector3Param : data.node.vector3Param * collisionFace);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.localRotation = Quaternion.Lerp(rotFrom, rotEnd, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.localRotation = rotEnd;
                        break;
                    case EventCoordinateType.WorldDeltaCoordinate:
                    case EventCoordinateType.WorldCoordinate:
                        rotFrom = target.transform.rotation;
                        // Same as the local case, but the delta turn is about world axes and the
                        // absolute value is a world rotation.
                        rotEnd = (data.node.intParam2 == (int)EventCoordinateType.WorldDeltaCoordinate) ?
                            Quaternion.Euler(data.node.boolParam == false ? data.node.vector3Param : data.node.vector3Param * collisionFace) * rotFrom :
                            Quaternion.Euler(data.node.boolParam == false ? data.node.vector3Param : data.node.vector3Param * collisionFace);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.rotation = Quaternion.Lerp(rotFrom, rotEnd, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.rotation = rotEnd;
                        break;
                    case EventCoordinateType.TriggerDeltaCoordinate:
                        rotFrom = target.transform.rotation;
                        // The end rotation is the trigger's Euler angles plus vector3Param, added
                        // per axis.
                        rotEnd = Quaternion.Euler(transform.eulerAngles.x + (data.node.boolParam == false ? data.node.vector3Param.x : data.node.vector3Param.x * collisionFace),
                            transform.eulerAngles.y + (data.node.boolParam == false ? data.node.vector3Param.y : data.node.vector3Param.y * collisionFace),
                            transform.eulerAngles.z + (data.node.boolParam == false ? data.node.vector3Param.z : data.node.vector3Param.z * collisionFace));
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.rotation = Quaternion.Lerp(rotFrom, rotEnd, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.rotation = rotEnd;
                        break;
                    case EventCoordinateType.PlayerCoordinate:
                        rotFrom = target.transform.rotation;
                        // vector3Param is applied in the player's local frame, after the player's
                        // rotation.
                        rotEnd = GameManager.instance.player.transform.rotation * Quaternion.Euler(data.node.vector3Param);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.rotation = Quaternion.Lerp(rotFrom, rotEnd, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.rotation = rotEnd;
                        break;
                    case EventCoordinateType.CameraCoordinate:
                        if (GameManager.currentCamera == null)
                            break;

                        rotFrom = target.transform.rotation;
                        // vector3Param is applied in the current camera's local frame.
                        rotEnd = GameManager.currentCamera.transform.rotation * Quaternion.Euler(data.node.vector3Param);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.rotation = Quaternion.Lerp(rotFrom, rotEnd, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.rotation = rotEnd;
                        break;
                    case EventCoordinateType.CameraCoordinateY:
                        if (GameManager.currentCamera == null)
                            break;

                        rotFrom = target.transform.rotation;
                        // Only the camera's yaw is followed. The x and z angles come straight from
                        // vector3Param.
                        rotEnd = Quaternion.Euler(data.node.vector3Param.x, 
                            GameManager.currentCamera.transform.eulerAngles.y + data.node.vector3Param.y,
                            data.node.vector3Param.z);
                        while ((time += Time.deltaTime) < data.node.floatParam)
                        {
                            target.transform.rotation = Quaternion.Lerp(rotFrom, rotEnd, time / data.node.floatParam);
                            yield return null;
                        }
                        target.transform.rotation = rotEnd;
                        break;
                }
                break;
            case EventTransformType.Scale:
                Vector3 scaleFrom = target.transform.localScale;
                // Scale has no coordinate modes: vector3Param is the absolute final localScale.
                Vector3 scaleEnd = data.node.vector3Param;
                while ((time += Time.deltaTime) < data.node.floatParam)
                {
                    target.transform.localScale = Vector3.Lerp(scaleFrom, scaleEnd, time / data.node.floatParam);
                    yield return null;
                }
                target.transform.localScale = scaleEnd;
                break;
        }
    }

    /// <summary>
    /// Calls the method named stringParam1 on the target's components, passing the node's
    /// parameters in an EventTriggerMessage. The node does not wait for a reply, unlike the
    /// SendMessage query. Inactive targets are skipped.
    /// </summary>
    private IEnumerator CoroutineSendMessage(EventNodeData data)
    {
        yield return null;

        GameObject target = GetTargetObject(this, data.node);
        if (target == null)
            yield break;

        if (target.activeInHierarchy == false)
            yield break;

        EventTriggerMessage message = new EventTriggerMessage();
        message.trigger = this;
        message.strParam = data.node.stringParam2;
        message.intParam = data.node.intParam1;
        message.floatParam = data.node.floatParam;
        message.boolParam = data.node.boolParam;
        message.vector3Param = data.node.vector3Param;

        target.SendMessage(data.node.stringParam1, message);
    }

    /// <summary>
    /// Plays or stops sounds through Global.sound. stringParam1 and stringParam2 are passed on as
    /// given.
    /// </summary>
    private IEnumerator CoroutineSound(EventNodeData data)
    {
        yield return null;

        switch ((EventSoundType)data.node.intParam1)
        {
            case EventSoundType.TwoD:
                Global.sound.Play(data.node.stringParam1, data.node.stringParam2);
                break;
            case EventSoundType.ThreeD_TargetObj:
                GameObject target = GetTargetObject(this, data.node);
                // With no resolvable target, the sound is placed on the trigger's own object.
                if (target == null)
                    target = gameObject;

                // boolParam decides whether the object itself is passed on or only its position at
                // this moment.
                if (data.node.boolParam == true)
                {
                    Global.sound.Play(data.node.stringParam1, data.node.stringParam2, target);
                }
                else
                {
                    Global.sound.Play(data.node.stringParam1, data.node.stringParam2, target.transform.position);
                }
                break;
            case EventSoundType.ThreeD_Position:
                Vector3 p = Vector3.zero;
                // Any coordinate type not listed leaves p at the world origin.
                switch ((EventCoordinateType)data.node.intParam2)
                {
                    // Both delta kinds place the sound at an offset given in the trigger's own
                    // axes.
                    case EventCoordinateType.LocalDeltaCoordinate:
                    case EventCoordinateType.TriggerDeltaCoordinate:
                        p = transform.position + transform.TransformDirection(data.node.vector3Param);
                        break;
                    case EventCoordinateType.LocalCoordinate:
                        // A point in the parent's space. For a root object, it is used as a world
                        // point.
                        p = transform.parent != null ? transform.parent.TransformPoint(data.node.vector3Param) : data.node.vector3Param;
                        break;
                    case EventCoordinateType.WorldDeltaCoordinate:
                        p = transform.position + data.node.vector3Param;
                        break;
                    case EventCoordinateType.WorldCoordinate:
                        p = data.node.vector3Param;
                        break;
                }
                Global.sound.Play(data.node.stringParam1, data.node.stringParam2, p);
                break;
            case EventSoundType.Music:
                Global.sound.PlayMusic(data.node.stringParam1, data.node.stringParam2);
                break;
            // Stop uses stringParam2 only.
            case EventSoundType.Stop:
                Global.sound.Stop(data.node.stringParam2, data.node.boolParam);
                break;
            case EventSoundType.StopMusic:
                Global.sound.StopMusic(data.node.boolParam);
                break;
        }
    }

    /// <summary>
    /// A yes/no branch node: yes leaves nextNodeIndex at 0, no sets it to 1. The first switch
    /// resolves a target for every query outside its list, even queries that never read it. If that
    /// target cannot be found, the node ends without deciding and the chain continues along slot 0.
    /// </summary>
    private IEnumerator CoroutineQuery(EventNodeData data)
    {
        yield return null;

        GameObject target = null;
        
        switch ((EventQueryType)data.node.intParam1)
        {
            case EventQueryType.IsMainCameraView:
            case EventQueryType.IsSaveEnable:
            case EventQueryType.HasItemQuantity:
            case EventQueryType.IsDifficultyOverThen:
            case EventQueryType.HasItem:
                break;
            default:
                target = GetTargetObject(this, data.node);
                if (target == null)
                    yield break;

                break;
        }

        switch ((EventQueryType)data.node.intParam1)
        {
            // stringParam2 is sent both as text and as a number. For example, "2.7" gives a float
            // of 2.7, an int of 2 and true, while "0.5" gives 0.5, 0 and false.
            case EventQueryType.SendMessage:
                EventTriggerMessage message = new EventTriggerMessage();
                message.trigger = this;
                message.strParam = data.node.stringParam2;
                message.floatParam = GameHelper.ToFloat(data.node.stringParam2);
                message.intParam = (int)message.floatParam;
                message.boolParam = message.intParam > 0 ? true : false;

                // A missing receiver raises no error here, but see the wait below.
                target.SendMessage(data.node.stringParam1, message, SendMessageOptions.DontRequireReceiver);

                // The chain stays on this node until a receiver sets result. Anything other than
                // ResultOK takes slot 1.
                while (message.result == EventTriggerMessage.ResultNone)
                    yield return null;

                if (message.result != EventTriggerMessage.ResultOK)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            // Both checks use activeSelf, so a parent's state is ignored.
            case EventQueryType.IsObjectActived:
                if (target.activeSelf == false)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsObjectDisabled:
                if (target.activeSelf == true)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsLightTurnOn:
                // Yes if a light controller on the target or its children is on, or, when
                // boolParam allows it, if the player's lighter is on.
                LightControllerBehaviour light = target.GetComponentInChildren<LightControllerBehaviour>();
                if (light != null && light.isTurnOn == true) // only query
                {
                    data.nextNodeIndex = 0;
                }
                else if (data.node.boolParam == true && GameManager.instance.player.lighter.isOn == true)
                {
                    data.nextNodeIndex = 0;
                }
                else
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.HasItem:
                if (Global.playerInfo.HasItem(data.node.intParam2) == false)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            // Yes only when the target projects into the middle half of the screen. On a 1920-wide
            // screen, x must fall between 480 and 1440, with the same quarter margins on height.
            case EventQueryType.IsObjectInsideScreen:
                // check on making finished
                if (GameManager.instance == null)
                {
                    data.nextNodeIndex = 1;
                    break;
                }
                
                Camera camera = null;
                // Prefers the main camera if it is enabled, otherwise the point camera. With
                // neither enabled, the answer is no.
                if (GameManager.instance.mainCamera != null && GameManager.instance.mainCamera.camera.enabled == true)
                {
                    camera = GameManager.instance.mainCamera.camera;
                }
                else if (GameManager.instance.pointCamera != null && GameManager.instance.pointCamera.camera.enabled == true)
                {
                    camera = GameManager.instance.pointCamera.camera;
                }

                // check on making finished
                if (camera == null)
                {
                    data.nextNodeIndex = 1;
                    break;
                }

                Vector3 pos = camera.WorldToScreenPoint(target.transform.position);
                if (pos.x < Screen.width * 0.25f | pos.x > Screen.width * 0.75f ||
                    pos.y < Screen.height * 0.25f || pos.y > Screen.height * 0.75f)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsBindedObject:
                if (GameManager.instance == null || GameManager.instance.player == null || GameManager.instance.player.bindedObject == null ||
                    GameManager.instance.player.bindedObject != target)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsLighterTurnOn:
                if (GameManager.instance == null || GameManager.instance.player == null || GameManager.instance.player.lighter.isOn == false)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.Distance:
                // An inactive target, or one on a different floor by GameHelper.GetCurrentFloor,
                // is treated as out of range.
                if (target.activeInHierarchy == false || GameHelper.GetCurrentFloor(target.transform.position) != GameHelper.GetCurrentFloor(transform.position))
                {
                    data.nextNodeIndex = 1;
                    break;
                }

                Vector3 diff = target.transform.position - transform.position;
                // With boolParam set, height is ignored. For example, with floatParam 3, an offset
                // of (2, 5, 2) flattens to (2, 0, 2), whose squared length 8 is at most 9, so yes.
                if (data.node.boolParam == true)
                    diff.y = 0.0f;
                // Comparing squared lengths avoids a square root; floatParam is the radius.
                if (diff.sqrMagnitude > data.node.floatParam * data.node.floatParam)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.Position:
                // Compares the target's localPosition with vector3Param, using floatParam as the
                // allowed distance.
                float distance = (target.transform.localPosition - data.node.vector3Param).sqrMagnitude;
                if (distance > data.node.floatParam * data.node.floatParam)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.Rotation:
                // Quaternion.Angle gives degrees, so floatParam is an angle tolerance in degrees
                // against the local rotation.
                float angle = Quaternion.Angle(target.transform.localRotation, Quaternion.Euler(data.node.vector3Param));
                if (angle > data.node.floatParam)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsMainCameraView:
                if (GameManager.instance.mainCamera.camera.enabled == false)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsSaveEnable:
                if (GameManager.instance.isSaveEnable == false)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.TriggerState:
                EventTrigger trigger = target.GetComponent<EventTrigger>();
                // A target with no EventTrigger counts as yes; otherwise its state must equal
                // boolParam.
                if (trigger != null && trigger.isTriggered != data.node.boolParam)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsFriendlyBiggerThen:
                // The index is the distance of targetObjectType from the enum entry subtracted
                // here. Only 0 to 2 are valid, and anything else answers no. Yes needs
                // friendlyPoint at that index to be at least floatParam.
                int index = (int)data.node.targetObjectType - (int)EventTargetObjectType.HeeMin;
                if (index < 0 || index > 2 || Global.playerInfo.friendlyPoint[index] < data.node.floatParam)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.HasDocument:
                if (Global.playerInfo.HasDocument(data.node.intParam2) == false)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.HasItemQuantity:
                // floatParam is truncated to the required count, so 2.9 needs at least 2.
                if (Global.playerInfo.GetItemQuantity(data.node.intParam2) < (int)data.node.floatParam)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsDifficultyOverThen:
                // Yes when the current difficulty is at or above intParam2.
                if (data.node.intParam2 > (int)Global.playerInfo.difficulty)
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.IsReplay:
                if(Singleton<ReplayChecker>.Instance.CheckReplay())
                {
                    data.nextNodeIndex = 0;
                }
                else
                {
                    data.nextNodeIndex = 1;
                }
                break;
            case EventQueryType.HasThisMagicPen:
                // Below VeryHard, this query always answers no.
                if (Global.playerInfo.difficulty < LevelofDifficulty.VeryHard)
                {
                    data.nextNodeIndex = 1;
                    break;
                }

                string path = string.Empty;
                // Builds the full hierarchy path, such as "/Root/Room/Trigger". The key therefore
                // changes if the object or any parent is renamed or moved.
                Transform parent = gameObject.transform;
                do
                {
                    path = "/" + parent.name + path;
                    parent = parent.parent;
                } while (parent != null);

                // Hashed the same way as in CoroutineItem, which registers the key when the item
                // is added.
                int id = Animator.StringToHash(path);
                if (Global.playerInfo.magicPens.ContainsKey(id) == false)
                {
                    data.nextNodeIndex = 1;
                }
                break;
        }
    }

    private IEnumerator CoroutineCollider(EventNodeData data)
    {
        yield return null;

        GameObject target = GetTargetObject(this, data.node);
        if (target == null)
            yield break;

        // Only a Collider on the target object itself is affected, not colliders on children.
        Collider collider = target.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = data.node.boolParam;
        }
    }

    /// <summary>
    /// Commands a character target. Each branch looks up the component it needs on the target or
    /// its children, and a missing component ends the node without error.
    /// </summary>
    private IEnumerator CoroutineCharacterControl(EventNodeData data)
    {
        yield return null;

        GameObject target = GetTargetObject(this, data.node);
        if (target == null)
            yield break;

        switch ((EventCharControlType)data.node.intParam1)
        {
            case EventCharControlType.Spawn:
                target.SetActive(false); // reset position when spawn
                target.SetActive(true);
                // vector3Param is a world position; floatParam is the yaw in degrees, with pitch
                // and roll set to zero.
                target.transform.position = data.node.vector3Param;
                target.transform.rotation = Quaternion.Euler(0.0f, data.node.floatParam, 0.0f);
                // With boolParam false, the AI state is left as it was rather than turned off.
                if (data.node.boolParam == true)
                {
                    target.SendMessage("EnableAI", data.node.boolParam, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case EventCharControlType.Move:
                AICharacterBehaviour character = target.GetComponentInChildren<AICharacterBehaviour>();
                if (character == null)
                    yield break;

                // The three node parameters are passed on as given. With boolParam set, the chain
                // then waits until IsArrived reports true.
                character.Move(data.node.vector3Param, data.node.intParam2, data.node.floatParam);

                if (data.node.boolParam == true)
                {
                    while (character.IsArrived() == false)
                        yield return null;
                }
                break;
            case EventCharControlType.Stop:
                AICharacterBehaviour char1 = target.GetComponentInChildren<AICharacterBehaviour>();
                if (char1 == null)
                    yield break;

                char1.Stop();
                break;
            // boolParam switches the AI on or off through any component that handles EnableAI.
            case EventCharControlType.AI:
                target.SendMessage("EnableAI", data.node.boolParam, SendMessageOptions.DontRequireReceiver);
                break;
            case EventCharControlType.Animation:
                Animator animator = target.GetComponentInChildren<Animator>();
                if (animator == null)
                    yield break;

                switch ((EventAnimationType)data.node.intParam2)
                {
                    case EventAnimationType.Play:
                    case EventAnimationType.CrossFade:
                        // boolParam first calls change_original_controller on an AnimatorExtend,
                        // if the target has one, before the state is played.
                        if(data.node.boolParam == true)
                        {
                            AnimatorExtend animatorExtend = target.GetComponentInChildren<AnimatorExtend> ();
                            if(animatorExtend != null)
                            {    
                                animatorExtend.change_original_controller ();
                            }
                        }
                        // Any value other than Play cross-fades over floatParam seconds.
                        if (data.node.intParam2 == (int)EventAnimationType.Play)
                            animator.Play(data.node.stringParam1);
                        else
                            animator.CrossFade(data.node.stringParam1, data.node.floatParam);
                        break;
                    // Stop does nothing.
                    case EventAnimationType.Stop:
                        break;
                }
                break;
            case EventCharControlType.Voice:
                FacialAnimationBehaviour facialAni = target.GetComponentInChildren<FacialAnimationBehaviour>();
                if (facialAni == null)
                    yield break;

                switch ((EventVoiceType)data.node.intParam2)
                {
                    case EventVoiceType.Play:
                        facialAni.PlayVoiceSound(data.node.stringParam1);
                        break;
                    case EventVoiceType.Stop:
                        facialAni.StopVoiceSound();
                        break;
                }
                break;
            // The companion calls pass the target itself, not a component.
            case EventCharControlType.AddCompanion:
                Companion.AddCompanion(target, data.node.stringParam1, false);
                break;
            case EventCharControlType.RemoveCompanion:
                Companion.RemoveCompanion(target);
                break;
            case EventCharControlType.PauseCompanion:
                Companion.PauseCompanion(target, data.node.boolParam);
                break;
        }
    }

    /// <summary>
    /// Picks slot 0, 1 or 2, weighted by vector3Param x, y and z. For example, with (1, 1, 2) the
    /// total is 4: values below 1 give 0, below 2 give 1, and the rest give 2, a 25/25/50 split. If
    /// all weights are zero, the value is 0 and slot 2 is chosen.
    /// </summary>
    private IEnumerator CoroutineRandom(EventNodeData data)
    {
        yield return null;

        float totalRate = data.node.vector3Param.x + data.node.vector3Param.y + data.node.vector3Param.z;
        float val = Random.Range(0.0f, totalRate);
        if (val < data.node.vector3Param.x)
        {
            data.nextNodeIndex = 0;
        }
        else if (val < (data.node.vector3Param.x + data.node.vector3Param.y))
        {
            data.nextNodeIndex = 1;
        }
        else
        {
            data.nextNodeIndex = 2;
        }
    }

    private IEnumerator CoroutineDelay(EventNodeData data)
    {
        yield return null;

        // WaitForSeconds follows scaled time. The total delay is floatParam plus the leading
        // frame.
        yield return new WaitForSeconds(data.node.floatParam);
    }

    /// <summary>
    /// Binds or unbinds an object to the player, depending on boolParam. The node does nothing when
    /// no player exists.
    /// </summary>
    private IEnumerator CoroutineBinder(EventNodeData data)
    {
        yield return null;

        if (GameManager.instance == null || GameManager.instance.player == null)
        {
            yield break;
        }

        if (data.node.boolParam == false)
        {
            GameManager.instance.player.UnbindingObject();
        }
        else
        {
            GameObject targetObject = GetTargetObject(this, data.node);
            if (targetObject == null)
                yield break;

            // vector3Param is passed to BindingObject alongside the target.
            GameManager.instance.player.BindingObject(targetObject, data.node.vector3Param);
        }
    }

    /// <summary>
    /// A Memo node only costs its one-frame wait and continues along slot 0.
    /// </summary>
    private IEnumerator CoroutineMemo(EventNodeData data)
    {
        yield return null;
    }

    private IEnumerator CoroutineOcclusion(EventNodeData data)
    {
        yield return null;

        GameObject targetObject = GetTargetObject(this, data.node);
        if (targetObject == null)
            yield break;

        // The first OcclusionPortal on the target or its children is opened or closed according to
        // boolParam.
        OcclusionPortal occPortal = targetObject.GetComponentInChildren<OcclusionPortal>();
        if (occPortal == null)
            yield break;

        occPortal.open = data.node.boolParam;
    }

    /// <summary>
    /// Drives GameManager's point camera: start a view, end it, zoom, or reserve and apply a
    /// transform. The node does nothing when there is no point camera.
    /// </summary>
    private IEnumerator CoroutinePointCamera(EventNodeData data)
    {
        yield return null;

        if (GameManager.instance == null || GameManager.instance.pointCamera == null)
            yield break;

        switch ((EventPointCameraType)data.node.intParam1)
        {
            case EventPointCameraType.Start:
                switch ((PointCameraBehaviour.ViewType)data.node.intParam2)
                {
                    case PointCameraBehaviour.ViewType.Flying:
                        GameManager.instance.pointCamera.StartPointCameraToFlying();
                        break;
                    case PointCameraBehaviour.ViewType.Observer:
                        Vector2 limitHor = new Vector2(-45.0f, 45.0f);
                        Vector2 limitVer = new Vector2(-45.0f, 45.0f);
                        Vector2 defaultAngle = Vector2.zero;
                        // stringParam1 holds 4 or 6 comma-separated numbers: horizontal min and
                        // max, vertical min and max, and optionally the default angle. For
                        // example, "-30,30,-10,20" gives limits of (-30, 30) and (-10, 20) with a
                        // default of (0, 0). Any other count, an empty string included, keeps ±45
                        // and zero.
                        string[] vars = data.node.stringParam1.Split(new char[] { ',' });
                        if (vars.Length == 4 || vars.Length == 6)
                        {
                            limitHor.x = GameHelper.ToFloat(vars[0]);
                            limitHor.y = GameHelper.ToFloat(vars[1]);
                            limitVer.x = GameHelper.ToFloat(vars[2]);
                            limitVer.y = GameHelper.ToFloat(vars[3]);
                            if (vars.Length == 6)
                            {
                                defaultAngle.x = GameHelper.ToFloat(vars[4]);
                                defaultAngle.y = GameHelper.ToFloat(vars[5]);
                            }
                        }
     
                        // floatParam at or below Mathf.Epsilon falls back to 1.0.
                        GameManager.instance.pointCamera.StartPointCameraToObserver(this, data.node.boolParam, data.node.floatParam > Mathf.Epsilon ? data.node.floatParam : 1.0f, limitHor, limitVer, defaultAngle);
                        break;
                    case PointCameraBehaviour.ViewType.Free:
                        GameManager.instance.pointCamera.StartPointCameraToFree();
                        break;
                    case PointCameraBehaviour.ViewType.Cinema:
                        GameObject target = GetTargetObject(this, data.node);
                        if (target == null)
                            yield break;

                        GameManager.instance.pointCamera.StartPointCameraToCinema(target.transform, data.node.boolParam);
                        break;
                }
                break;
            case EventPointCameraType.End:
                GameManager.instance.pointCamera.EndPointCamera(data.node.boolParam);
                break;
            case EventPointCameraType.ZoomInOut:
                switch ((EventPointCameraZoomType)data.node.intParam2)
                {
                    // Same parameter format as the observer view; floatParam falls back to 0.2
                    // here.
                    case EventPointCameraZoomType.ZoomIn:
                        Vector2 limitHor = new Vector2(-45.0f, 45.0f);
                        Vector2 limitVer = new Vector2(-45.0f, 45.0f);
                        Vector2 defaultAngle = Vector2.zero;
                        string[] vars = data.node.stringParam1.Split(new char[] { ',' });
                        if (vars.Length == 4 || vars.Length == 6)
                        {
                            limitHor.x = GameHelper.ToFloat(vars[0]);
                            limitHor.y = GameHelper.ToFloat(vars[1]);
                            limitVer.x = GameHelper.ToFloat(vars[2]);
                            limitVer.y = GameHelper.ToFloat(vars[3]);
                            if (vars.Length == 6)
                            {
                                defaultAngle.x = GameHelper.ToFloat(vars[4]);
                                defaultAngle.y = GameHelper.ToFloat(vars[5]);
                            }
                        }

                        GameManager.instance.pointCamera.ZoomIn(this, data.node.floatParam > Mathf.Epsilon ? data.node.floatParam : 0.2f, limitHor, limitVer, defaultAngle);
                        break;
                    case EventPointCameraZoomType.ZoomOut:
                        GameManager.instance.pointCamera.ZoomOut();
                        break;
                }
                break;
            case EventPointCameraType.Transform:
                switch ((EventPointCameraTransformType)data.node.intParam2)
                {
                    case EventPointCameraTransformType.Position:
                        // With boolParam set, the position is an offset in the trigger's axes from
                        // the trigger; otherwise it is an absolute world position.
                        if (data.node.boolParam == true)
                        {
                            GameManager.instance.pointCamera.reservedPosition = transform.position + transform.TransformDirection(data.node.vector3Param);
                        }
                        else
                        {
                            GameManager.instance.pointCamera.reservedPosition = data.node.vector3Param;
                        }
                        break;
                    case EventPointCameraTransformType.Rotation:
                        if (data.node.boolParam == true)
                        {
                            // With boolParam set, the Euler angles are added per axis to the
                            // trigger's own angles.
                            GameManager.instance.pointCamera.reservedRotation = Quaternion.Euler(transform.rotation.eulerAngles.x + data.node.vector3Param.x, 
                                                                                                 transform.rotation.eulerAngles.y + data.node.vector3Param.y, 
                                                                                                 transform.rotation.eulerAngles.z + data.node.vector3Param.z);
                        }
                        else
                        {
                            GameManager.instance.pointCamera.reservedRotation = Quaternion.Euler(data.node.vector3Param);
                        }
                        break;
                    // boolParam is passed on, and when it is true the chain waits 0.5 seconds.
                    case EventPointCameraTransformType.ApplyTransform:
                        GameManager.instance.pointCamera.SetReservedTransform(data.node.boolParam);
                        if (data.node.boolParam == true)
                        {
                            yield return new WaitForSeconds(0.5f);
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Gives or takes items, mail and documents through GameManager. Where boolParam is set, it
    /// waits while the inventory UI is showing.
    /// </summary>
    private IEnumerator CoroutineItem(EventNodeData data)
    {
        yield return null;

        if (GameManager.instance == null)
            yield break;

        switch ((EventItemType)data.node.intParam1)
        {
            case EventItemType.AddItem:
                // On VeryHard, picking up the magic pen item records this trigger's hierarchy path
                // hash. The HasThisMagicPen query reads that record.
                if (data.node.intParam2 == Constants.itemMagicPen && Global.playerInfo.difficulty == LevelofDifficulty.VeryHard)
                {
                    string path = string.Empty;
                    Transform parent = gameObject.transform;
                    do
                    {
                        path = "/" + parent.name + path;
                        parent = parent.parent;
                    } while (parent != null);

                    int id = Animator.StringToHash(path);
                    if (Global.playerInfo.magicPens.ContainsKey(id) == false)
                    {
                        Global.playerInfo.magicPens.Add(id, false);
                    }
                }
                
                // Adds exactly one of the item; boolParam is passed on as well.
                GameManager.instance.AddItem(data.node.intParam2, 1, data.node.boolParam);
                if (data.node.boolParam == true)
                {
                    while (GameManager.instance.UI.inventory.gameObject.activeInHierarchy == true)
                        yield return null;
                }
                break;
            case EventItemType.RemoveItem:
                // floatParam is the count, with a minimum of one. For example, 0.4 removes 1 and
                // 2.9 removes 2.
                GameManager.instance.RemoveItem(data.node.intParam2, (int)Mathf.Max(data.node.floatParam, 1.0f));
                break;
            case EventItemType.AddMail:
                GameManager.instance.AddMail(data.node.intParam2);
                break;
            case EventItemType.AddDocument:
                GameManager.instance.AddDocument(data.node.intParam2, data.node.boolParam);
                if (data.node.boolParam == true)
                {
                    while (GameManager.instance.UI.inventory.gameObject.activeInHierarchy == true)
                        yield return null;
                }
                break;
        }
    }

    /// <summary>
    /// Plays, stops or pauses the first ParticleSystem found on the target or its children.
    /// </summary>
    private IEnumerator CoroutineEffect(EventNodeData data)
    {
        yield return null;

        GameObject targetObject = GetTargetObject(this, data.node);
        if (targetObject == null)
            yield break;

        ParticleSystem particleSystem = targetObject.GetComponentInChildren<ParticleSystem>();
        if (particleSystem == null)
            yield break;

        switch ((EventEffectType)data.node.intParam1)
        {
            case EventEffectType.Play:
                particleSystem.Play();
                break;
            case EventEffectType.Stop:
                particleSystem.Stop();
                break;
            case EventEffectType.Pause:
                particleSystem.Pause();
                break;
        }
    }

    private IEnumerator CoroutineMonologueMessageBar(EventNodeData data)
    {
        yield return null;

        if (GameManager.instance == null || GameManager.instance.UI.monologueMessageBar == null)
        {
            yield break;
        }

        // stringParam1 is a key into Global.strings, not the displayed text.
        GameManager.instance.UI.monologueMessageBar.SetText(Global.strings.GetString(data.node.stringParam1));
    }

    /// <summary>
    /// Starts, plays and ends cinema takes, with optional fades to and from black through the root
    /// ScreenFader object.
    /// </summary>
    private IEnumerator CoroutineCutScene(EventNodeData data)
    {
        yield return null;

        switch ((EventCutSceneType)data.node.intParam1)
        {
            case EventCutSceneType.Start:
                // With boolParam set, it enters the cinema state, silences sound and fades to
                // black over 0.5 seconds, waiting for the fade before the camera switches.
                if (data.node.boolParam == true)
                {
                    GameManager.instance.isCinemaState = true;
                    Global.sound.dontPlaySound = true;

                    ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
                    if(screenFader != null)
                    {
                        screenFader.ChangeImageColor(Color.black);
                        screenFader.fadeInPreDelay = 0.0f;
                        screenFader.fadeOutPreDelay = 0.0f;
                        screenFader.duration = 0.5f;
                        screenFader.FadeOut();  
                        yield return new WaitForSeconds(0.5f);
                    }
                }
   
                // One more frame passes before the cinema camera is enabled and sound is allowed
                // again.
                yield return null;
                if(GameManager.instance != null)
                {
			        GameManager.instance.CinemaCameraEnableMessage(true);
                }
                Global.sound.dontPlaySound = false;

				GameManager.instance.cached_fog_setting();
                break;
            case EventCutSceneType.Play:
                EventTriggerMessage message = new EventTriggerMessage();
                message.trigger = this;
                message.strParam = data.node.stringParam1;

                // The message carries the take name from stringParam1. The receiver reports back
                // by setting result.
                GameManager.instance.PlayCinemaTake(message);                
                
                yield return null;
                // With boolParam set, the screen fades back in 0.2 seconds after the take starts,
                // and the wait covers the 0.5-second fade.
                if(data.node.boolParam == true)
                {
                    ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
                    if(screenFader != null)
                    {
                        yield return new WaitForSeconds(0.2f);
                        screenFader.ChangeImageColor(Color.black);
                        screenFader.fadeInPreDelay = 0.0f;
                        screenFader.fadeOutPreDelay = 0.0f;
                        screenFader.duration = 0.5f;
                        screenFader.FadeIn();
                        yield return new WaitForSeconds(0.5f);
                    }
                }
                
                while (message.result == EventTriggerMessage.ResultNone)
                    yield return null;

                // A result of 0 or more becomes the branch slot directly, so values above 2 end
                // the chain; negative results keep slot 0.
                if (message.result >= 0)
                {
                    data.nextNodeIndex = message.result;
                }
                break;
            case EventCutSceneType.End:
                if(GameManager.instance != null)
                {
			        GameManager.instance.CinemaCameraEnableMessage(false);
                }

                Singleton<CinemaETManager>.Instance.close_door();

                // The player and five characters held by GameManager are switched off for one
                // frame and then restored to their previous active flags. The two with AI also get
                // their AI flags back.
                bool activePlayer = GameManager.instance.player.gameObject.activeSelf;
                GameManager.instance.player.gameObject.SetActive(false);
                bool activeSungA = GameManager.instance.sungA.gameObject.activeSelf;
                GameManager.instance.sungA.gameObject.SetActive(false);
                bool activeJiHyeon = GameManager.instance.jiHyeon.gameObject.activeSelf;
                GameManager.instance.jiHyeon.gameObject.SetActive(false);
                bool activeSoYoung = GameManager.instance.soYoung.gameObject.activeSelf;
                GameManager.instance.soYoung.gameObject.SetActive(false);

                bool activeBonGu = GameManager.instance.bonGu.gameObject.activeSelf;
                bool enableAIBonGu = GameManager.instance.bonGu.IsEnabledAI();
                GameManager.instance.bonGu.gameObject.SetActive(false);
                
                bool activeDalSu = GameManager.instance.dalSu.gameObject.activeSelf;
                bool enableAIDalSu = GameManager.instance.dalSu.IsEnabledAI();
                GameManager.instance.dalSu.gameObject.SetActive(false);

                yield return null;

                GameManager.instance.player.gameObject.SetActive(activePlayer);
                GameManager.instance.sungA.gameObject.SetActive(activeSungA);
                GameManager.instance.jiHyeon.gameObject.SetActive(activeJiHyeon);
                GameManager.instance.soYoung.gameObject.SetActive(activeSoYoung);

                GameManager.instance.bonGu.gameObject.SetActive(activeBonGu);
                GameManager.instance.bonGu.EnableAI(enableAIBonGu);
                GameManager.instance.dalSu.gameObject.SetActive(activeDalSu);
                GameManager.instance.dalSu.EnableAI(enableAIDalSu);

                yield return null;

                Singleton<CinemaETManager>.Instance.end_cinema_lightsetting();

                // The closing fade-in starts after a 0.2-second pre-delay and is not waited for.
                if(data.node.boolParam == true)
                {
                    ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
                    if(screenFader != null)
                    {
                        screenFader.ChangeImageColor(Color.black);
                        screenFader.fadeInPreDelay = 0.2f;
                        screenFader.fadeOutPreDelay = 0.0f;
                        screenFader.duration = 0.5f;
                        screenFader.FadeIn();  
                    }
                }
                break;
            // DepthOfField does nothing.
            case EventCutSceneType.DepthOfField:
                break;
        }
    }

    /// <summary>
    /// Fades the screen over one second: intParam1 0 fades in and any other value fades out. With
    /// boolParam set, the chain waits for the fade to finish.
    /// </summary>
    private IEnumerator CoroutineScreenFader(EventNodeData data)
    {
        yield return null;

        // Looks the fader up by its root path "/ScreenFader" each time the node runs.
        ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
        if(screenFader == null)
        {
            yield break;
        }

        if(data.node.intParam1 == 0)
        {
            screenFader.fadeInPreDelay = 0.0f;
            screenFader.fadeOutPreDelay = 0.0f;
            screenFader.duration = 1.0f;
            screenFader.FadeIn();  
            if(data.node.boolParam == true)
            {
                yield return new WaitForSeconds(screenFader.fadeInPreDelay + screenFader.duration);
            }
        }
        else
        {
            screenFader.fadeInPreDelay = 0.0f;
            screenFader.fadeOutPreDelay = 0.0f;
            screenFader.duration = 1.0f;
            screenFader.FadeOut();  
            if(data.node.boolParam == true)
            {
                yield return new WaitForSeconds(screenFader.fadeOutPreDelay + screenFader.duration);
            }
        }
    }

    /// <summary>
    /// Switches a light controller found on the target or its children. The chain always waits
    /// until the controller reports it is no longer busy.
    /// </summary>
    private IEnumerator CoroutineLightController(EventNodeData data)
    {
        yield return null;

        GameObject targetObject = GetTargetObject(this, data.node);
        if (targetObject == null)
            yield break;

        LightControllerBehaviour lightController = targetObject.GetComponentInChildren<LightControllerBehaviour>();
        if (lightController == null)
            yield break;

        switch((EventLightControllerType)data.node.intParam1)
        {
            case EventLightControllerType.Toggle:
                lightController.Toggle(data.node.boolParam);
                break;
            case EventLightControllerType.TurnOn:
                lightController.TurnOn(data.node.boolParam);
                break;
            case EventLightControllerType.TurnOff:
                lightController.TurnOff();
                break;
        }

        while (lightController.isBusy == true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Adds floatParam, which may be negative, to one friendliness value, clamped between 0 and
    /// 200. For example, 190 + 25 gives 200 and 10 - 30 gives 0. The index rule matches the
    /// IsFriendlyBiggerThen query, and indexes outside 0 to 2 change nothing.
    /// </summary>
    private IEnumerator CoroutineFriendlyPoint(EventNodeData data)
    {
        yield return null;

        int index = (int)data.node.targetObjectType - (int)EventTargetObjectType.HeeMin;
        if (index >= 0 && index < 3)
        {
            Global.playerInfo.friendlyPoint[index] = Mathf.Clamp(Global.playerInfo.friendlyPoint[index] + data.node.floatParam, 0.0f, 200.0f);
        }
    }

    private IEnumerator CoroutineInGameCaption(EventNodeData data)
    {
        yield return null;

        // The caption text is looked up by key in Global.strings, and floatParam is passed as
        // Show's second argument.
        GameManager.instance.UI.inGameCaption.Show(Global.strings.GetString(data.node.stringParam1), data.node.floatParam);
    }

    // helper method
    public static GameObject GetTargetObject(EventTrigger trigger, EventNode node)
    {
        // Resolves a node's target from targetObjectType. It returns null for a root object's
        // Parent, for manager-held targets when GameManager.instance is missing, and for types not
        // listed. The calling nodes treat null as nothing to do.
        GameObject target = null;
        switch (node.targetObjectType)
        {
            case EventTargetObjectType.Parent:
                if (trigger.transform.parent != null)
                {
                    target = trigger.transform.parent.gameObject;
                }
                break;
            case EventTargetObjectType.Self:
                target = trigger.gameObject;
                break;
            // Uses the object reference stored on the node itself.
            case EventTargetObjectType.GameObject:
                target = node.objectParam;
                break;
            case EventTargetObjectType.GameManager:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.gameObject;
                }
                break;
            case EventTargetObjectType.MainCamera:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.mainCamera.gameObject;
                }
                break;
            case EventTargetObjectType.PointCamera:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.pointCamera.gameObject;
                }
                break;
            // Null outside collision runs, after TriggerCollision, and once an off run or a broken
            // collision run has cleared it.
            case EventTargetObjectType.CollisionObject:
                target = trigger.currCollisionObject;
                break;
            case EventTargetObjectType.Player:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.player.gameObject;
                }
                break;
            case EventTargetObjectType.HeeMin:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.heeMin.gameObject;
                }
                break;
            case EventTargetObjectType.SungA:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.sungA.gameObject;
                }
                break;
            case EventTargetObjectType.JiHyeon:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.jiHyeon.gameObject;
                }
                break;
            case EventTargetObjectType.SoYoung:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.soYoung.gameObject;
                }
                break;
            case EventTargetObjectType.BonGu:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.bonGu.gameObject;
                }
                break;
            case EventTargetObjectType.DalSu:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.dalSu.gameObject;
                }
                break;
            case EventTargetObjectType.CinemaAssets:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.cinemaAssets;
                }
                break;
            case EventTargetObjectType.WomanHead:
                if (GameManager.instance != null)
                {
                    target = GameManager.instance.womanHead.gameObject;
                }
                break;
        }

        return target;
    }
}
