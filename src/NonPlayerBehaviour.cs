/*
 * Saves and restores a non-player character's movement, animation and companion state as one
 * fixed-size byte block, and builds footstep sound names from the ground surface. Save and Load
 * use the same field order: move state, destination x/y/z, rotate flag, destination yaw, agent
 * speed, animation hash, then companion data. Load does not play the saved animation itself. It
 * keeps the hash in reservedAnimationHash, and OnUpdate plays that state on a later update once
 * the object is active in the hierarchy and has an animator.
 */
using UnityEngine;
using System.Text;

public class NonPlayerBehaviour : AICharacterBehaviour
{
	/// <summary>
	/// Animation state hash set by Load and waiting to be played; zero means nothing is pending.
	/// </summary>
	private int reservedAnimationHash;

	/// <summary>
	/// Shared by all instances so footstep names are built without allocating a new builder on each
	/// call; it is cleared before each use.
	/// </summary>
	private static StringBuilder footstepName = new StringBuilder();

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (reservedAnimationHash != 0 
			&& animator != null && gameObject.activeInHierarchy)
		{
			if (animator.HasState(0, reservedAnimationHash))
			{
				animator.Play(reservedAnimationHash);
			}

			// Cleared even when the animator lacks the state, so a hash that cannot be played is
			// dropped rather than checked again every update.
			reservedAnimationHash = 0;
		}
	}

	public virtual void OnTouched(Vector3 point)
	{

	}

	void Save(LevelInfoArgs args)
	{
		// Bytes before the companion data: 4 (state) + 12 (position) + 1 (bool) + 4 (yaw) + 4
		// (speed) + 4 (hash) = 29; Load computes the same sum.
		int size = sizeof(int) 
			+ sizeof(float) * 3 
			+ sizeof(bool) 
			+ sizeof(float) 
			+ sizeof(float) 
			+ sizeof(int) 
			+ Companion.GetSaveDataSize();

		int index = 0;

		// basic character info
		args.data = new byte[size];

		System.Buffer.BlockCopy(System.BitConverter.GetBytes((int)moveState), 0, args.data, index, sizeof(int));
		index += sizeof(int);

		System.Buffer.BlockCopy(System.BitConverter.GetBytes(destPosition.x), 0, args.data, index, sizeof(float));
		index += sizeof(float);

		System.Buffer.BlockCopy(System.BitConverter.GetBytes(destPosition.y), 0, args.data, index, sizeof(float));
		index += sizeof(float);

		System.Buffer.BlockCopy(System.BitConverter.GetBytes(destPosition.z), 0, args.data, index, sizeof(float));
		index += sizeof(float);

		System.Buffer.BlockCopy(System.BitConverter.GetBytes(isRotateAtDestination), 0, args.data, index, sizeof(bool));
		index += sizeof(bool);

		System.Buffer.BlockCopy(System.BitConverter.GetBytes(destRotation), 0, args.data, index, sizeof(float));
		index += sizeof(float);

		System.Buffer.BlockCopy(System.BitConverter.GetBytes(navMeshAgent.speed), 0, args.data, index, sizeof(float));
		index += sizeof(float);

		// Stays 0 when the object is inactive, has no animator, or is in the cinema state, so Load
		// then has no animation to replay.
		int stateHash = 0;
		if (gameObject.activeInHierarchy && animator != null)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Constants.cinemaStateHash)
			{
				stateHash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
			}
		}

		System.Buffer.BlockCopy(System.BitConverter.GetBytes(stateHash), 0, args.data, index, sizeof(int));
		index += sizeof(int);

		// Companion data starts at index 29, right after the character fields, and fills the rest
		// of the buffer.
		Companion.SaveCompanionData(gameObject, ref args.data, ref index);

		args.proceed = true;
	}
	
	void Load(LevelInfoArgs args)
	{
		int size = sizeof(int) 
			+ (sizeof(float) * 3) 
			+ sizeof(bool) 
			+ sizeof(float) 
			+ sizeof(float) 
			+ sizeof(int) 
			+ Companion.GetSaveDataSize();

		// Data of any other length is ignored, so nothing is restored and proceed is left as it
		// was.
		if (args.data.Length != size)
		{
			return;
		}

		int index = 0;

		AICharacterBehaviour.MoveState state = (AICharacterBehaviour.MoveState)System.BitConverter.ToInt32(args.data, index);
		index += sizeof(int);

		Vector3 pos = Vector3.zero;
		pos.x = System.BitConverter.ToSingle(args.data, index);
		index += sizeof(float);
		pos.y = System.BitConverter.ToSingle(args.data, index);
		index += sizeof(float);
		pos.z = System.BitConverter.ToSingle(args.data, index);
		index += sizeof(float);

		bool rotateAfter = System.BitConverter.ToBoolean(args.data, index);
		index += sizeof(bool);

		float dstYaw = System.BitConverter.ToSingle(args.data, index);
		index += sizeof(float);

		float speed = System.BitConverter.ToSingle(args.data, index);
		index += sizeof(float);

		// Only stored here; OnUpdate plays it once the object is active.
		reservedAnimationHash = System.BitConverter.ToInt32(args.data, index);
		index += sizeof(int);

		// Only a state past Stop resumes movement; the saved yaw is used only when rotateAfter is
		// set.
		if (state > AICharacterBehaviour.MoveState.Stop)
		{
			if (rotateAfter)
			{
				Move(pos, dstYaw, speed);
			}
			else
			{
				Move(pos, speed);
			}
		}

		// Reads the companion tail from index 29, matching where Save wrote it.
		Companion.LoadCompanionData(gameObject, ref args.data, ref index);

		args.proceed = true;
	}

	public override void OnPlaySound(string sndName)
	{
		if (sndName == "footstep")
		{
			// Setting Length to 0 clears the shared builder's previous name.
			footstepName.Length = 0;
			footstepName.Append("SFX_Footstep_");

			// With no zone or a zone without a material, the map decides the surface.
			if (zoneTrigger != null && zoneTrigger.zoneMaterial != ZoneTriggerBehaviour.ZoneMaterial.None)
			{
				switch (zoneTrigger.zoneMaterial)
				{
				case ZoneTriggerBehaviour.ZoneMaterial.Wood:
					footstepName.Append("Wood_");
					break;
				
				case ZoneTriggerBehaviour.ZoneMaterial.Stone:
					footstepName.Append("Stone_");
					break;

				case ZoneTriggerBehaviour.ZoneMaterial.Tiled:
					footstepName.Append("Tiled_");
					break;

				case ZoneTriggerBehaviour.ZoneMaterial.Carpet:
					footstepName.Append("Carpet_");
					break;

				case ZoneTriggerBehaviour.ZoneMaterial.Vent:
					footstepName.Append("Vent_");
					break;

				default:
					footstepName.Append("Stone_");
					break;
				}
			}
			else
			{
				switch (Global.playerInfo.mapID)
				{
				case MapType.MainBuilding1:
				case MapType.MainBuilding2:
					footstepName.Append("Wood_");
					break;

				case MapType.NewBuilding:
					footstepName.Append("Tiled_");
					break;

				case MapType.Hall:
					footstepName.Append("Carpet_");
					break;

				case MapType.Maze:
					footstepName.Append("Tiled_");
					break;

				default:
					footstepName.Append("Stone_");
					break;
				}
			}

			// Example: on the Hall map with no zone material, a running character plays
			// "SFX_Footstep_Carpet_F_Boots_R".
			footstepName.Append(isRun ? "F_Boots_R" : "F_Boots_W");

			Global.sound.Play(footstepName.ToString(), string.Empty, transform.position);
		}
		else
		{
			// Any sound other than footsteps is passed to the base class unchanged.
			base.OnPlaySound(sndName);
		}
	}
}
