/*
 * Shows more overlay images as the player's HP drops, once loading is done, and hides them
 * whenever both the main and point cameras are disabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class BloodyRectBehaviour : MonoBehaviour
{
    public Image[] images = null;

    void Awake()
    {

        for (int i = 0; i < this.images.Length; ++i)
            this.images[i].gameObject.SetActive(false);
    }

    void Update()
    {
        if (GameManager.isLoadingComplete == false)
            return;

        if (GameManager.instance.mainCamera.camera.enabled || GameManager.instance.pointCamera.camera.enabled)
        {
            float segmentHP = Global.playerInfo.maxHP / (this.images.Length + 1);
            for (int i = 0; i < this.images.Length; ++i)
            {
                // HP is split into Length+1 bands. With maxHP 100 and three images, segmentHP is
                // 25, so images 0, 1 and 2 turn on below 75.1, 50.1 and 25.1 HP.
                this.images[i].gameObject.SetActive(Global.playerInfo.curHP < (Global.playerInfo.maxHP - (segmentHP * (i + 1))) + 0.1f);
                this.images[i].enabled = true;
            }
        }
        else
        {
            // Only the Image component is disabled here, so each object's active state from the HP
            // check is kept until a camera is enabled again.
            for (int i = 0; i < this.images.Length; ++i)
                this.images[i].enabled = false;
        }
    }

    public void OnDamaged() {
    }
}
