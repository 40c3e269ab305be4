/*
 * Lets remote clients ask, over WCF, whether a notification may be sent, send one to all devices
 * through the UserSupport plugin, and register for a callback when sending is allowed again.
 * Registered callback channels are kept in clientList, which the plugin's NotificationDeleted
 * walks to call CanSendNotification on each client. Every decision about whether sending is
 * allowed is made by the plugin's CanSendNotifications.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;
using ELLEDEX.Monitor.Client;



namespace UserSupport
{
    /// <summary>
    /// Single mode means one service object handles every call, so instance and clientList are
    /// shared by all clients.
    /// </summary>
    [ServiceBehavior(
    InstanceContextMode = InstanceContextMode.Single)]
    public class UserSupportService : IUserSupportService
    {
        private static UserSupportService instance;
        public List<IUserSupportClient> clientList = new List<IUserSupportClient> ();
        public UserSupportService ()
        {
            instance = this;
        }


        /// <summary>
        /// Returns false without contacting the plugin when sending is not allowed; otherwise
        /// returns the plugin's own result.
        /// </summary>
        public bool SendNotificationToAllDevices (string Message, NotificationPriority Priority)
        {
            // This first checks if a notification would normally be allowed to be submitted.
            if (UserSupport.GetInstance ().CanSendNotifications)
            {
                UserSupport.GetInstance ().Trace (string.Format ("Sending notification to all devices with message: \n{0}\nPriority: {1}", Message, Priority));
                return UserSupport.GetInstance ().SendNotificationToAllDevices (Message, Priority);
            }
            else
            {
                UserSupport.GetInstance ().Trace ("Notification refused by service.");
                return false;
            }
        }

        public bool CanSendNotification ()
        {
            return UserSupport.GetInstance ().CanSendNotifications;
        }

        public void RegisterClient ()
        {
            // Works only because the service contract declares IUserSupportClient as its callback
            // contract.
            IUserSupportClient client = OperationContext.Current.GetCallbackChannel<IUserSupportClient> ();
            if (client != null)
            {
                // List.Add does not check for duplicates, so a client that registers twice is
                // stored twice.
                clientList.Add (client);
                UserSupport.GetInstance ().Trace ("Client registered to recieve notification when he is allowed to submit another notification.");
            }
        }

        public void ClearRegistration ()
        {

            IUserSupportClient client = OperationContext.Current.GetCallbackChannel<IUserSupportClient> ();
            if (client != null)
            {
                clientList.Remove (client);
                UserSupport.GetInstance ().Trace ("Client removed the registration to recieve notification when he is allowed to submit another notification.");
            }
        }


        public static UserSupportService GetInstance ()
        {
            return instance;
        }
    }
    [ServiceContract]
    public interface IUserSupportClient
    {
        /// <summary>
        /// A call that throws makes the plugin drop that client from clientList.
        /// </summary>
        [OperationContract (IsOneWay = true)]
        void CanSendNotification ();
    }
    [ServiceContract (CallbackContract = typeof (IUserSupportClient))]
    public interface IUserSupportService
    {
        [OperationContract]
        bool SendNotificationToAllDevices (string Message, NotificationPriority Priority);

        [OperationContract]
        bool CanSendNotification ();

        [OperationContract (IsOneWay = true)]
        void RegisterClient ();

        [OperationContract (IsOneWay = true)]
        void ClearRegistration ();
    }

}
