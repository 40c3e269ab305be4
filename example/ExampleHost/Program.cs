// Stands in for the PC Monitor agent, the host program that loads client plugins and cannot be had here.
// It loads the User Support plugin, hands it the agent's events and passes typed commands to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELLEDEX.Monitor.Client;


namespace ExampleHost
{
    public class Program
    {
        //The agent's permanent store: key=value lines in the working directory.
        const string SettingsFile = "settings.txt";

        //Set while a notification is waiting on the devices.
        static bool notificationWaiting;

        public static void Main ()
        {
            UserSupport.UserSupport plugin = new UserSupport.UserSupport ();
            plugin.OnTrace += (sender, logMessage) => Console.WriteLine (logMessage);
            // Every lookup rereads the file. A key that is not in the file yields null.
            plugin.OnGetValueForKey += (sender, key) => ReadSettings ().TryGetValue (key, out string value) ? value : null;
            plugin.OnSetValueForKey += SetValueForKey;
            // Sending is allowed only while no notification is waiting. NotificationAdded sets the
            // flag and the "delete" command clears it.
            plugin.OnCanSendNotifications += sender => !notificationWaiting;
            plugin.OnNotificationAdded += NotificationAdded;

            Console.WriteLine (String.Format ("{0}: {1} (requires agent {2})", plugin.GetPluginName (), plugin.GetPluginDescription (), plugin.GetMinimumRequiredAgentVersion ()));
            plugin.PluginLoaded ();

            Console.WriteLine ("Commands: details, delete, quit");
            string command;
            // The loop ends on "quit" or at end of input, where ReadLine returns null and the
            // null-conditional Trim keeps it null.
            while ((command = Console.ReadLine ()?.Trim ()) != null && command != "quit")
            {
                if (command == "details")
                {
                    foreach (Group group in plugin.GetAdditionalComputerDetails ())
                    {
                        Console.WriteLine (group.Title);
                        foreach (Item item in group.Items)
                        {
                            Console.WriteLine (String.Format ("  {0}: {1}", item.Title, item.Subtitle));
                        }
                    }
                } else if (command == "delete")
                {
                    // The user deleted the waiting notification on a device.
                    notificationWaiting = false;
                    // The flag is cleared before the plugin is told. Any CanSendNotifications
                    // query made during this call therefore already answers true.
                    plugin.NotificationDeleted ();
                }
            }
            plugin.PluginUnloaded ();
        }

        static bool NotificationAdded (object sender, Notification notification)
        {
            Console.WriteLine (String.Format ("Notification ({0}): {1}", notification.Priority, notification.Message));
            notificationWaiting = true;
            return true;
        }

        static Dictionary<string, string> ReadSettings ()
        {
            Dictionary<string, string> settings = new Dictionary<string, string> ();
            if (File.Exists (SettingsFile))
            {
                foreach (string line in File.ReadAllLines (SettingsFile))
                {
                    int split = line.IndexOf ('=');
                    // Splitting at the first '=' means "a=b=c" gives key "a" and value "b=c".
                    // Lines without '=', or starting with '=', are skipped.
                    if (split > 0)
                    {
                        // A key that appears again overwrites its earlier value.
                        settings [line.Substring (0, split)] = line.Substring (split + 1);
                    }
                }
            }
            return settings;
        }

        static void SetValueForKey (object sender, string key, string value)
        {
            Dictionary<string, string> settings = ReadSettings ();
            settings [key] = value;
            // The whole file is rewritten from what was parsed, so lines that were skipped on
            // reading are not written back.
            File.WriteAllLines (SettingsFile, settings.Select (setting => setting.Key + "=" + setting.Value));
        }
    }
}
