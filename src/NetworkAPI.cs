using PcapDotNet.Core;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ItemSpyV2
{
    /// <summary>
    /// Wraps the Pcap.Net device list. The index a caller picks from GetDevicesList is the index
    /// OpenDevice expects.
    /// </summary>
    public class NetworkAPI
    {
        private const int ITEM_OFFSET = 0x152;
        private const int ITEM_LENGTH = 2;
        private MKWiiAPI MKData;

        private IList<LivePacketDevice> allDevices; // Full list of the available ICS Network Cards

        public NetworkAPI()
        {
            allDevices = LivePacketDevice.AllLocalMachine;
            MKData = new MKWiiAPI();
        }

        public ArrayList GetDevicesList()
        {
            ArrayList AvailableDevices = new ArrayList();

            // Re-reads the device list, so indexes stay valid only until the next call to this
            // method. The returned list holds one entry per device, in the same order.
            allDevices = LivePacketDevice.AllLocalMachine;
            for (int i = 0; i != allDevices.Count; ++i)
            {
                LivePacketDevice device = allDevices[i];
                // We retrieve the user Network Card name
                if (device.Description != null)
                {
                    AvailableDevices.Add(device.Description);
                }
                else // Just in case for some reason the network card has no name, nor description
                {
                    AvailableDevices.Add("Unknown Device");
                }
            }
            return AvailableDevices;
        }

        public PacketDevice OpenDevice( int Device)
        {
            // The index must come from the most recent GetDevicesList call.
            if (Device >= allDevices.Count)
            {
                throw new ArgumentException("No such device !");
            }

            // openedDevice is the device we're going to scan packet from
            return allDevices[Device];
        }
    }
}
