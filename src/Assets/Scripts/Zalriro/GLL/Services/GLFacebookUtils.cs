/*
 * Requests a 128-pixel square profile picture for a Facebook id through FB.API; the callback gets
 * the response.
 */
using Facebook;

namespace Zalriro.GameLogic
{
	public static class GLFacebookUtils
	{
		public static void RequestProfilePicture(string id, FacebookDelegate callback)
		{
			FB.API(id + "/picture?type=square&width=128&height=128", HttpMethod.GET, callback);
		}
	}
}
