/*
 * Unity calls the four overrides as the animator enters or leaves a sub-state machine or a state.
 * Each packs its arguments into an event-args object and hands it to a helper, which raises the
 * matching C# event with this behaviour as sender. With no subscribers the helpers do nothing.
 */
using System;
using UnityEngine;

// A custom animator state machine behaviour which allows pre-programmed events to
// be subscribed to based on StateMachine and State transitions.
public class StateMachineEvents : StateMachineBehaviour
{
	public event EventHandler<MachineStateChangedEventArgs> MachineStateEntered;
	public event EventHandler<MachineStateChangedEventArgs> MachineStateExited;
	public event EventHandler<StateChangedEventArgs> StateEntered;
	public event EventHandler<StateChangedEventArgs> StateExited;

	override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
		MachineStateChangedEventArgs args = new MachineStateChangedEventArgs(animator, stateMachinePathHash);
		OnStateMachineEntered(args);
	}

	override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
		MachineStateChangedEventArgs args = new MachineStateChangedEventArgs(animator, stateMachinePathHash);
		OnStateMachineExited(args);
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		StateChangedEventArgs args = new StateChangedEventArgs(animator, stateInfo, layerIndex);
		OnStateEntered(args);
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		StateChangedEventArgs args = new StateChangedEventArgs(animator, stateInfo, layerIndex);
		OnStateExited(args);
	}

	/// <summary>
	/// Unlike the other three raisers this one is public, so outside code can fire
	/// MachineStateEntered by hand with its own arguments.
	/// </summary>
	public void OnStateMachineEntered(MachineStateChangedEventArgs args)
	{
		if (MachineStateEntered != null)
			MachineStateEntered(this, args);
	}

	void OnStateMachineExited(MachineStateChangedEventArgs args)
	{
		if (MachineStateExited != null)
			MachineStateExited(this, args);
	}

	void OnStateEntered(StateChangedEventArgs args)
	{
		if (StateEntered != null)
			StateEntered(this, args);
	}

	void OnStateExited(StateChangedEventArgs args)
	{
		if (StateExited != null)
			StateExited(this, args);
	}
}

/// <summary>
/// Carries the animator and the path hash of the sub-state machine entered or exited; private
/// setters leave handlers read-only access.
/// </summary>
public class MachineStateChangedEventArgs : EventArgs
{
	public Animator Animator { get; private set; }
	public int StateMachinePathHash { get; private set; }
	
	public MachineStateChangedEventArgs(Animator animator, int stateMachinePathHash)
	{
		this.Animator = animator;
		this.StateMachinePathHash = stateMachinePathHash;
	}
}

/// <summary>
/// Carries the animator, a copy of the state info (AnimatorStateInfo is a struct) and the layer
/// index for one state entry or exit.
/// </summary>
public class StateChangedEventArgs : EventArgs
{
	public Animator Animator { get; private set; }
	public AnimatorStateInfo StateInfo { get; private set; }
	public int LayerIndex { get; private set; }

	public StateChangedEventArgs(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.Animator = animator;
		this.StateInfo = stateInfo;
		this.LayerIndex = layerIndex;
	}
}
