/*
 * Runs one timed trap pass as a coroutine. A sound plays on this object until the player comes
 * within hitRange horizontally; then the player takes damage once and a hit sound plays. When
 * lifeTime runs out, any remaining sound fades and the object deactivates.
 */
using UnityEngine;
using System.Collections;

public class TrapBehaviour : MonoBehaviour {

	#region InspectorParams

	// 発射音（徐々に近づいてくる音）.
	public string soundName = string.Empty;

	// ヒット音.
	public string hitSoundName = string.Empty;

	// ヒット判定が出る範囲.
	public float hitRange = 0.5f;

	#endregion

	private Transform targetTransform = null;

	public void Launch(float lifeTime, float damage)
	{
		targetTransform = GameManager.instance.player.transform;
		this.gameObject.SetActive(true);
		StartCoroutine(CoroutineUpdate(lifeTime, damage));
	}

	private IEnumerator CoroutineUpdate(float lifeTime, float damage)
	{
		yield return null;

		// The instance ID makes the alias unique, so stopping this trap's sound cannot stop
		// another trap's sound with the same name.
		string soundAliasName = this.name + "_" + this.GetInstanceID();

		// 徐々に近づいてくる音.
		if (!string.IsNullOrEmpty(soundName))
		{
			Global.sound.Play(soundName, soundAliasName, this.gameObject);
		}
		
		float time = 0;
		bool collisioned = false;

		while ((time += Time.deltaTime) < lifeTime)
		{
			if (collisioned == false)
			{
				// x-z平面のみで、当たったかどうか判定.
				Vector3 diff = targetTransform.position - this.transform.position;
				// Dropping height compares only x-z distance: with hitRange 0.5, the trap hits
				// when the player is within 0.5 units horizontally, at any height.
				diff.y = 0;

				// 当たりそうな音は停止する.
				if (diff.sqrMagnitude < (this.hitRange * this.hitRange))
				{
					// 当たったので止める.
					Global.sound.Stop(soundAliasName, true);

					// ヒット音を再生する.
					if (!string.IsNullOrEmpty(this.hitSoundName))
					{
						Global.sound.Play(this.hitSoundName, string.Empty, this.transform.position);
					}

					// ダメージ処理.
					GameManager.instance.player.TakeDamage(damage, Vector3.zero);
					// The flag keeps damage to one hit per launch.
					collisioned = true;
				}

				yield return null;
			}
			else
			{
				yield return null;
			}
		}

		// 時間到達しているので、ここまでに音を止めていない場合は、フェードアウトで消す.
		Global.sound.Stop(soundAliasName, false);
		this.gameObject.SetActive(false);
	}
}
