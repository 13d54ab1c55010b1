/*
 * A ghost head spawns around the player after a cooldown, slides in toward a point at the player's
 * head height, and damages the player when it gets close enough. Update runs the sleep or the
 * awake logic once loading is complete, and LateUpdate then positions the mesh and fades its tint
 * toward the visibility those methods set. While awake, the head shows only when the camera looks
 * away from it. It gives up if the player dies or moves beyond maxEscapeDistance from where it
 * spawned.
 */
using UnityEngine;

public class GhostWomanHeadBehaviour : MonoBehaviour {
    public MeshRenderer renderer { get; protected set; }

    public float spawnDistance = 5.0f;
    public float moveSpeed = 0.5f;
    public float attackableDistance = 0.5f;
    public float maxEscapeDistance = 5.0f;
    public float playerHeight = 1.1f;
    public string ghostSoundName = string.Empty;
    public string attackHitSoundName = string.Empty;
    public string reaction1SoundName = string.Empty;
    public string reaction2SoundName = string.Empty;
    private bool isWakeup;
    private float cooltime;
    private float distance;
    private float visibility;
    private float visibilityLerp;
    private Vector3 escapePosition = Vector3.zero;
    private Color tintColor = Color.white;
    private float tintColorAlpha = 1.0f;
    private bool attack;

    void Awake() {
        renderer = GetComponent<MeshRenderer>();
        if (renderer != null) {
            // The authored alpha is cached so LateUpdate can scale it: alpha 0.8 at visibilityLerp
            // 0.5 gives 0.4.
            tintColor = renderer.material.GetColor("_TintColor");
            tintColorAlpha = tintColor.a;
            visibility = 0.0f;
            visibilityLerp = 0.0f;
            renderer.enabled = false;
        }
    }

    void OnEnable () {
        if (renderer != null) { renderer.enabled = false; }
        this.isWakeup = false;
        // The difficulty value indexes the table from one, so difficulty 1 reads element 0.
        this.cooltime = Constants.womanHeadCooltime[(int)Global.playerInfo.difficulty - 1];
        this.visibility = 0.0f;
        this.visibilityLerp = 0.0f;
        this.attack = false;
	}

    void OnDisable() {
        if (this.isWakeup) {
            // The ghost sound plays only from spawn until sleep, so there is something to stop
            // only while awake.
            Global.sound.Stop(this.name, true);
        }
        this.isWakeup = false;
        this.visibility = 0.0f;
        this.visibilityLerp = 0.0f;
        this.attack = false;
    }

	void Update () {
        if (!GameManager.isLoadingComplete){
            return;
        }
        if (isWakeup) {
            WakeUpBehaviour();
        } else {
            SleepBehaviour();
        }
    }

    void LateUpdate() {
        // This is an exponential ease: at a deltaTime of 0.02 it closes 10% of the remaining gap
        // each frame.
        this.visibilityLerp = Mathf.Lerp(this.visibilityLerp, this.visibility, Time.deltaTime * 5.0f);
        if (this.visibilityLerp > 0.0f) {
            if (this.attack) {
                // After a hit, the head is pinned 0.27 below and 0.23 ahead of the camera in
                // camera space, so it fills the view while it fades.
                this.transform.position = GameManager.currentCamera.transform.position + GameManager.currentCamera.transform.TransformDirection(0.0f, -0.27f, 0.23f);
                this.transform.rotation = GameManager.currentCamera.transform.rotation;
            } else {
                Vector3 basePosition = GameManager.instance.player.transform.position + Vector3.up * playerHeight;
                // The head keeps its current direction from the head-height point, but its range
                // is reset to distance, so it moves inward as distance shrinks and follows the
                // player.
                this.transform.position = basePosition + (this.transform.position - basePosition).normalized * distance;
                this.transform.rotation = GameManager.currentCamera.transform.rotation;
            }
            tintColor.a = tintColorAlpha * this.visibilityLerp;
            renderer.material.SetColor("_TintColor", tintColor);
            renderer.enabled = true;
        } else {
            renderer.enabled = false;
        }
    }

    void SleepBehaviour() {
        // The table's cooldown only counts down on Hard or above; on easier settings the head
        // appears only after WakeUp sets the one-second cooldown, which counts down everywhere.
        if ((int)Global.playerInfo.difficulty >= (int)LevelofDifficulty.Hard || this.cooltime <= 1.0f) {
            this.cooltime = Mathf.Max(this.cooltime - Time.deltaTime, 0.0f);
        }
        if (this.cooltime > 0.0f) {
            return;
        }

        Vector3 randomDirection = Vector3.zero;
        // Horizontal components span ±10 while the vertical spans only 0..1, so after normalizing,
        // spawns lie near the horizon and never below head height.
        randomDirection.x += Random.Range(-10.0f, 10.0f);
        randomDirection.z += Random.Range(-10.0f, 10.0f);
        randomDirection.y += Random.Range(0.0f, 1.0f);
        randomDirection.Normalize();
        this.transform.position = GameManager.instance.player.transform.position + Vector3.up * playerHeight + randomDirection * spawnDistance;

        this.isWakeup = true;
        this.cooltime = Constants.womanHeadCooltime[(int)Global.playerInfo.difficulty - 1];
        this.distance = spawnDistance;
        // The player's position at spawn anchors the escape check.
        this.escapePosition = GameManager.instance.player.transform.position;
        this.visibility = 0.0f;
        this.attack = false;

        if (!string.IsNullOrEmpty(ghostSoundName)) {
            Global.sound.Play(ghostSoundName, this.name, this.gameObject);
        }
    }

    void WakeUpBehaviour() {
        // Going to sleep restarts the cooldown path; the head fades out and its sound stops, as
        // when the player escapes.
        if (GameManager.instance.player.isDead) {
            this.isWakeup = false;
            this.visibility = 0.0f;
            Global.sound.Stop(this.name, false);
            return;
        }

        // With the defaults of 5 and 0.5, the head reaches attackableDistance after 9 seconds.
        this.distance = Mathf.Max(this.distance - moveSpeed * Time.deltaTime, 0.0f);
        if (this.distance < attackableDistance) {
            GameManager.instance.player.TakeDamage(10.0f, Vector3.zero);
            this.isWakeup = false;
            this.visibility = 0.0f;
            // Forcing visibilityLerp to 1 while visibility is 0 makes the attack pose appear at
            // full strength and then fade out.
            this.visibilityLerp = 1.0f;
            this.attack = true;

            Global.sound.Stop(this.name, false);
            if (!string.IsNullOrEmpty(attackHitSoundName)) {
                Global.sound.Play(attackHitSoundName, string.Empty);
            }
            if (GameManager.instance.player.standingState == PlayerBehaviour.StandingState.Standing) {
                if (!string.IsNullOrEmpty(reaction1SoundName)) {
                    Global.sound.Play(reaction1SoundName, string.Empty);
                }
            } else {
                if (!string.IsNullOrEmpty(reaction2SoundName)) {
                    Global.sound.Play(reaction2SoundName, string.Empty);
                }
            }
        } else if ((this.escapePosition - GameManager.instance.player.transform.position).sqrMagnitude > (this.maxEscapeDistance * this.maxEscapeDistance)) {
            this.isWakeup = false;
            this.visibility = 0.0f;
            Global.sound.Stop(this.name, false);
        } else {
            float value = Vector3.Dot(GameManager.currentCamera.transform.forward, (this.transform.position - GameManager.currentCamera.transform.position).normalized);
            // The dot product is 1 when the camera faces the head straight on, giving 0
            // visibility. A dot of 0.75 gives 0.5, and a dot of 0.5 or less gives full visibility.
            this.visibility = Mathf.Min((1.0f - value) * 2.0f, 1.0f);
        }
    }

    public void WakeUp() {
        // This is ignored while awake. It also overrides a shorter remaining cooldown: 0.3 seconds
        // left on Hard becomes 1.
        if (!this.isWakeup) {
            this.cooltime = 1.0f;
        }
    }
}
