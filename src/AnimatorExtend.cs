using UnityEngine;

/// <summary>
/// Sits on an actor's mesh beside its Animator. Cutscenes give the Animator their own controller;
/// change_original_controller puts back the one the actor woke with.
/// </summary>
public class AnimatorExtend : MonoBehaviour
{
	private Animator _animator = null;
	private RuntimeAnimatorController _original_controller = null;

	void Awake()
	{
		_animator = GetComponent<Animator>();
		if (_animator != null)
		{
			_original_controller = _animator.runtimeAnimatorController;
		}
	}

	public void change_original_controller()
	{
		if (_animator == null)
			return;

		if (_animator.runtimeAnimatorController != _original_controller)
		{
			_animator.runtimeAnimatorController = _original_controller;
		}
	}
}
