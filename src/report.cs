using System;

namespace BL3675
{
    /// <summary>
    /// One HID input report, handed on by USBHID.DataReceived.
    /// </summary>
    public class report : EventArgs
    {
        public byte reportID;

        /// <summary>
        /// The report's bytes after the report ID.
        /// </summary>
        public byte[] reportBuff;

        public report(byte id, byte[] buff)
        {
            reportID = id;
            reportBuff = buff;
        }
    }
}
