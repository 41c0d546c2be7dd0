using System;
using System.Collections.Generic;
using Zalriro.GameLogic;
using Lib.GameEngine.States;
using Lib.Utils;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVNavigationManager: GameBehaviour
	{
		private Animator _animator;
		private View? _currentView = null;
		private View? _previousView = null;
		private IDictionary<View, GVView> _views;
		private IDictionary<Popup, GVPopup> _popups;

		private GVShadowMask _shadowMask;
		private Popup? _currentPopup = null;
		
		
		public void Awake()
		{
			Instance = this;
		}
		
		
		internal override void VAwake()
		{
			base.VAwake();
			
			_views		= new Dictionary<View, GVView>();
			_popups		= new Dictionary<Popup, GVPopup>();
			_currentPopup = null;
			
			// Put a null value on current view.
			_currentView	= null;
			_previousView	= null;
			
			// Get all GVPopup and create them.
			GVPopup[] popups = transform.GetComponentsInChildren<GVPopup>();
			foreach(GVPopup popup in popups)
			{
				_popups.Add(popup.Popup, popup);
			}
			
			// Get all state machine node events and attach what they need to.
			StateMachineEvents[] stateMachineEvents = _animator.GetBehaviours<StateMachineEvents>();
			foreach(StateMachineEvents stateMachineEvent in stateMachineEvents)
			{
				stateMachineEvent.StateEntered += (object sender, StateChangedEventArgs e) =>
				{
					OnViewNodeEntered(e);
				};
			}

			// Get all views
			GVView[] views = transform.GetComponentsInChildren<GVView>();
			foreach(GVView view in views)
			{
				_views.Add(view.View, view);
			}
		}
		
		
		protected override void VGetReferences()
		{
			base.VGetReferences();
			
			_animator		= GameObjectUtils.GetComponent<Animator>(gameObject);
			_shadowMask		= FindObjectOfType<GVShadowMask>();
		}
		
		
		internal override void VStart()
		{
			base.VStart();
		
			_animator.SetBool("Direct play", GLGlobalStates.instance.BackFromLevel);
			CurrentView = GLGlobalStates.instance.BackFromLevel ? View.Inventory : View.Splash;
		}
		
		
		/// <summary>
		/// Unity Callback
		/// </summary>
		internal override void VUpdate()
		{
			base.VUpdate();

			CheckBackButton();
		}


		/// <summary>
		/// Signals that the data is loaded.
		/// </summary>
		public void DataLoaded()
		{
			_animator.SetBool("Loaded", true);
		}
		
		
		/// <summary>
		/// Goes to.
		/// </summary>
		/// <param name="view">The view.</param>
		public static void GoTo(View view)
		{
			Instance.CurrentView = view;
		}
		
		
		/// <summary>
		/// Opens a popup.
		/// </summary>
		/// <param name="popup">Popup.</param>
		public static GVPopup OpenPopup(Popup popup)
		{
			if(Instance._currentPopup != null)
				ClosePopup((Popup)Instance._currentPopup);
			
			
			Instance._shadowMask.Visible = Instance._popups[popup].AddShadow;
			Instance._popups[popup].Show();
			Instance._currentPopup = popup;
							
			return GetPopup (popup);
		}
		
		
		/// <summary>
		/// Closes the popup.
		/// </summary>
		/// <param name="popup">Popup.</param>
		public static void ClosePopup(Popup popup)
		{
			Instance._shadowMask.Visible = false;
			Instance._popups[popup].Hide();	
			Instance._currentPopup = null;
		}
		
		
		public static void TakeAPicture()
		{
			Instance._animator.SetTrigger("Picture");
		}
		
		
		/// <summary>
		/// Gets the popup.
		/// </summary>
		/// <returns>The popup.</returns>
		/// <param name="popup">Popup.</param>
		public static GVPopup GetPopup(Popup popup)
		{
			if(Instance._popups.ContainsKey(popup))
				return Instance._popups[popup];
			
			return null;
		}


		private void CheckBackButton()
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if (CurrentView == View.Main)
				{
					GVPopupConfirm popup = (GVPopupConfirm) GetPopup(Popup.Confirm);
					popup.ConfirmAction += ExitConfirmed;
					popup.LocalizedKey = "global.label.exit";
					popup.Show();
				}
				else
				{
					if (CurrentPopup != null)
						ClosePopup ((Popup)CurrentPopup);
					else
						GoTo (View.Main);
				}
			}
		}
		
		
		/// <summary>
		/// Handles the exit confirmation.
		/// </summary>
		private void ExitConfirmed(object sender, ConfirmPopupActionEventArgs args)
		{
			GVPopupConfirm popup = (GVPopupConfirm) GetPopup(Popup.Confirm);
			popup.ConfirmAction -= ExitConfirmed;
			
			if(args.ConfirmAction == ConfirmPopupAction.Confirm)
				Application.Quit();
			else
				popup.Hide();
		}

		
		
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static GVNavigationManager Instance { get; private set; }
		
		
		/// <summary>
		/// Gets or sets the current view.
		/// </summary>
		/// <value>The current view.</value>
		public View? CurrentView
		{
			get { return _currentView; }
			private set
			{
				_previousView = _currentView;
				
				if(value == null)
				{
					_currentView = null;
					return;
				}
				
				if(CurrentView != null)
					_views[CurrentView.Value].Hide();

				_currentView = value;
				_views[CurrentView.Value].Show();

				_animator.SetInteger("View", (int)CurrentView);
				
				var args = new ViewChangedEventArgs(CurrentView.Value, _previousView);
				OnViewChanged(args);
			}
		}
		
		
		public GVShadowMask ShadowMask
		{
			get {return _shadowMask;}
			private set {_shadowMask = value;}
		}
		
		
		/// <summary>
		/// Gets the current popup.
		/// </summary>
		/// <value>The current popup.</value>
		public Popup? CurrentPopup
		{
			get {return _currentPopup;}
			private set {_currentPopup = value;}
		}
		
		
		/// <summary>
		/// Occurs when view changed.
		/// </summary>
		public event EventHandler<ViewChangedEventArgs> ViewChanged;
		
		
		/// <summary>
		/// Occurs when view node entered.
		/// </summary>
		public event EventHandler<StateChangedEventArgs> ViewNodeEntered;

		
		
		
		private void OnViewNodeEntered(StateChangedEventArgs args)
		{
			EventHandler<StateChangedEventArgs> handler	= ViewNodeEntered;
			if(handler != null)
				handler(this, args);
		}
		
		
		private void OnViewChanged(ViewChangedEventArgs args)
		{
			EventHandler<ViewChangedEventArgs> handler	= ViewChanged;
			if(handler != null)
				handler(this, args);
		}
	}
}
