/*
 * Push driver contract: the device token, subscription, and scheduling or clearing local
 * notifications.
 */
namespace Zalriro.GameLogic
{
	public interface IGLPushDriver
	{
		string Token { get; }
		void Subscribe();
		void ScheduleLocalNotification();
		void ClearLocalNotifications();
	}
}
