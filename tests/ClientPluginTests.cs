/*
 * Unit tests for the plugin's in-process behaviour; none of them loads the plugin or opens its
 * service. They drive a Host, whose event handlers record traces, settings and notifications in
 * memory, and set it against a bare plugin with no handlers joined. They cover checking and
 * cutting of notification messages, forwarding of trace, settings and computer info to the host,
 * id rules in Items, and the text form of Version.
 */
using System;
using ELLEDEX.Monitor.Client;
using Xunit;

namespace UserSupportTests
{
    public class ClientPluginTests
    {
        [Fact]
        public void SendNotificationToAllDevicesChecksTrimsAndCutsTheMessage ()
        {
            Host host = new Host ();
            // Assert.Throws needs the exact type, so a null or whitespace-only message has to fail
            // with a plain Exception, not a subclass.
            Assert.Throws<Exception> (() => host.plugin.SendNotificationToAllDevices (null, NotificationPriority.LOW));
            Assert.Throws<Exception> (() => host.plugin.SendNotificationToAllDevices (" \t", NotificationPriority.LOW));
            // The message is trimmed first and then cut. Two leading spaces, 5001 x's and one
            // trailing space leave 5001 x's, which are cut to 5000, and the call still returns
            // true.
            Assert.True (host.plugin.SendNotificationToAllDevices ("  " + new string ('x', 5001) + " ", NotificationPriority.LOW));
            Assert.Equal (new string ('x', 5000), Assert.Single (host.notifications).Message);

            // With OnCanSendNotifications answering false, the send is refused. A plugin with no
            // handlers also returns false. In neither case does a notification reach the host, so
            // the list keeps its single entry.
            host.canSend = false;
            Assert.False (host.plugin.SendNotificationToAllDevices ("Printer jammed", NotificationPriority.LOW));
            Assert.False (new UserSupport.UserSupport ().SendNotificationToAllDevices ("Printer jammed", NotificationPriority.LOW));
            Assert.Single (host.notifications);
        }

        [Fact]
        public void HostHandlersAreCalledWhenSet ()
        {
            Host host = new Host ();
            // Each call goes to the matching host handler. The trace text lands in traces,
            // SetValueForKey writes into settings, GetValueForKey reads it back, and
            // GetComputerInfo returns the very object the handler gives.
            ComputerInfo info = new ComputerInfo ("PC-1", null, false);
            host.plugin.OnComputerInfo += sender => info;
            host.plugin.Trace ("Hello");
            host.plugin.SetValueForKey ("Key", "Value");
            Assert.Equal ("Hello", Assert.Single (host.traces));
            Assert.Equal ("Value", host.settings ["Key"]);
            Assert.Equal ("Value", host.plugin.GetValueForKey ("Key"));
            Assert.Same (info, host.plugin.GetComputerInfo ());

            // Without handlers, Trace and SetValueForKey throw nothing, and both getters return
            // null.
            UserSupport.UserSupport alone = new UserSupport.UserSupport ();
            alone.Trace ("Hello");
            alone.SetValueForKey ("Key", "Value");
            Assert.Null (alone.GetValueForKey ("Key"));
            Assert.Null (alone.GetComputerInfo ());
        }

        [Fact]
        public void ItemsRefuseInvalidAndRepeatedIdsAndFindWhatWasAdded ()
        {
            // Ids are checked per kind. A command item and a page item may share id 1, but null,
            // id 0 or a second item of the same kind with a taken id throws, so Count stays at 2.
            Items items = new Group ("Commands").Items;
            CommandItem command = new CommandItem (1, "Restart");
            PageItem page = new PageItem (1, "Logs");
            items.Add (command);
            items.Add (page);
            Assert.Throws<Exception> (() => items.Add (null));
            Assert.Throws<Exception> (() => items.Add (new CommandItem (0, "None")));
            Assert.Throws<Exception> (() => items.Add (new PageItem (0, "None")));
            Assert.Throws<Exception> (() => items.Add (new CommandItem (1, "Restart again")));
            Assert.Throws<Exception> (() => items.Add (new PageItem (1, "Logs again")));
            Assert.Equal (2, items.Count);
            Assert.Same (command, items.FindCommandItemWithId (1));
            Assert.Same (page, items.FindPageItemWithId (1));
            // An id that isn't present gives null rather than an exception.
            Assert.Null (items.FindPageItemWithId (2));
        }

        [Fact]
        public void VersionLeavesOutARevisionOfZero ()
        {
            // The plugin requires agent 2.9.3, while a version whose third part is 0 prints only
            // two parts.
            Assert.Equal ("2.9.3", new UserSupport.UserSupport ().GetMinimumRequiredAgentVersion ().ToString ());
            Assert.Equal ("2.9", new ELLEDEX.Monitor.Client.Version (2, 9, 0).ToString ());
        }
    }
}
