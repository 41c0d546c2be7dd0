using System.Collections.Generic;
using System.Linq;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.GameLogic;
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVLevelsBonus: GameBehaviour
	{
		private const int TRIGGER_LEVEL_W1_PACK1 = 1;
		private const int TRIGGER_LEVEL_W1_PACK2 = 2;
		private const int TRIGGER_LEVEL_W1_PACK3 = 3;

		private const int TRIGGER_LEVEL_W2_PACK1 = 4;
		private const int TRIGGER_LEVEL_W2_PACK2 = 5;
		private const int TRIGGER_LEVEL_W2_PACK3 = 6;

		public int _worldNumber = 0;

		private Animator _bonusesW1_1;
		private Animator _bonusesW1_2;
		private Animator _bonusesW1_3;

		private GVLevel[] _vLevels_1;
		private GVLevel[] _vLevels_2;
		private GVLevel[] _vLevels_3;
		
		private GVLevel	_firstLevelBonus;

		protected override void VGetReferences()
		{
			base.VGetReferences();

			_bonusesW1_1	= transform.Find( "Level 1 - 3" ).GetComponent<Animator>();
			_bonusesW1_2	= transform.Find( "Level 4 - 6" ).GetComponent<Animator>();
			_bonusesW1_3	= transform.Find( "Level 7 - 9" ).GetComponent<Animator>();
		}


		override internal void VStart()
		{
			// Récupération de tous les components des niveaux contenus dans les packs de niveaux bonus.
			_vLevels_1 = _bonusesW1_1.gameObject.GetComponentsInChildren<GVLevel>();
			_vLevels_2 = _bonusesW1_2.gameObject.GetComponentsInChildren<GVLevel>();
			_vLevels_3 = _bonusesW1_3.gameObject.GetComponentsInChildren<GVLevel>();

			// Séparation en sous-tableaux pour associer chaque niveau à son modèle associé.
			FeedModels( _vLevels_1 );
			FeedModels( _vLevels_2 );
			FeedModels( _vLevels_3 );
		}


		/// <summary>
		/// Associe à chaque niveau son modèle de donnée.
		/// </summary>
		void FeedModels( GVLevel[] vLevels )
		{
			for( int i = 0; i < vLevels.Length; i++ )
			{
				vLevels[i].ModelLevel = GDDataManager.ModelGame.worlds.SingleOrDefault( q => q.number == _worldNumber ).levels.SingleOrDefault( q => q.levelId == vLevels[i].id );
			}
		}


		public List<GVLevel> UnlockBonus( int worldNumber, string levelId, int bonusTrigger, bool animAlreadyPlayed )
		{
			List<GVLevel> vLevelUnlocked	= new List<GVLevel>();

			switch( bonusTrigger )
			{
			case TRIGGER_LEVEL_W1_PACK1:
				// Récupération des niveaux à afficher ou débloquer selon le pack d'achat associé.
				vLevelUnlocked = GetLevelPack( "levelbonus.w1.pack1", _vLevels_1, levelId );
				
				// Lancement de l'animation de description du "level pack" selon la progression et si l'animation doit être affichée
				_bonusesW1_1.SetInteger( "State", GetUnlockState( vLevelUnlocked ) );
				_bonusesW1_1.SetBool( "AlreadyUnlocked", animAlreadyPlayed );
				break;

			case TRIGGER_LEVEL_W1_PACK2:
				vLevelUnlocked = GetLevelPack( "levelbonus.w1.pack2", _vLevels_2, levelId );
				_bonusesW1_2.SetInteger( "State", GetUnlockState( vLevelUnlocked ) );
				_bonusesW1_2.SetBool( "AlreadyUnlocked", animAlreadyPlayed );
				break;

			case TRIGGER_LEVEL_W1_PACK3:
				vLevelUnlocked = GetLevelPack( "levelbonus.w1.pack3", _vLevels_3, levelId );
				_bonusesW1_3.SetInteger( "State", GetUnlockState( vLevelUnlocked ) );
				_bonusesW1_3.SetBool( "AlreadyUnlocked", animAlreadyPlayed );
				break;
			}

			return vLevelUnlocked;
		}


		List<GVLevel> GetLevelPack( string storeItemId, GVLevel[] levels, string levelId )
		{
			var vLevelUnlocked	= new List<GVLevel>();

			// Si le joueur à du accéder aux niveaux via cet item de la boutique
			if( GLStore.MenuInstance.HasGood( storeItemId ) )
				vLevelUnlocked = GetLevelsToDisplay( levels, levelId );

			return vLevelUnlocked;
		}


		/// <summary>
		/// Etat de la deverrouillage du pack de niveaux bonus.
		/// </summary>
		int GetUnlockState( List<GVLevel> levels )
		{
			bool unlocked	= false;
			int state = 1; 	// 1 -> Rien de Visitble dans le pack, 
							// 2 -> Présentation des niveaux, 
							// 3 -> Création du bouton d'accès pour y jouer

			for( int i = 0; i < levels.Count; i++ )
			{
				if( levels[i].ModelLevel.succeed )
					unlocked = true;
				else
				{
					unlocked = false; 
					break;
				}
			}

			if( levels.Count > 0 )
				state = unlocked ? 3 : 2;
			
			return state;
		}


		List<GVLevel> GetLevelsToDisplay( GVLevel[] levels, string currentLevelId )
		{
			List<GVLevel> vLevelDisplayed	= new List<GVLevel>();

			int lastSucceedLevelIndex	= -1;

			for( int i = 0; i < levels.Length; i++ )
			{
				if( levels[i].ModelLevel.succeed )
				{
					vLevelDisplayed.Add( levels[i] );
					lastSucceedLevelIndex = i;
				}
			}

			if( lastSucceedLevelIndex < levels.Length - 1 )
				vLevelDisplayed.Add( levels[lastSucceedLevelIndex +1] );

			return vLevelDisplayed;
		}
	}
}
