/*
 * Plain data of one Facebook profile: numeric id, first name, rank and score.
 */
namespace Zalriro.GameLogic
{
	public class GLFacebookProfile
	{
		public long id;
		public string firstName;
		public int rank;
		public int score;
	}
}
