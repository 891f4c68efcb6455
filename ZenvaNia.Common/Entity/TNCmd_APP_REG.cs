/*
 * Builds the APP_REG registration command in its constructor from TNAppParam settings, the local
 * time zone and the current clock.
 */
namespace ZenvaNia.Common.Entity
{
    using System;
    using System.Runtime.CompilerServices;
    using ZenvaNia.Common.Tools;

    [Serializable]
    public class TNCmd_APP_REG
    {
        public string CHANNEL;
        public string CLIENT;
        public string CLIENT_VER;
        public long CURRENT_TIME;
        public string DEVICE;
        public string DEVICE_ID;
        public string CMD;
        public string PLATFORM;
        public int PROTOCOL;
        public string TIME_ZONE;

        public TNCmd_APP_REG()
        {
            this.CMD = "APP_REG";
            this.CLIENT = "Windows";
            this.PLATFORM = TNAppParam.Client.ToString().Replace("_", "");
            this.DEVICE = string.Format("{0}_{1}", TNAppParam.DeviceCreator, TNAppParam.DeviceType);
            // The device id is an MD5 of the DEVICE string joined by an underscore to
            // TNAppParam.DeviceId.
            this.DEVICE_ID = TNDataConverter.GetMD5String(string.Format("{0}_{1}", this.DEVICE, TNAppParam.DeviceId));
            this.CHANNEL = TNAppParam.Channel;
            TimeSpan span = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
            string str = "";
            // Only a positive hour part gets "+", so a zero offset gives "GMT-00:00".
            if (span.Hours > 0)
            {
                str = "+";
            }
            else
            {
                str = "-";
            }
            // Hours and minutes are made absolute and padded to two digits: an offset of -5:30
            // gives "GMT-05:30", and +8:00 gives "GMT+08:00".
            this.TIME_ZONE = $"GMT{str}{Math.Abs(span.Hours).ToString("d2")}:{Math.Abs(span.Minutes).ToString("d2")}";
            this.CURRENT_TIME = TNTimeConverter.DateTimeToTicks(DateTime.Now);
            this.PROTOCOL = TNAppParam.ProtocolVersion;
            this.CLIENT_VER = TNAppParam.Revision;
        }
    }
}
