/*
 * Watches USB devices being plugged in and out through WMI: instance creation and deletion events
 * of Win32_USBControllerDevice. The handlers run on WMI threads.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Models
{
    /// <summary>
    /// A USB device as WMI reports it: the controller (Antecedent) and the device (Dependent).
    /// </summary>
    public struct USBControllerDevice
    {
        public string Antecedent;
        public string Dependent;
    }

    /// <summary>
    /// Starts and stops the WMI watchers for USB arrival and removal.
    /// </summary>
    public class USBMonitor
    {
        private ManagementEventWatcher insertWatcher = null;
        private ManagementEventWatcher removeWatcher = null;

        /// <summary>
        /// Starts watching; usbInsertHandler gets arrivals and usbRemoveHandler removals, polled
        /// every withinInterval. Returns false when WMI cannot be watched.
        /// </summary>
        public bool AddUSBEventWatcher(EventArrivedEventHandler usbInsertHandler, EventArrivedEventHandler usbRemoveHandler, TimeSpan withinInterval)
        {
            try
            {
                ManagementScope scope = new ManagementScope("root\\CIMV2");
                scope.Options.EnablePrivileges = true;
                if (usbInsertHandler != null)
                {
                    WqlEventQuery insertQuery = new WqlEventQuery("__InstanceCreationEvent", withinInterval, "TargetInstance isa 'Win32_USBControllerDevice'");
                    insertWatcher = new ManagementEventWatcher(scope, insertQuery);
                    insertWatcher.EventArrived += usbInsertHandler;
                    insertWatcher.Start();
                }
                if (usbRemoveHandler != null)
                {
                    WqlEventQuery removeQuery = new WqlEventQuery("__InstanceDeletionEvent", withinInterval, "TargetInstance isa 'Win32_USBControllerDevice'");
                    removeWatcher = new ManagementEventWatcher(scope, removeQuery);
                    removeWatcher.EventArrived += usbRemoveHandler;
                    removeWatcher.Start();
                }
                return true;
            }
            catch (Exception)
            {
                RemoveUSBEventWatcher();
                return false;
            }
        }

        /// <summary>
        /// Stops both watchers.
        /// </summary>
        public void RemoveUSBEventWatcher()
        {
            if (insertWatcher != null)
            {
                insertWatcher.Stop();
                insertWatcher = null;
            }
            if (removeWatcher != null)
            {
                removeWatcher.Stop();
                removeWatcher = null;
            }
        }

        /// <summary>
        /// The devices of a creation or deletion event, or none.
        /// </summary>
        public static USBControllerDevice[] WhoUSBControllerDevice(EventArrivedEventArgs e)
        {
            List<USBControllerDevice> devices = new List<USBControllerDevice>();
            ManagementBaseObject instance = e.NewEvent["TargetInstance"] as ManagementBaseObject;
            if (instance != null && instance.ClassPath.ClassName == "Win32_USBControllerDevice")
            {
                devices.Add(new USBControllerDevice
                {
                    Antecedent = instance["Antecedent"] as string,
                    Dependent = instance["Dependent"] as string
                });
            }
            return devices.ToArray();
        }
    }
}
