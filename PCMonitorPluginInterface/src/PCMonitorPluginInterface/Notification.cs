namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// Contains notification info
    /// </summary>
    public class Notification
    {
        private string message;
        private NotificationPriority priority;

        /// <summary>
        /// Gets the notification message to be processed
        /// </summary>
        public string Message {
            get {
                return this.message;
            }
        }

        /// <summary>
        /// Gets the notification's priority
        /// </summary>
        public NotificationPriority Priority {
            get {
                return this.priority;
            }
        }

        /// <summary>
        /// Only ClientPlugin creates notifications. Its message there is already trimmed, non-empty
        /// and at most 5000 characters.
        /// </summary>
        internal Notification( string message, NotificationPriority priority )
        {
            this.message = message;
            this.priority = priority;
        }
    }
}
