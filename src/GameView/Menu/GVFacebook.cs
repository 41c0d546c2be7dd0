/*
 * Fills the connected Facebook panel. Once the login manager reports a profile, the first name
 * becomes the localization variable "username" and the profile picture is requested. When the
 * picture arrives, it replaces the default image. VAwake subscribes to the login event before
 * VStart asks the manager for the login process.
 */
using UnityEngine;
using Lib.Utils;
using Lib.Localization;
using Lib.GameEngine.States;
using Facebook;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Menu
{
    public class GVFacebook : GameBehaviour
    {

        private GameObject facebookProfilePicture;
		private GameObject facebookDefaultProfilePicture;

        internal override void VAwake()
        {
            base.VAwake();

			facebookProfilePicture = transform.Find("Connected/Panel/Image profile").gameObject;
			facebookDefaultProfilePicture = transform.Find("Connected/Panel/Image default").gameObject;

			GLFacebookManager.instance.OnFacebookLogged += OnFacebookLogged;

        }


        internal override void VStart()
        {
            base.VStart();

			GLFacebookManager.instance.GetFacebookLoginProcess();
        }

        private void OnFacebookLogged(GLFacebookProfile profile)
        {
			Localize.instance.SetVariable("username", profile.firstName);

			GLFacebookUtils.RequestProfilePicture(profile.id.ToString(), SetProfilePictureFB);
        }

		public void SetProfilePictureFB(FBResult result)
		{
			// The downloaded texture goes onto the profile image's material, and the placeholder
			// image is hidden.
			facebookProfilePicture.GetComponent<Renderer>().material.mainTexture = result.Texture;
			facebookDefaultProfilePicture.SetActive(false);
		}

        private void ACT_Login()
        {
            GLFacebookManager.instance.Login(false, false, false);
        }


    }
}
