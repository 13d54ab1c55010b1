/*
 * Lights five lamps from the rotations of three fuse transforms and fires a completion trigger
 * once. A fuse counts as being at a position when its local rotation is within 5 degrees of a
 * fixed Euler angle. Update recomputes every lamp each frame and sets it active or inactive. When
 * lamps 2 and 3 are both on, and activeObject and completeTrigger are active in the hierarchy,
 * completeTrigger fires a single time, guarded by completed.
 */
using UnityEngine;

public class FuseBox01Behaviour : MonoBehaviour
{
    public Transform[] fuses;
    
    public GameObject[] lamps;

    public GameObject activeObject;

    public EventTrigger completeTrigger;

    /// <summary>
    /// Set after the trigger fires, so it never fires again, even if the lamps later go off and
    /// come back on.
    /// </summary>
    private bool completed = false;

    // Update is called once per frame
    void Update()
    {
        // Expects exactly three fuses and five lamps; any other length skips the whole check for
        // that frame.
        if (fuses == null || fuses.Length != 3 || lamps == null || lamps.Length != 5) { return; }

        bool active = false;

        if (lamps[0] != null)
        {
            active = false;

            // Lamp 0 is on when fuse 0 is at 90 degrees on X, or when fuse 0 is at 180 and fuse 1
            // is at 90 or 270; every target rotation shares Y 0 and Z -90.
            if (Quaternion.Angle(fuses[0].localRotation, Quaternion.Euler(90f, 0f, -90f)) < 5f)
            {
                active = true;
            }
            else if (Quaternion.Angle(fuses[0].localRotation, Quaternion.Euler(180f, 0f, -90f)) < 5f)
            {
                if (Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(90f, 0f, -90f)) < 5f ||
                    Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(270f, 0f, -90f)) < 5f)
                {
                    active = true;
                }
            }

            lamps[0].SetActive(active);
        }

        if (lamps[1] != null)
        {
            active = false;

            // Lamp 1 depends only on fuse 2; both 90 and 270 are accepted, so turning that fuse by
            // half a turn leaves the lamp unchanged.
            if (Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(90f, 0f, -90f)) < 5f ||
                Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(270f, 0f, -90f)) < 5f)
            {
                active = true;
            }

            lamps[1].SetActive(active);
        }

        if (lamps[2] != null)
        {
            active = false;

            // Lamp 2 needs fuse 0 at 0, and fuses 1 and 2 each at 0 or 180.
            if (Quaternion.Angle(fuses[0].localRotation, Quaternion.Euler(0f, 0f, -90f)) < 5f)
            {
                if (Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(0f, 0f, -90f)) < 5f ||
                    Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(180f, 0f, -90f)) < 5f)
                {
                    if (Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(0f, 0f, -90f)) < 5f ||
                        Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(180f, 0f, -90f)) < 5f)
                    {
                        active = true;
                    }
                }
            }

            lamps[2].SetActive(active);
        }

        if (lamps[3] != null)
        {
            active = false;

            // Lamp 3 shares lamp 0's first case (fuse 0 at 90); otherwise it repeats lamp 2's full
            // chain of checks.
            if (Quaternion.Angle(fuses[0].localRotation, Quaternion.Euler(90f, 0f, -90f)) < 5f)
            {
                active = true;
            }
            else if (Quaternion.Angle(fuses[0].localRotation, Quaternion.Euler(0f, 0f, -90f)) < 5f)
            {
                if (Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(0f, 0f, -90f)) < 5f ||
                    Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(180f, 0f, -90f)) < 5f)
                {
                    if (Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(0f, 0f, -90f)) < 5f ||
                        Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(180f, 0f, -90f)) < 5f)
                    {
                        active = true;
                    }
                }
            }

            lamps[3].SetActive(active);
        }

        if (lamps[4] != null)
        {
            active = false;

            // Lamp 4 mirrors lamp 0: fuse 2 at 90 or 270, or fuse 0 at 180 with fuse 1 at 90 or
            // 270.
            if (Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(90f, 0f, -90f)) < 5f ||
                Quaternion.Angle(fuses[2].localRotation, Quaternion.Euler(270f, 0f, -90f)) < 5f)
            {
                active = true;
            }
            else if (Quaternion.Angle(fuses[0].localRotation, Quaternion.Euler(180f, 0f, -90f)) < 5f)
            {
                if (Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(90f, 0f, -90f)) < 5f ||
                    Quaternion.Angle(fuses[1].localRotation, Quaternion.Euler(270f, 0f, -90f)) < 5f)
                {
                    active = true;
                }
            }

            lamps[4].SetActive(active);
        }

        // Reads activeSelf as set by SetActive earlier in this frame, so completion follows the
        // current rotations; for example, all three fuses at (0, 0, -90) turn on both lamp 2 and
        // lamp 3.
        if (lamps[2].activeSelf && lamps[3].activeSelf && completed == false && activeObject != null && activeObject.activeInHierarchy == true && completeTrigger != null && completeTrigger.gameObject.activeInHierarchy == true)
        {
            completeTrigger.Trigger();

            completed = true;
        }
    }
}
