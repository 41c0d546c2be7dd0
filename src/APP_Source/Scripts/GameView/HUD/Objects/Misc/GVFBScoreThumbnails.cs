/*
 * Fills one leaderboard thumbnail on the HUD with a player's name, score, rank and profile
 * picture, and marks whether it is the highlighted entry. VStart finds the child objects by
 * hierarchy path and caches their components. The public setters then write straight into those
 * cached components, so they can only run after VStart.
 */
using System;
using UnityEngine;
using Lib.GameEngine.Inputs.Interactions;
using Zalriro.GameLogic;

namespace Zalriro.GameView.HUD.Misc {	
	public class GVFBScoreThumbnails : Lib.GameEngine.States.GameBehaviour {
		const string PICTURE_MASK = "friend-pic-frame";
		const string PICTURE_MASK_SELECTED = "friend-pic-frame-me";
		
		int score;
		Texture profilePicture;
		GameObject background;
		
		//Object References
		GameObject profileImageObj;
		tk2dTextMesh textName;
		tk2dTextMesh textRanking;
		tk2dTextMesh textScore;
		tk2dSprite tk2dSprite;
		
		/// <summary>
		/// Each lookup uses a fixed child path. If a child is renamed or missing, Find returns null
		/// and the chained GetComponent or gameObject access throws here.
		/// </summary>
		internal override void VStart() {
			this.tk2dSprite = transform.Find("Picture Mask").GetComponent<tk2dSprite>();
			this.textName = transform.Find("TextName").GetComponent<tk2dTextMesh>();
			this.textRanking = transform.Find("TextRanking").GetComponent<tk2dTextMesh>();
			this.textScore = transform.Find("TextScore").GetComponent<tk2dTextMesh>();
			this.profileImageObj = transform.Find("Picture Mask/ProfileImage").gameObject;
			this.background = transform.Find("Picture BG").gameObject;
		}

		public void SetName (string name) {
			this.textName.text = name;
			// Commit rebuilds the tk2d text mesh so the new text is displayed. Without it, the
			// assigned text is not shown.
			this.textName.Commit();
		}
		public void SetScore (int score) {
			this.textScore.text = score.ToString();
			this.textScore.Commit();
		}
		public void SetRank (int rank) {
			// The rank gets a trailing period, so rank 3 displays as "3.".
			this.textRanking.text = rank.ToString() + ".";
			this.textRanking.Commit();
		}
		
		/// <summary>
		/// Turning the background on also swaps the mask frame to the selected-frame sprite.
		/// Turning it off restores the plain frame, so both effects always change together.
		/// </summary>
		public void EnableBackground (bool enable) {
			this.background.SetActive(enable);
			if (enable == true) {
				this.tk2dSprite.spriteId = this.tk2dSprite.GetSpriteIdByName(PICTURE_MASK_SELECTED);
			}
			else {
				this.tk2dSprite.spriteId = this.tk2dSprite.GetSpriteIdByName(PICTURE_MASK);
			}
		}
		
		public void SetProfilePicture (FBResult result) {
			// Any exception from reading result.Texture or assigning it, including a null result,
			// is caught and only logged. The previous texture then stays in place.
			try {
				this.profileImageObj.GetComponent<Renderer>().material.mainTexture = result.Texture;
			}
			catch (Exception) {
				Debug.LogWarning("No profile pict available.");
			}
		}
	}
}
