/*
 * Holds the menu state of one world: collected and total larva counts mirrored into text meshes, a
 * map of its levels, and an optional bonus-levels child. UnlockBonus forwards to that child with
 * the world number, and PlayCutScene raises CutSceneLaunched carrying the same number.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Lib.Localization;

namespace Zalriro.GameView.Menu
{
	public class GVWorld : Lib.GameEngine.States.GameBehaviour
	{
		private int _collectedLarvas;
		private int _totalLarvas;
		private GVLevelsBonus _levelsBonus;
		
		#region public attributes

		/// <summary>
		/// Identifies this world in UnlockBonus calls and in CutSceneLaunched arguments.
		/// </summary>
		public int _worldNumber;

		
		public tk2dTextMesh _totalLarvasTextMesh;
		public tk2dTextMesh _collectedLarvasTextMesh;

		public event System.EventHandler<CutSceneLaunchedEventArgs> CutSceneLaunched;
		
		#endregion

		#region private attributes
		
		private WorldXML _modelWorld;
		private Dictionary<string, GVLevel> _levels;
		
		#endregion

		

		public int CollectedLarvas
		{
			set 
			{
				// Setting either count also rewrites its text mesh, so the display follows the
				// property.
				this._collectedLarvas = value;
				_collectedLarvasTextMesh.text = this._collectedLarvas.ToString();
			}
			get {return this._collectedLarvas;}
		}

		public int TotalLarvas
		{
			set 
			{
				this._totalLarvas = value;
				_totalLarvasTextMesh.text = this._totalLarvas.ToString();
			}
			get {return this._totalLarvas;}
		}

		public Dictionary<string, GVLevel> Levels
		{
			set{_levels = value;}
			get{return _levels;}
		}

		internal override void VAwake () 
		{
			base.VAwake();
			// The bonus child is optional; _levelsBonus stays null without it, so UnlockBonus may
			// only be called on worlds that have one.
			if(transform.Find("Levels bonus") != null)
			{
				_levelsBonus = transform.Find("Levels bonus").GetComponent<GVLevelsBonus>();
			}

		}

		public List<GVLevel> UnlockBonus(string levelId, int bonusTrigger, bool animAlreadyPlayed)
		{
			return _levelsBonus.UnlockBonus(_worldNumber, levelId, bonusTrigger, animAlreadyPlayed);
		}

		private void PlayCutScene()
		{
			CutSceneLaunchedEventArgs args = new CutSceneLaunchedEventArgs(_worldNumber);
			OnCutSceneLaunched(args);
		}

		private void OnCutSceneLaunched(CutSceneLaunchedEventArgs args)
		{
			if (this.CutSceneLaunched != null)
			{
				this.CutSceneLaunched(this, args);
			}
		}
	}
}
