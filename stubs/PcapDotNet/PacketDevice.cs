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
    }
}
