/*
 * Keeps a current and a pending state: TransitionState only sets the pending one, IsMaintainState
 * compares both as strings, and ChangedState commits it.
 */
using UnityEngine;

public class FiniteStateMachine<T> {
	public T currState { get; private set; }
	public T nextState { get; private set; }

	public FiniteStateMachine() {
	}

	public void InitFSM(T initState) {
		currState = initState;
		nextState = initState;
	} 

	public void TransitionState(T nextState) {
		this.nextState = nextState;
	} 

	public bool IsMaintainState() {
		return (currState.ToString() == nextState.ToString() ? true : false);
	} 

	public void ChangedState() {
		currState = nextState;
	} 
}
