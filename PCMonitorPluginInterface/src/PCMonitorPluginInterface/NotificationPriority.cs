namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// Notification priority
    /// </summary>
    public enum NotificationPriority : int {
        /// <summary>
        /// A critical notification and NOT to be missed
        /// </summary>
        CRITICAL = 3,
        /// <summary>
        /// An elevated notification (should be read as an important notification)
        /// </summary>
        ELEVATED = 2,
        /// <summary>
        /// A normal notification (should be read under normal circumstances)
        /// </summary>
        NORMAL = 1,
        /// <summary>
        /// A low priority message (should be processed when the user has time)
        /// </summary>
        LOW = 0
    };
}
