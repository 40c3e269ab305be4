using System;
using System.Collections.Generic;
using System.Linq;
using ELLEDEX.Monitor.Client;
using System.ServiceModel;
using System.ServiceModel.Description;


namespace UserSupport
{
    /// <summary>
    /// Client plugin that hosts UserSupportService over net.tcp for its lifetime and tells waiting
    /// clients when they may send another notification.
    /// </summary>
    public class UserSupport : ClientPlugin
    {


        private static UserSupport instance;

        //The service host is a class that takes care of the correct running of the service.
        //it launches the service instance, starts it and stops it

        //Service host
        ServiceHost service;

        /// <summary>
        /// Called when the last notification is deleted, to alert if there is a client waiting to submit another notification.
        /// </summary>
        public override void NotificationDeleted ()
        {

            Trace ("Received confirmation that the previous notification got deleted.");
            try
            {
                //For clients in list, check if can send notification.
                IUserSupportClient[] CopyList = UserSupportService.GetInstance ().clientList.ToArray ();
                // Iterating a snapshot lets failing clients be removed from clientList without
                // breaking the enumeration.
                foreach (IUserSupportClient client in CopyList)
                {
                    try
                    {
                        Trace ("Trying to send notification to client.");
                        client.CanSendNotification ();
                    }
                    catch 
                    {
                        // A client whose callback throws is dropped so it is not tried again; the
                        // loop still reaches the remaining clients.
                        Trace ("Removing invalid client.");
                        UserSupportService.GetInstance ().clientList.Remove (client);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace (string.Format ("Exception thrown at sending notifications to callback channels\n{0}\n{1}", ex.Message, ex.StackTrace));
            }
        }


        public UserSupport ()
        {
            // GetInstance returns null until a plugin is constructed, and the last one constructed
            // thereafter.
            instance = this;
        }
        public static UserSupport GetInstance ()
        {
            return instance;
        }
        public override string GetPluginName ()
        {
            return "User Support";
        }

        public override string GetPluginDescription ()
        {
            return "Provides backend support for the User Support application.";
        }

        /// <summary>
        /// Sets the minimum required agent version as 2.9.3.
        /// </summary>
        /// <returns>A Version object containing the Version number of the agent.</returns>
        public override ELLEDEX.Monitor.Client.Version GetMinimumRequiredAgentVersion ()
        {
            return new ELLEDEX.Monitor.Client.Version (2, 9, 3);
        }
        /// <summary>
        /// Plugin was loaded, start the service.
        /// </summary>
        public override void PluginLoaded ()
        {
            Trace ("Plugin Loaded. Starting the service.");
            StartService ();
        }

        /// <summary>
        /// Starts the service in the following manner:
        /// Start service host instance of type service with no base addresses, then add an endpoint at the address stored in the "Endpoint" setting.
        /// If the setting is not set, set it to the default now and start the service.
        /// </summary>
        private void StartService ()
        {

            // Create a ServiceHost for the UserSupportService type
            service = new ServiceHost (typeof (UserSupportService));
            // One endpoint is created for the tcp address stored in the Endpoint key value
            if (GetValueForKey ("Endpoint") != null && GetValueForKey ("Endpoint") != string.Empty)
            {
                Trace ("Loaded endpoint from registry.");
                service.AddServiceEndpoint (typeof (IUserSupportService), new NetTcpBinding (), GetValueForKey ("Endpoint"));
            } else
            {
                Trace ("Registry setting missing, creating default.");
                // as the registry key returned null or empty, the "Endpoint" key should be set to 
                // the default address
                this.SetValueForKey ("Endpoint", "net.tcp://localhost:50191/Support");


                // The default is stored first and then read back, so the endpoint always comes
                // from the stored setting.
                service.AddServiceEndpoint (typeof (IUserSupportService), new NetTcpBinding (), GetValueForKey ("Endpoint"));

                
            }

            // Endpoints[0] is the single endpoint added above.
            try
            {
                // Open the ServiceHost to start listening for messages.

                Trace (String.Format ("Service is starting on endpoint: {0}", service.Description.Endpoints [0].Address));
                service.Open ();
                Trace ("Service is listening.");
            }
            catch (Exception ex)
            {
                // Open failures are logged and the host is aborted rather than rethrown, so the
                // plugin stays loaded and reports the state.
                Trace (String.Format ("Exception thrown: {0}\n{1}",ex.Message, ex.StackTrace));

                //Abort service.
                service.Abort ();
            }
        }

        public override Groups GetAdditionalComputerDetails ()
        {
            Groups g = new Groups ();

            Group support = new Group ("User Support");
            // Relies on PluginLoaded having created the host; after a failed Open this reports the
            // aborted state.
            support.Items.Add (new SimpleItem ("Service Status", service.State.ToString()));

            g.Add (support);
            return g;
        }
            

        public override void PluginUnloaded ()
        {
            // Abort tears the host down at once without waiting for calls in progress.
            service.Abort ();
        }
    }
}
