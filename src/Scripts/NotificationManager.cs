/*
 * Queues notification texts and shows one per TakeNotification call, in the order they were added.
 * A text already waiting in the queue is not added again, but the same text can be queued again
 * after it has been shown.
 */
using System.Collections.Concurrent;
using System.Linq;

namespace PoliceLifeS.Scripts
{
    class NotificationManager
    {
        static BlockingCollection<string> notification = new BlockingCollection<string>();

        public static void addNotification(string message)
        {
            if (!notification.Contains(message))
            {
                notification.Add(message);
            }
        }

        public static void TakeNotification()
        {
            if (notification.Count > 0)
            {
                string take = null;
                notification.TryTake(out take);
                if (take != null)
                {
                    Rage.Game.DisplayNotification(take);
                }
            }
        }
    }
}
