// Replacement of Pcap.Net's PcapDotNet.Core over SharpPcap: only the members the program calls.
using System.Collections.Generic;
using System.Linq;
using SharpPcap;

namespace PcapDotNet.Core
{
    /// <summary>
    /// A capture device of this machine, one for each SharpPcap device.
    /// </summary>
    public class LivePacketDevice : PacketDevice
    {
        private LivePacketDevice(ILiveDevice device) : base(device)
        {
        }

        /// <summary>
        /// Every capture device of this machine, in SharpPcap's order.
        /// </summary>
        public static IList<LivePacketDevice> AllLocalMachine
        {
            get
            {
                return CaptureDeviceList.New().Select(device => new LivePacketDevice(device)).ToList();
            }
        }

        public string Description
        {
            get
            {
                return this.Device.Description;
            }
        }
    }
}
