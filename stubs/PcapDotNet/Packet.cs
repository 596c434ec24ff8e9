// Replacement of Pcap.Net's PcapDotNet.Packets over PacketDotNet: only the members the program calls.
using System;
using System.Net;
using PacketDotNet;

namespace PcapDotNet.Packets
{
    /// <summary>
    /// A captured packet. Each layer reads the one below it; a layer the packet lacks throws a
    /// NullReferenceException when it is read.
    /// </summary>
    public class Packet
    {
        private readonly PacketDotNet.Packet Parsed;

        internal Packet(PacketDotNet.Packet parsed)
        {
            this.Parsed = parsed;
        }

        public EthernetDatagram Ethernet
        {
            get
            {
                return new EthernetDatagram(this.Parsed);
            }
        }
    }

    public class EthernetDatagram
    {
        private readonly PacketDotNet.Packet Parsed;

        internal EthernetDatagram(PacketDotNet.Packet parsed)
        {
            this.Parsed = parsed;
        }

        public IpV4Datagram IpV4
        {
            get
            {
                return new IpV4Datagram(this.Parsed.Extract<IPv4Packet>());
            }
        }
    }

    public class IpV4Datagram
    {
        private readonly IPv4Packet Parsed;

        internal IpV4Datagram(IPv4Packet parsed)
        {
            this.Parsed = parsed;
        }

        public IPAddress Source
        {
            get
            {
                return this.Parsed.SourceAddress;
            }
        }

        public UdpDatagram Udp
        {
            get
            {
                return new UdpDatagram(this.Parsed.Extract<UdpPacket>());
            }
        }
    }

    public class UdpDatagram
    {
        private readonly UdpPacket Parsed;

        internal UdpDatagram(UdpPacket parsed)
        {
            this.Parsed = parsed;
        }

        public Datagram Payload
        {
            get
            {
                return new Datagram(this.Parsed.PayloadData);
            }
        }
    }

    public class Datagram
    {
        private readonly byte[] Bytes;

        internal Datagram(byte[] bytes)
        {
            this.Bytes = bytes;
        }

        /// <summary>
        /// Two lowercase hex characters per byte, with no separator.
        /// </summary>
        public string ToHexadecimalString()
        {
            return BitConverter.ToString(this.Bytes).Replace("-", "").ToLowerInvariant();
        }
    }
}
