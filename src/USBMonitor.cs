using System;
using System.Management;

namespace BL3675
{
    /// <summary>
    /// USB插拔监测类: WMI watchers for USB devices being plugged in and removed.
    /// </summary>
    public class USBMonitor
    {
        ManagementEventWatcher insertWatcher = null;

        ManagementEventWatcher removeWatcher = null;

        /// <summary>
        /// Starts a watcher for each handler that is not null; the events are polled every
        /// withinInterval. False when WMI refuses.
        /// </summary>
        public bool AddUSBEventWatcher(EventArrivedEventHandler usbInsertHandler, EventArrivedEventHandler usbRemoveHandler, TimeSpan withinInterval)
        {
            try
            {
                ManagementScope scope = new ManagementScope("root\\CIMV2");
                scope.Options.EnablePrivileges = true;
                if (usbInsertHandler != null)
                {
                    insertWatcher = StartWatcher(scope, "__InstanceCreationEvent", withinInterval, usbInsertHandler);
                }
                if (usbRemoveHandler != null)
                {
                    removeWatcher = StartWatcher(scope, "__InstanceDeletionEvent", withinInterval, usbRemoveHandler);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static ManagementEventWatcher StartWatcher(ManagementScope scope, string eventClass, TimeSpan withinInterval, EventArrivedEventHandler handler)
        {
            WqlEventQuery query = new WqlEventQuery(eventClass, withinInterval, "TargetInstance ISA 'Win32_USBControllerDevice'");
            ManagementEventWatcher watcher = new ManagementEventWatcher(scope, query);
            watcher.EventArrived += handler;
            watcher.Start();
            return watcher;
        }

        /// <summary>
        /// The Win32_USBControllerDevice that an event is about; empty when it carries none.
        /// </summary>
        public static USBControllerDevice[] WhoUSBControllerDevice(EventArrivedEventArgs e)
        {
            ManagementBaseObject target = e.NewEvent["TargetInstance"] as ManagementBaseObject;
            if (target == null)
            {
                return new USBControllerDevice[0];
            }
            USBControllerDevice device = new USBControllerDevice();
            device.Antecedent = target["Antecedent"] as string;
            device.Dependent = target["Dependent"] as string;
            return new USBControllerDevice[] { device };
        }
    }
}
