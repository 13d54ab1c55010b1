/*
 * Positions the main camera every LateUpdate in one of four modes: following the dead player's
 * head node, copying an attach node, first person or third person. cameraChangeRatio blends the
 * modes; it rises toward 1 at 2 per second for first person, death and attach, and falls toward 0
 * for third person, so a full switch takes half a second. The third-person view sphere-casts from
 * the player to pull the camera in front of obstacles. After positioning, each frame hides the
 * player's layers when the view is attached or too close, sets the levels effect from gamma, and
 * builds a radial blur from hit, earthquake and faintness values set through the Set and TRG
 * methods.
 */
using UnityEngine;

public class MainCameraBehaviour : MonoBehaviour
{
	public enum ViewType
	{
		FirstPerson,
		ThirdPerson,
	}
	
	[HideInInspector]
	public Transform transform = null;
	[HideInInspector]
	public Camera camera = null;
	[HideInInspector]
	public Transform attachNode = null;
	
	[HideInInspector]
	public Vector3 localRotation = Vector3.zero;
	/// <summary>
	/// Smoothed copy of localRotation, moved a fraction of 10 times deltaTime per frame;
	/// RefreshCameraPosition snaps it.
	/// </summary>
	Vector3 lerpLocalRotation = Vector3.zero;
	public Vector3 thirdPersonCameraPos = Vector3.zero;
	
	LayerMask layerMask = -1;
	/// <summary>
	/// Current boom length. Start sets it to the horizontal length of thirdPersonCameraPos, e.g. x
	/// 0.6, z 1.8 gives about 1.9; later it shrinks on sphere-cast hits and regrows otherwise.
	/// </summary>
	float thirdPersonCameraDistance = 0.0f;

    /// <summary>
    /// 0 means the third-person pose is fully applied; 1 means first person, death or attach view
    /// is.
    /// </summary>
    public float cameraChangeRatio { get; private set; }
	
	[HideInInspector]
	public ViewType viewType = ViewType.ThirdPerson;
	CC_Levels levels = null;
	CC_RadialBlur radialBlur = null;
	/// <summary>
	/// Counts down from 1 to 0 over one second in UpdateBlurEffect.
	/// </summary>
	float blurHitDamage = 0.0f;
	float blurHitDamageStrength = 1.0f;
	Vector2 blurHitDamageDir = Vector2.zero;
	/// <summary>
	/// Counts down from the duration; divided by blurEarthQuakeDuration it fades the quake from 1
	/// to 0.
	/// </summary>
	float blurEarthQuake = 0.0f;
	float blurEarthQuakeStrength = 1.0f;
	float blurEarthQuakeDuration = 1.0f;
	/// <summary>
	/// Not decayed anywhere here; it stays until SetFaintnessEffect changes it.
	/// </summary>
	float blurFaintness = 0.0f;
	
	void Awake()
	{
		camera = GetComponent<Camera>();
		transform = GetComponent<Transform>();
        cameraChangeRatio = 0.0f;
        levels = GetComponent<CC_Levels>();
        radialBlur = GetComponent<CC_RadialBlur>();
        if (radialBlur != null)
        {
            radialBlur.amount = 0.0f;
            radialBlur.enabled = false;
        }
	}
	void Start()
	{
        // Every layer except these three, so the camera boom ignores them.
        layerMask = -1 - LayerMask.GetMask("Ignore Raycast", "Player", "TouchCollision");
        thirdPersonCameraDistance = Mathf.Sqrt(thirdPersonCameraPos.x * thirdPersonCameraPos.x + thirdPersonCameraPos.z * thirdPersonCameraPos.z);
	}
	
	public void SetHitDamageEffect(float strength, Vector2 dir)
	{
		blurHitDamage = 1.0f;
		blurHitDamageStrength = strength;
		blurHitDamageDir = dir;
	}
	public void SetEarthQuakeEffect(float strength, float duration)
	{
		blurEarthQuake = duration;
		blurEarthQuakeStrength = strength;
		blurEarthQuakeDuration = duration;
	}
	public void SetFaintnessEffect(float strength)
	{
		blurFaintness = strength;
	}
	public void TRG_HitDamageEffect(EventTriggerMessage message)
	{
		// The cast to Vector2 keeps x and y and drops z.
		SetHitDamageEffect(message.floatParam, (Vector2)message.vector3Param);
	}
	public void TRG_EarthQuake(EventTriggerMessage message)
	{
        SetEarthQuakeEffect(message.floatParam, 1.0f);
	}
	void LateUpdate()
    {
        lerpLocalRotation = Vector3.Lerp(lerpLocalRotation, localRotation, Time.deltaTime * 10.0f);

        if (GameManager.instance != null && GameManager.instance.player != null && GameManager.instance.player.isDead)
        {
            cameraChangeRatio = Mathf.Min(cameraChangeRatio + Time.deltaTime * 2.0f, 1.0f);
            UpdateDeadCamera();
        }
		else if (attachNode != null)
		{
			cameraChangeRatio = Mathf.Min(cameraChangeRatio + Time.deltaTime * 2.0f, 1.0f);
			UpdateAttachedCamera();
		}
		else
		{
			switch (viewType)
			{
				case ViewType.FirstPerson:
					cameraChangeRatio = Mathf.Min(cameraChangeRatio + Time.deltaTime * 2.0f, 1.0f);
					UpdateFirstPersonCamera();
					break;
				case ViewType.ThirdPerson:
					// UpdateThirdPersonCamera blends by 1 minus this ratio, so just after leaving
					// first person the camera barely moves and then follows more each frame.
					cameraChangeRatio = Mathf.Max(cameraChangeRatio - Time.deltaTime * 2.0f, 0.0f);
					UpdateThirdPersonCamera();
					break;
			}
		}

        UpdatePlayerCulling();
        UpdateLevelsEffect();
		UpdateBlurEffect();
	}
	public void RefreshCameraPosition()
	{
		// Snaps the smoothed rotation and ratio so the camera jumps straight to the pose with no
		// blend.
		lerpLocalRotation = localRotation;
		switch (viewType)
		{
			case ViewType.FirstPerson:
                cameraChangeRatio = 1.0f;
				UpdateFirstPersonCamera();
				break;
			case ViewType.ThirdPerson:
                cameraChangeRatio = 0.0f;
				UpdateThirdPersonCamera();
				break;
		}
	}
    void UpdateFirstPersonCamera()
    {
        if (GameManager.instance == null || GameManager.instance.player == null)
            return;
        transform.position = Vector3.Lerp(transform.position, GameManager.instance.player.nodeHeadCamera.transform.position, cameraChangeRatio);
        transform.rotation = Quaternion.Lerp(transform.rotation, GameManager.instance.player.transform.rotation * Quaternion.Euler(lerpLocalRotation), cameraChangeRatio);
    }
	void UpdateThirdPersonCamera()
	{
        if (GameManager.instance == null || GameManager.instance.player == null)
            return;
		
		// The origin sits 0.05 to the player's right at the configured height; the direction below
		// subtracts that 0.05, so the unblocked end is player right times x plus back times z.
		Vector3 cameraPos = GameManager.instance.player.transform.position + GameManager.instance.player.transform.right * 0.05f;
		cameraPos.y += thirdPersonCameraPos.y;
		
		Vector3 direction = -GameManager.instance.player.transform.forward * thirdPersonCameraPos.z + GameManager.instance.player.transform.right * (thirdPersonCameraPos.x - 0.05f);
		float maxDistance = direction.magnitude;
		direction.Normalize();
		
		RaycastHit hit;
		// A sphere of radius 0.16 travels from the origin toward the desired camera spot to find
		// the nearest obstacle.
		if (Physics.SphereCast(cameraPos, 0.16f, direction, out hit, maxDistance, layerMask))
		{
			// On a hit the length is first capped just past the hit, then eased toward it; e.g.
			// length 1.9 and hit at 1.0 gives 1.1, then moves toward 1.0 at rate 8 times
			// deltaTime.
			thirdPersonCameraDistance = Mathf.Min(thirdPersonCameraDistance, hit.distance + 0.1f);
			thirdPersonCameraDistance = Mathf.Lerp(thirdPersonCameraDistance, hit.distance, Time.deltaTime * (hit.distance < thirdPersonCameraDistance ? 8.0f : 2.0f));
		}
		else
		{
			thirdPersonCameraDistance = Mathf.Lerp(thirdPersonCameraDistance, maxDistance, Time.deltaTime * 2.0f);
		}
		cameraPos += direction * thirdPersonCameraDistance;
		// Very short booms lift the camera up to 0.22: a length of 0.25 lifts it 0.11.
		if (thirdPersonCameraDistance < 0.5f)
			cameraPos.y += (1.0f - thirdPersonCameraDistance / 0.5f) * 0.22f;
		
        transform.position = Vector3.Lerp(transform.position, cameraPos, 1.0f - cameraChangeRatio);
        transform.rotation = Quaternion.Lerp(transform.rotation, GameManager.instance.player.transform.rotation * Quaternion.Euler(lerpLocalRotation), 1.0f - cameraChangeRatio);
	}
	void UpdateAttachedCamera()
	{
		transform.position = attachNode.position;
		transform.rotation = attachNode.rotation;
	}
	void UpdateDeadCamera()
	{
        transform.position = Vector3.Lerp(transform.position, GameManager.instance.player.nodeHeadCamera.transform.position, cameraChangeRatio);
        transform.rotation = Quaternion.Lerp(transform.rotation, GameManager.instance.player.nodeHeadCamera.transform.rotation, cameraChangeRatio);
	}

    void UpdatePlayerCulling()
    {
    	bool valuePlayerInvisible = false;
        if (Global.config.lowSpecMode)
            valuePlayerInvisible = true;
        else if (camera.enabled)
        {
            if (GameManager.instance.mainCamera.attachNode != null)
            {
                valuePlayerInvisible = true;
            }
            else
            {
                // During a blend the player is hidden only when the camera is within 0.2 of the
                // player on the XZ plane, compared as squared length 0.04.
                if (GameManager.instance.mainCamera.cameraChangeRatio > 0.0f && GameManager.instance.mainCamera.cameraChangeRatio < 1.0f)
                {
                    Vector3 dir = GameHelper.ProjectPlaneXZ(GameManager.instance.player.transform.position - transform.position);
                    float len = dir.sqrMagnitude;
                    if (len < 0.04f)
                        valuePlayerInvisible = true;
                }
            }
        }

        // Clears or sets the player's layer bits without touching other bits of the mask.
        if (valuePlayerInvisible)
            camera.cullingMask &= ~GameManager.instance.player.playerLayerMask;
        else
            camera.cullingMask |= GameManager.instance.player.playerLayerMask;
    }

    void UpdateLevelsEffect()
    {
        if (levels != null)
        {
            levels.enabled = (camera != null && camera.enabled && Global.config.screenEffect && !Global.config.lowSpecMode);
            // Gamma is scaled by 50 to the output minimum, so gamma 1 gives 50 on each channel.
            levels.outputMinR = Global.config.gamma * 50.0f;
            levels.outputMinG = Global.config.gamma * 50.0f;
            levels.outputMinB = Global.config.gamma * 50.0f;
        }
    }
    void UpdateBlurEffect()
    {
        if (radialBlur == null)
            return;
		blurHitDamage = Mathf.Max(blurHitDamage - Time.deltaTime, 0.0f);
		blurEarthQuake = Mathf.Max(blurEarthQuake - Time.deltaTime, 0.0f);

		const float centerX = 0.5f;
		const float centerY = 0.5f;
		float resultAmount = 0.0f;
		float resultCenterX = centerX;
		float resultCenterY = centerY;
		if (blurHitDamage > Mathf.Epsilon)
		{
			float value = blurHitDamage;
			// Strength and center shift both scale with the remaining hit time, so the blur eases
			// out over one second.
			resultAmount = Mathf.Max(blurHitDamageStrength * 0.13f * value, resultAmount);
			resultCenterX += blurHitDamageDir.x * value * 1.5f;
			resultCenterY += blurHitDamageDir.y * value * 1.5f;
		}
		if (blurEarthQuake > Mathf.Epsilon)
		{
			float value = blurEarthQuake / blurEarthQuakeDuration;
			resultAmount = Mathf.Max(blurEarthQuakeStrength * 0.1f * value, resultAmount);
			resultCenterX += blurEarthQuakeStrength * value * (0.2f * Mathf.Sin(Time.time * 53.0f));
			resultCenterY += blurEarthQuakeStrength * value * (0.2f * Mathf.Cos(Time.time * 124.0f));
		}
		// Faintness keeps a slow sway for as long as it stays above zero.
		if (blurFaintness > Mathf.Epsilon)
		{
			resultAmount = Mathf.Max(blurFaintness * 0.13f, resultAmount);
			resultCenterX += blurFaintness * 0.13f * Mathf.Sin(Time.time * 1.72f);
			resultCenterY += blurFaintness * 0.7f * Mathf.Cos(Time.time * 2.45f);
		}
			
		// The amount is the largest of the active effects while center offsets add up; with no
		// active effect the blur component is switched off.
		if (resultAmount > Mathf.Epsilon)
		{
			radialBlur.amount = resultAmount;
			radialBlur.center.x = resultCenterX;
			radialBlur.center.y = resultCenterY;
			radialBlur.enabled = true;
		}
		else
			radialBlur.enabled = false;
    }
}
