// Replacement of Pcap.Net's PcapDotNet.Core over SharpPcap: only the members the program calls.
using SharpPcap;

namespace PcapDotNet.Core
{
    /// <summary>
    /// A device packets can be captured from.
    /// </summary>
    public abstract class PacketDevice
    {
        protected readonly ILiveDevice Device;

        protected PacketDevice(ILiveDevice device)
        {
            this.Device = device;
        }

        /// <summary>
        /// Opens the device in promiscuous mode, so that it sees the traffic of other machines.
        /// </summary>
        public PacketCommunicator Open()
        {
            return new PacketCommunicator(this.Device);
        }
    }
}
