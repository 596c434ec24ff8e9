using PcapDotNet.Core;
using PcapDotNet.Packets;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ItemSpyV2
{
    /// <summary>
    /// Captures the UDP traffic of the picked network card and shows one row per player. Packets
    /// are decoded on the capture thread and applied to the rows on the UI thread, which owns
    /// MKWiiAPI's images.
    /// </summary>
    public partial class MainWindow : Window
    {
        private NetworkAPI Network;
        private MKWiiAPI MKData;
        private ObservableCollection<Player> Players;
        private PacketCommunicator Communicator;
        private DispatcherTimer TimeOutTimer;
        // Set on closing: packets still queued for the UI thread are dropped, the logs being closed
        private bool Stopped;

        public MainWindow()
        {
            InitializeComponent();
            Network = new NetworkAPI();
            MKData = new MKWiiAPI();
            Players = new ObservableCollection<Player>();
            PlayerGrid.ItemsSource = Players;
            DeviceList.ItemsSource = Network.GetDevicesList();

            // Players that sent nothing for a while are dropped from the grid
            TimeOutTimer = new DispatcherTimer();
            TimeOutTimer.Interval = TimeSpan.FromSeconds(1);
            TimeOutTimer.Tick += RemoveTimedOutPlayers;
            TimeOutTimer.Start();
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            PacketDevice Device;
            try
            {
                // No card picked gives -1, which the device list refuses as well
                Device = Network.OpenDevice(DeviceList.SelectedIndex);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            StartButton.IsEnabled = false;
            Communicator = Device.Open();
            Communicator.SetFilter("udp");
            Thread CaptureThread = new Thread(() =>
            {
                // Runs until Break is called when the window closes
                Communicator.ReceivePackets(0, ReadPacket);
                Communicator.Dispose();
            });
            CaptureThread.IsBackground = true;
            CaptureThread.Start();
        }

        // Capture thread: decodes one packet and hands what is usable to the UI thread
        private void ReadPacket(Packet packet)
        {
            MKWiiUDPContent Content;
            try
            {
                string SourceIP = packet.Ethernet.IpV4.Source.ToString();
                Content = new MKWiiUDPContent(packet.Ethernet.IpV4.Udp.Payload.ToHexadecimalString(), SourceIP);
            }
            catch (Exception e)
            {
                // A short Mii or selection block, or a packet without IPv4: dropped
                Logger.Instance.WriteError(e);
                return;
            }

            if (!Content.unusuable)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!Stopped)
                    {
                        UpdatePlayers(Content);
                    }
                }));
            }
        }

        private void UpdatePlayers(MKWiiUDPContent Content)
        {
            // The player is found by its friend code first, then by its IP
            Player Row = null;
            if (Content.FC4 != null)
            {
                int FCEnding = Convert.ToInt32(Content.FC4, 16);
                Row = Players.FirstOrDefault(p => !p.IsGuest && p.CompareFCEndingByte(FCEnding));
            }
            if (Row == null)
            {
                Row = Players.FirstOrDefault(p => !p.IsGuest && p.IP == Content.ip_source);
            }
            if (Row == null)
            {
                Row = new Player();
                Players.Add(Row);
            }
            Row.IP = Content.ip_source;
            if (Content.FC4 != null)
            {
                Row.FC4 = Content.FC4;
            }
            if (Content.slot_id != -1)
            {
                Row.SlotID = Content.slot_id;
            }
            Row.UpdateTime();

            Tuple<string, string> Names = Content.GetPlayersName();
            if (Names != null)
            {
                Row.Name = Names.Item1;
                Row.FC = Content.GetPlayerFriendCode();
                Row.IgnoreGuest = (Names.Item2 == null);
                if (Names.Item2 != null)
                {
                    GetGuest(Row.IP).Name = Names.Item2;
                }
            }

            Tuple<string, string> Race = Content.GetRaceData();
            if (Race != null)
            {
                string Text;
                if (MKData.RaceList.TryGetValue(Race.Item1, out Text))
                {
                    RaceName.Text = Text;
                }
                if (MKData.RaceSpeed.TryGetValue(Race.Item2, out Text))
                {
                    RaceSpeed.Text = Text;
                }
                BitmapImage Icon;
                RaceImage.Source = MKData.RaceIcon.TryGetValue(Race.Item1, out Icon) ? Icon : MKData.RaceIcon["ff"];
            }

            SetCombo(Row, Content.GetPlayerCombo());
            SetItems(Row, Content.GetPlayerItem());
            Tuple<int, int> Positions = Content.GetPlayerPositions();
            if (Positions != null)
            {
                Row.Position = Positions.Item1;
            }
            Tuple<string, string> Times = Content.GetPlayersFinishTime();
            if (Times != null)
            {
                SetFinishTime(Row, Times.Item1);
            }

            // Guest filter: a second player on the same console
            if (Content.CheckForGuest() && !Row.IgnoreGuest)
            {
                Player Guest = GetGuest(Row.IP);
                SetCombo(Guest, Content.GetGuestCombo());
                SetItems(Guest, Content.GetGuestItem());
                if (Positions != null)
                {
                    Guest.Position = Positions.Item2;
                }
                if (Times != null)
                {
                    SetFinishTime(Guest, Times.Item2);
                }
            }
        }

        // The guest row of that IP, added if missing
        private Player GetGuest(string IP)
        {
            Player Guest = Players.FirstOrDefault(p => p.IsGuest && p.IP == IP);
            if (Guest == null)
            {
                Guest = new Player();
                Guest.IsGuest = true;
                Guest.IP = IP;
                Players.Add(Guest);
            }
            Guest.UpdateTime();
            return Guest;
        }

        private void SetCombo(Player Row, Tuple<string, string> Combo)
        {
            if (Combo == null)
            {
                return;
            }
            string Name;
            if (MKData.CharList.TryGetValue(Combo.Item1, out Name))
            {
                Row.Character = Name;
            }
            BitmapImage Icon;
            Row.CharIcon = MKData.CharIcon.TryGetValue(Combo.Item1, out Icon) ? Icon : MKData.CharIcon["??"];
            if (MKData.VehiList.TryGetValue(Combo.Item2, out Name))
            {
                Row.Vehicule = Name;
            }
        }

        private void SetItems(Player Row, Tuple<string, string> Items)
        {
            if (Items == null)
            {
                return;
            }
            string Item;
            if (MKData.ItemList.TryGetValue(Items.Item1, out Item))
            {
                // Every new item is counted and logged, "Rien" (nothing) aside
                if (Item != Row.Item && Item != "Rien")
                {
                    Row.ItemCount[Item]++;
                    Logger.Instance.WriteLog(Row.Name + " got " + Item);
                }
                Row.Item = Item;
                Row.ItemIcon = MKData.ItemIcon[Item];
            }
            if (MKData.ItemList.TryGetValue(Items.Item2, out Item))
            {
                Row.ItemHeld = Item;
                Row.ItemHeldIcon = MKData.ItemIcon[Item];
            }
        }

        private void SetFinishTime(Player Row, string Time)
        {
            if (Time == null)
            {
                return;
            }
            // The race log gets one line, the first time a finish time is seen
            if (Row.FinishTime == null)
            {
                string Items = String.Join(", ", Row.ItemCount.Where(c => c.Value != 0)
                                                              .Select(c => c.Key + " x" + c.Value));
                Logger.Instance.WriteLog(Row.Name + " finished " + Row.Position + " in " + Time + " | Items: " + Items);
            }
            Row.FinishTime = Time;
        }

        private void RemoveTimedOutPlayers(object sender, EventArgs e)
        {
            foreach (Player TimedOut in Players.Where(p => p.CheckTimeOut()).ToList())
            {
                Players.Remove(TimedOut);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Stopped = true;
            if (Communicator != null)
            {
                Communicator.Break();
            }
            // The logs have no AutoFlush: closing them writes what is left
            Logger.Instance.CloseLog();
        }
    }
}
