namespace Zalriro.GameLogic
{
	public enum GPSActionEnum { Login, ShowAchievements, ShowLeaderboard }

	public enum ErrorType { LOGIN, LOGOUT, FEED }
}
