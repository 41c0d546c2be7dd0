/*
 * Menu action and error kinds: Google Play requests, and errors of login, logout or feed.
 */
namespace Zalriro.GameLogic
{
	public enum GPSActionEnum { Login, ShowAchievements, ShowLeaderboard, Logout }

	public enum ErrorType { LOGIN, LOGOUT, FEED }
}
