using System;
using System.Threading;

using System.Windows.Forms;

namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// Base class for a client plugin of PC Monitor.
    /// </summary>
    public abstract class ClientPlugin : IDataStore
    {
        #region Delegates

        public delegate bool NotificationAddedDelegate( object sender, Notification notification );
        public delegate void TraceDelegate( object sender, string logMessage );
        public delegate bool CanSendNotificationsDelegate( object sender );
        public delegate ComputerInfo ComputerInfoDelegate( object sender );
        public delegate string GetValueForKeyDelegate( object sender, string key );
        public delegate void SetValueForKeyDelegate( object sender, string key, string value );

        #endregion

        #region Events

        /// <summary>
        /// Each event is wired by the host. When a handler is missing, the wrapper methods below
        /// fall back to null, false or doing nothing.
        /// </summary>
        public event NotificationAddedDelegate OnNotificationAdded;
        public event TraceDelegate OnTrace;
        public event CanSendNotificationsDelegate OnCanSendNotifications;
        public event ComputerInfoDelegate OnComputerInfo;
        public event GetValueForKeyDelegate OnGetValueForKey;
        public event SetValueForKeyDelegate OnSetValueForKey;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the details for the current computer
        /// </summary>
        /// <returns></returns>
        public ComputerInfo GetComputerInfo()
        {
            // Returns null until the host subscribes to OnComputerInfo, so callers must handle a
            // missing ComputerInfo.
            if ( OnComputerInfo != null ) {
                return OnComputerInfo( this );
            }
            return null;
        }

        /// <summary>
        /// Gets the minimum required agent version.
        /// Return null to not set a version.
        /// </summary>
        /// <returns>The minimum required agent version or null if no version is required</returns>
        public virtual Version GetMinimumRequiredAgentVersion()
        {
            // Null means any agent version is accepted. Override to return a Version to require a
            // minimum.
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a flag indicating if notification can be sent
        /// </summary>
        public bool CanSendNotifications {
            get {
                // Both handlers must be present. If the host reports it can send but nobody
                // listens for added notifications, this is still false.
                if ( OnNotificationAdded == null ) {
                    return false;
                }
                return ( OnCanSendNotifications != null ) && OnCanSendNotifications( this );
            }
        }

        #endregion

        #region Send Notification

        /// <summary>
        /// Send a notification to all devices
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="priority">The messages's priority</param>
        public bool SendNotificationToAllDevices( string message, NotificationPriority priority )
        {
            // Null or whitespace-only messages throw before the can-send check. An invalid message
            // therefore fails even when sending is disabled.
            if ( ( message == null ) || ( message.Trim().Length == 0 ) ) {
                throw new Exception( "Invalid notification message" );
            }
            if ( !CanSendNotifications ) {
                return false;
            }
            // Trimming happens before the length cap, so surrounding whitespace never uses up the
            // limit. A 6000-character message keeps only its first 5000 characters.
            message = message.Trim();
            if ( message.Length > 5000 ) {
                message = message.Substring( 0, 5000 );
            }
            // Returns whatever the host's handler reports, or false when no handler is attached.
            if ( OnNotificationAdded != null ) {
                return OnNotificationAdded( this, new Notification( message, priority ) );
            }
            return false;
        }

        #endregion

        #region Initliaziation and UI

        /// <summary>
        /// Returns the plugin name
        /// </summary>
        /// <returns>The plugin name</returns>
        public virtual string GetPluginName()
        {
            // This is also the text ToString returns, so override it rather than ToString.
            return "Untitled";
        }

        /// <summary>
        /// Returns the plugin description
        /// </summary>
        /// <returns>A plugin description</returns>
        public virtual string GetPluginDescription()
        {
            return "No description available";
        }

        /// <summary>
        /// Called when the plugin is loaded
        /// </summary>
        public virtual void PluginLoaded()
        {
        }

        /// <summary>
        /// Called when the plugin is about to be unloaded
        /// </summary>
        public virtual void PluginUnloaded()
        {
        }
        #endregion

        #region Notification

        /// <summary>
        /// Called when a notification has been deleted on the client
        /// </summary>
        public virtual void NotificationDeleted()
        {
        }

        #endregion

        #region Check

        /// <summary>
        /// Called when the plugin should validate data
        /// </summary>
        public virtual void PluginDataCheck()
        {
        }

        /// <summary>
        /// Called when a global command is received
        /// </summary>
        /// <param name="commandId">The command Id</param>
        public virtual void CommandReceived( int commandId )
        {
        }
        /// <summary>
        /// Called when the UI should display more computer details
        /// </summary>
        /// <returns>Additional computer details or null to not use this functionality</returns>
        public virtual Groups GetAdditionalComputerDetails()
        {
            return null;
        }

        /// <summary>
        /// Called when a page command is received
        /// </summary>
        /// <param name="pageId">The page Id</param>
        /// <param name="commandId">The command Id</param>
        public virtual void PageCommandReceived( int pageId, int commandId )
        {
        }

        /// <summary>
        /// Called to get an updated page
        /// </summary>
        /// <param name="pageId">The page Id</param>
        /// <returns>Page data or null when error occured or the page with id is no longer valid</returns>
        public virtual Groups GetPageDetails( int pageId )
        {
            return null;
        }

        #endregion

        #region Internal Log

        /// <summary>
        /// Add data to the log file
        /// </summary>
        /// <param name="logMessage">A valid string</param>
        public void Trace( string logMessage )
        {
            // Without an OnTrace handler the message is silently dropped.
            if ( OnTrace != null ) {
                OnTrace( this, logMessage );
            }
        }

        #endregion

        /// <summary>
        /// Gets the configuration form
        /// </summary>
        /// <returns></returns>
        public virtual Form GetConfigurationForm()
        {
            // Null means the plugin has no configuration form.
            return null;
        }

        /// <summary>
        /// Sets a key value
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        public void SetValueForKey( string key, string value )
        {
            // Storage is delegated to the host. With no handler attached the write is lost without
            // error.
            if ( OnSetValueForKey != null ) {
                OnSetValueForKey( this, key, value );
            }
        }

        /// <summary>
        /// Gets the value for the specified key
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The value (or null)</returns>
        public string GetValueForKey( string key )
        {
            // Returns null both for an unknown key and when no host handler is attached.
            if ( OnGetValueForKey != null ) {
                return OnGetValueForKey( this, key );
            }
            return null;
        }

        /// <summary>
        /// Returns plugin name
        /// </summary>
        /// <returns>A string containing the plugin name</returns>
        public sealed override string ToString()
        {
            // Sealed so the display name always comes from GetPluginName.
            return GetPluginName();
        }

        /// <summary>
        /// Compare objects, not overloadable
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if the objects are the same</returns>
        public sealed override bool Equals( object obj )
        {
            // Sealed to keep reference equality from object. Two plugin instances are only equal
            // if they are the same object.
            return base.Equals( obj );
        }

        /// <summary>
        /// Get hash code for object
        /// </summary>
        /// <returns>Hash of object</returns>
        public sealed override int GetHashCode()
        {
            // Kept consistent with the sealed reference-based Equals.
            return base.GetHashCode();
        }
    }
}
