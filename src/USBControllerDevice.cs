namespace BL3675
{
    /// <summary>
    /// A Win32_USBControllerDevice instance: the controller (Antecedent) and the device plugged
    /// into it (Dependent), as WMI object paths.
    /// </summary>
    public class USBControllerDevice
    {
        public string Antecedent;

        public string Dependent;
    }
}
