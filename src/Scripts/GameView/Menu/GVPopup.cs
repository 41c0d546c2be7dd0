/*
 * Base class for menu popups. Show places the popup in front of the main camera and sets the
 * animator's Visible flag, and Hide clears that flag. Both raise VisibilityChanged at once, before
 * any animation has played. When the animator leaves the state named Hide, the position saved in
 * VAwake is restored, and subclasses can override VOnHideAnimationEnded to add work at that point.
 */
using System;
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public abstract class GVPopup: GameBehaviour, IGVPanel
	{
		public Popup Popup;
		protected Animator _animator;
		private	Vector3 _initialPosition;

		private delegate void StateChangedCallback();
		
		
		internal override void VAwake()
		{
			base.VAwake();
			
			// This is saved before any Show call moves the object, so VOnHideAnimationEnded can
			// put the popup back here.
			_initialPosition	= transform.position;
			
			// This relies on _animator having been set by VGetReferences before VAwake runs.
			StateMachineEvents[] events = _animator.GetBehaviours<StateMachineEvents>();
			foreach(StateMachineEvents evt in events)
				evt.StateExited += OnStateExited;
		
			// This is the default. GVNavigationManager.OpenPopup reads it to decide whether the
			// shadow mask is shown.
			AddShadow = true;
		}


		protected override void VGetReferences()
		{
			base.VGetReferences();
			
			_animator = GetComponent<Animator>();
		}
		
		
		public bool AddShadow { get; protected set; }
		
		
		public event EventHandler<PopupVisibilityChangedEventArgs> VisibilityChanged;
		
		
		public virtual void Show()
		{
			// X and y follow the main camera and z is fixed at -0.5, so the popup appears centred
			// on the current camera position.
			transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.5f);
            _animator.SetBool("Visible", true);
			
			var args = new PopupVisibilityChangedEventArgs(true);
			OnVisibilityChanged(args);
		}
		
		
		public virtual void Hide()
		{
			_animator.SetBool("Visible", false);
			
			var args = new PopupVisibilityChangedEventArgs(false);
			OnVisibilityChanged(args);
		}


		protected virtual void VOnHideAnimationEnded()
		{
			transform.position = _initialPosition;
		}
		
		
		protected virtual void VOnVisibleAnimationEnded()
		{
		}
		
		
		private void OnStateExited(object sender, StateChangedEventArgs e)
		{
			// Only leaving the state whose short name is Hide restores the position. Exits from
			// any other state are ignored.
			int hash = Animator.StringToHash("Hide");
			if(e.StateInfo.shortNameHash == hash)
				VOnHideAnimationEnded();
		}
		
		
		protected virtual void OnVisibilityChanged(PopupVisibilityChangedEventArgs args)
		{
			EventHandler<PopupVisibilityChangedEventArgs> handler	= VisibilityChanged;
			if(handler != null)
				handler(this, args);
		}
	}
}
