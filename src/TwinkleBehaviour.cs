/*
 * Turns this object's particle emission on only while all of these hold: loading is done, the main
 * camera is enabled, any linked light is on, and the player is within 3 units vertically and
 * between 3 and 10 units horizontally.
 */
using UnityEngine;

public class TwinkleBehaviour : MonoBehaviour
{
    /// <summary>
    /// パーティクルのエフェクト
    /// </summary>
    public GameObject lightObject;

    /// <summary>
    /// パーティクル
    /// </summary>
    private ParticleSystem particle;

    /// <summary>
    /// ライトのコントロール
    /// </summary>
    private LightControllerBehaviour lightController;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        // Emission starts off and is reset on each enable, so only Update decides when the
        // particles show.
        if (particle != null)
        {
            particle.enableEmission = false;
        }
        if (lightObject != null)
        {
            // If no light controller is found, the light check counts as passed.
            lightController = lightObject.GetComponentInChildren<LightControllerBehaviour>();
        }
    }

    /// <summary>
    /// 有効化
    /// </summary>
    void OnEnable()
    {
        if (particle != null)
        {
            particle.enableEmission = false;
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        // Without a ParticleSystem, the component stays idle.
        if (GameManager.isLoadingComplete == false || particle == null)
        {
            return;
        }

        // エミッション判定.
        var emissionCheck = false;

        // カメラチェック.
        if (GameManager.instance.mainCamera.camera.enabled)
        {
            // ライトチェック.
            if (lightController == null || lightController.isTurnOn)
            {
                // ディスパサーとプレイヤーの差分計算.
                var diff = GameManager.instance.player.transform.position
                    - transform.position;

                // 高さ.
                if (Mathf.Abs(diff.y) < 3)
                {
                    // Squared distance avoids a square root: dx 4 and dz 3 give 25, which lies
                    // between 9 and 100, so the particles emit.
                    var sqrDistXZ = diff.x * diff.x + diff.z * diff.z;

                    // 遠すぎず近すぎず.
                    if (sqrDistXZ > 3 * 3 && sqrDistXZ < 10 * 10)
                    {
                        emissionCheck = true;
                    }
                }
            }
        }

        particle.enableEmission = emissionCheck;
    }
}
