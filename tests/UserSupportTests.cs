/*
 * Integration tests that load the plugin so that it opens its WCF service over net.tcp on
 * localhost, then call that service as a remote client would. Host joins a plugin's events to
 * in-memory collections in place of the agent. Its port constructor stores an Endpoint setting and
 * loads the plugin, and Dispose unloads it. Client is the duplex callback object and signals a
 * wait handle when the service calls it back. The tests use separate ports, 50301 to 50304, apart
 * from the default 50191.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using ELLEDEX.Monitor.Client;
using UserSupport;
using Xunit;

// The plugin and its service are static singletons: tests that load it must not run in parallel.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace UserSupportTests
{
    /// <summary>
    /// The plugin joined to the host's events, as the PC Monitor agent joins it.
    /// </summary>
    public class Host : IDisposable
    {
        /// <summary>
        /// These fields are public so tests can inspect and change what the handlers read and
        /// write. canSend is read on every OnCanSendNotifications call, so flipping it takes effect
        /// at once.
        /// </summary>
        public UserSupport.UserSupport plugin = new UserSupport.UserSupport ();
        public Dictionary<string, string> settings = new Dictionary<string, string> ();
        public List<string> traces = new List<string> ();
        public List<Notification> notifications = new List<Notification> ();
        public bool canSend = true;

        public Host ()
        {
            plugin.OnTrace += (sender, logMessage) => traces.Add (logMessage);
            plugin.OnGetValueForKey += (sender, key) => settings.TryGetValue (key, out string value) ? value : null;
            plugin.OnSetValueForKey += (sender, key, value) => settings [key] = value;
            plugin.OnCanSendNotifications += sender => canSend;
            plugin.OnNotificationAdded += (sender, notification) =>
            {
                notifications.Add (notification);
                return true;
            };
        }

        /// <summary>
        /// Loads the plugin with "Endpoint" set to a localhost port.
        /// </summary>
        public Host (int port) : this ()
        {
            // Endpoint is stored before PluginLoaded, so the plugin finds it through
            // OnGetValueForKey while it loads.
            settings ["Endpoint"] = String.Format ("net.tcp://localhost:{0}/Support", port);
            plugin.PluginLoaded ();
        }

        public IUserSupportService Connect (Client client)
        {
            // Each call builds a fresh duplex channel with a default NetTcpBinding to the stored
            // endpoint. The given client object receives the service's callbacks.
            return new DuplexChannelFactory<IUserSupportService> (new InstanceContext (client), new NetTcpBinding (), settings ["Endpoint"]).CreateChannel ();
        }

        public string ServiceStatus ()
        {
            // The status comes from the details the plugin offers the agent: the first group's
            // first item, whose subtitle reads "Opened" or "Closed".
            Group support = plugin.GetAdditionalComputerDetails () [0];
            Assert.Equal ("User Support", support.Title);
            Assert.Equal ("Service Status", support.Items [0].Title);
            return support.Items [0].Subtitle;
        }

        public void Dispose ()
        {
            plugin.PluginUnloaded ();
        }
    }

    /// <summary>
    /// With no synchronization context, callbacks run on a WCF worker thread, so a test thread can
    /// block on calledBack while the callback arrives.
    /// </summary>
    [CallbackBehavior (UseSynchronizationContext = false)]
    public class Client : IUserSupportClient
    {
        public ManualResetEvent calledBack = new ManualResetEvent (false);

        public void CanSendNotification ()
        {
            calledBack.Set ();
        }
    }

    public class UserSupportTests
    {
        [Fact]
        public void LoadingOpensTheServiceAtTheEndpointSetting ()
        {
            using (Host unset = new Host ())
            {
                // With no Endpoint setting, loading stores the default address on port 50191
                // through OnSetValueForKey, traces it and opens the service.
                unset.plugin.PluginLoaded ();
                Assert.Equal ("net.tcp://localhost:50191/Support", unset.settings ["Endpoint"]);
                Assert.Contains ("Service is starting on endpoint: net.tcp://localhost:50191/Support", unset.traces);
                Assert.Equal ("Opened", unset.ServiceStatus ());
            }
            // A second host on the same port fails to open its service. The first still answers a
            // client, while the second traces an exception and reports Closed.
            using (Host set = new Host (50301))
            using (Host portInUse = new Host (50301))
            {
                Assert.True (set.Connect (new Client ()).CanSendNotification ());
                Assert.Contains (portInUse.traces, logMessage => logMessage.StartsWith ("Exception thrown"));
                Assert.Equal ("Closed", portInUse.ServiceStatus ());
            }
        }

        [Fact]
        public void ClientNotificationsReachTheHostWhileItCanSend ()
        {
            using (Host host = new Host (50302))
            {
                IUserSupportService service = host.Connect (new Client ());
                // Calls from a client are passed on to the host. The valid notification reaches
                // host.notifications, and a blank message comes back to the client as a
                // FaultException.
                Assert.True (service.CanSendNotification ());
                Assert.True (service.SendNotificationToAllDevices ("Printer jammed", NotificationPriority.ELEVATED));
                Assert.ThrowsAny<FaultException> (() => service.SendNotificationToAllDevices (" ", NotificationPriority.NORMAL));

                host.canSend = false;
                service = host.Connect (new Client ());
                // Once the host refuses, both calls return false and nothing new is added. The
                // only notification is the first one, with its ELEVATED priority kept.
                Assert.False (service.CanSendNotification ());
                Assert.False (service.SendNotificationToAllDevices ("Printer on fire", NotificationPriority.CRITICAL));
                Notification notification = Assert.Single (host.notifications);
                Assert.Equal ("Printer jammed", notification.Message);
                Assert.Equal (NotificationPriority.ELEVATED, notification.Priority);
            }
        }

        [Fact]
        public void ARegisteredClientIsCalledBackWhenANotificationIsDeleted ()
        {
            using (Host host = new Host (50303))
            {
                Client client = new Client ();
                host.Connect (client).RegisterClient ();
                // The test polls the service singleton's client list for up to 10 seconds until
                // the registration shows up.
                Assert.True (SpinWait.SpinUntil (() => UserSupportService.GetInstance ().clientList.Count == 1, 10000));

                // Mono waits for a reply to the one-way callback until the service is aborted (shared/NOTES.md).
                new Thread (host.plugin.NotificationDeleted).Start ();
                // Deleting a notification makes the service call the registered client back, which
                // sets calledBack. The test waits up to 10 seconds for that.
                Assert.True (client.calledBack.WaitOne (10000));
            }
        }

        [Fact]
        public void DetailsShowTheServiceState ()
        {
            // This host is not in a using block, because the test unloads the plugin itself and
            // then checks that the status has turned to Closed.
            Host host = new Host (50304);
            Assert.Equal ("Opened", host.ServiceStatus ());
            host.plugin.PluginUnloaded ();
            Assert.Equal ("Closed", host.ServiceStatus ());
        }
    }
}
