// Replacement of Pcap.Net's PcapDotNet.Core over SharpPcap: only the members the program calls.
using System;
using SharpPcap;
using PcapDotNet.Packets;

namespace PcapDotNet.Core
{
    public delegate void HandlePacket(Packet packet);

    /// <summary>
    /// An opened device. ReceivePackets blocks its thread; Break, from any thread, ends it.
    /// </summary>
    public class PacketCommunicator : IDisposable
    {
        // Milliseconds a read waits for a packet before the loop checks for a Break.
        private const int READ_TIMEOUT = 1000;

        private readonly ILiveDevice Device;
        private volatile bool BreakRequested;

        internal PacketCommunicator(ILiveDevice device)
        {
            this.Device = device;
            this.Device.Open(DeviceModes.Promiscuous, READ_TIMEOUT);
        }

        /// <summary>
        /// Takes a capture filter in the pcap syntax, such as "udp".
        /// </summary>
        public void SetFilter(string filter)
        {
            this.Device.Filter = filter;
        }

        /// <summary>
        /// Hands each packet to the callback, until count packets are read (0: no limit), Break is
        /// called or the device fails.
        /// </summary>
        public void ReceivePackets(int count, HandlePacket callback)
        {
            int Received = 0;
            this.BreakRequested = false;
            while (!this.BreakRequested && (count == 0 || Received < count))
            {
                PacketCapture Capture;
                GetPacketStatus Status = this.Device.GetNextPacket(out Capture);
                if (Status == GetPacketStatus.PacketRead)
                {
                    callback(new Packet(Capture.GetPacket().GetPacket()));
                    ++Received;
                }
                else if (Status != GetPacketStatus.ReadTimeout)
                {
                    return;
                }
            }
        }

        public void Break()
        {
            this.BreakRequested = true;
        }

        public void Dispose()
        {
            this.Device.Close();
        }
    }
}
