/*
 * Character that takes its head target from CharacterToolManager's objects, never writes animator
 * parameters, and maps "footstep" to one fixed footstep sound.
 */
using UnityEngine;

public class DummyCharacterBehaviour : CharacterBehaviour
{
    /// <summary>
    /// Left empty so the base Update never writes isMoving or isRun to the animator.
    /// </summary>
    public override void OnUpdateAnimatorParam()
    {
    }

    public override void OnUpdateHeadTracer()
    {
        int currentStateNameHash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        if (currentStateNameHash == Constants.idleStateHash ||
            currentStateNameHash == Constants.walkStateHash )
        {
            // In idle or walk the head follows the sound sphere while it is active, and the tool
            // camera otherwise; unlike the base method, there is no check for loading or cinema
            // state.
            if (CharacterToolManager.instance.soundSphere != null && CharacterToolManager.instance.soundSphere.activeSelf)
            {
                headTracer._target_transfom = CharacterToolManager.instance.soundSphere.transform;
            }
            else
            {
                headTracer._target_transfom = CharacterToolManager.instance.camera.transform;
            }
        }
        else
        {
            headTracer._target_transfom = null;
        }
    }

    public override void OnReloadedMesh()
    {
        if (headTracer != null)
        {
            headTracer.enabled = true;
        }
    }

    public override void OnPlaySound(string sndName) 
    {
        if (sndName == "footstep")
        {
            Global.sound.Play("SFX_Footstep_Stone_F_Boots_R", string.Empty);
        }
        else
        {
            Global.sound.Play(sndName, string.Empty);
        }
    }
}
