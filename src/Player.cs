/*
 * Holds one player's shown state, including position, finish time, IP, friend code, name,
 * character, vehicle, items and their icons, and raises PropertyChanged from most setters so bound
 * views refresh. Per-item counters live in a dictionary that starts at zero for a fixed set of
 * keys. UpdateTime stamps each update so that CheckTimeOut can report a player who has been silent
 * for more than 15 seconds. CompareFCEndingByte tests whether the low 16 bits of the friend code
 * equal a received value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace ItemSpyV2
{
    class Player : INotifyPropertyChanged
    {
        // Creates the required PropertyChanged event
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name; setters pass their own property
        /// name as a literal, so renaming a property means changing that string too.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            // The event is null when nothing has subscribed, and invoking it then would throw a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        // Fields
        private string _FinishTime;
        private int _Position;
        private string _IP;
        private string _Name;
        private string _FC;
        private string _FC4;
        private string _Item;
        private string _ItemHeld;
        private string _Character;
        private string _Vehicule;
        private System.Windows.Media.Imaging.BitmapImage _CharIcon;
        private System.Windows.Media.Imaging.BitmapImage _ItemIcon;
        private System.Windows.Media.Imaging.BitmapImage _ItemHeldIcon;
        /// <summary>
        /// SlotID, IsGuest and IgnoreGuest are plain auto-properties and raise no change
        /// notification.
        /// </summary>
        public int SlotID { get; set; }
        public bool IsGuest { get; set; }
        public bool IgnoreGuest { get; set; }

        // Be able to check if the player's timed out
        private DateTime LastSeen;

        // Grid Properties
        public int Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
                NotifyPropertyChanged("Position");
            }
        } // Players Position
        public string FinishTime
        {
            get
            {
                return _FinishTime;
            }
            set
            {
                _FinishTime = value;
                NotifyPropertyChanged("FinishTime");
            }
        } // Player's Finish Time
        public string IP
        {
            get
            {
                return _IP;
            }
            set
            {
                _IP = value;
                NotifyPropertyChanged("IP");
            }
        } // Stores the Player's IP
        public string FC
        {
            get
            {
                return _FC;
            }
            set
            {
                _FC = value;
                NotifyPropertyChanged("FC");
            }
        } // Stores the Player's Friend Code
        public string FC4
        {
            get
            {
                return _FC4;
            }
            // Unlike the other grid setters, this one raises no PropertyChanged, so a binding to
            // FC4 will not refresh when it is set.
            set
            {
                _FC4 = value;
            }
        } // Stores the Player's Friend Code
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        } // Player's Name
        public string Character
        {
            get
            {
                return _Character;
            }
            set
            {
                _Character = value;
                NotifyPropertyChanged("Character");
            }
        } // Player's Character
        public string Vehicule
        {
            get
            {
                return _Vehicule;
            }
            set
            {
                _Vehicule = value;
                NotifyPropertyChanged("Vehicule");
            }
        } // Player's Vehicule
        public string Item
        {
            get
            {
                return _Item;
            }
            set
            {
                _Item = value;
                NotifyPropertyChanged("Item");
            }
        } // Player's Item
        public string ItemHeld
        {
            get
            {
                return _ItemHeld;
            }
            set
            {
                _ItemHeld = value;
                NotifyPropertyChanged("ItemHeld");
            }
        } // Player's Held Item
        public System.Windows.Media.Imaging.BitmapImage CharIcon
        {
            get
            {
                return _CharIcon;
            }
            set
            {
                _CharIcon = value;
                NotifyPropertyChanged("CharIcon");
            }
        } // Character Icon
        public System.Windows.Media.Imaging.BitmapImage ItemIcon
        {
            get
            {
                return _ItemIcon;
            }
            set
            {
                _ItemIcon = value;
                NotifyPropertyChanged("ItemIcon");
            }
        } // Item Icon
        public System.Windows.Media.Imaging.BitmapImage ItemHeldIcon
        {
            get
            {
                return _ItemHeldIcon;
            }
            set
            {
                _ItemHeldIcon = value;
                NotifyPropertyChanged("ItemHeldIcon");
            }
        } // Held Item Icon

        // Dictionary to count items
        public Dictionary<string, int> ItemCount;

        // Constructor
        public Player()
        {
            // Every key is seeded with zero, so callers can read or increment any of these keys
            // directly; reading a key not listed here throws KeyNotFoundException. The indexer
            // assigns rather than adds, so a repeated key would overwrite instead of throwing.
            ItemCount = new Dictionary<string, int>();
            ItemCount["Verte"] = 0;
            ItemCount["Rouge"] = 0;
            ItemCount["Banana"] = 0;
            ItemCount["Fake"] = 0;
            ItemCount["Shroom"] = 0;
            ItemCount["TripleShroom"] = 0;
            ItemCount["Bobomb"] = 0;
            ItemCount["Bleue"] = 0;
            ItemCount["Eclair"] = 0;
            ItemCount["Etoile"] = 0;
            ItemCount["Golden"] = 0;
            ItemCount["Mega"] = 0;
            ItemCount["Bloops"] = 0;
            ItemCount["POW"] = 0;
            ItemCount["Zap"] = 0;
            ItemCount["Bill"] = 0;
            ItemCount["TripleVerte"] = 0;
            ItemCount["TripleRouge"] = 0;
            ItemCount["TripleBanana"] = 0;
        }

        // Update Time
        public void UpdateTime()
        {
            // Uses local time, which matches the DateTime.Now that CheckTimeOut compares against.
            LastSeen = DateTime.Now;
        }

        // Time since last time player was updated
        public bool CheckTimeOut()
        {
            // The cast truncates the seconds, so 15.9 seconds becomes 15, which is not greater
            // than 15. A timeout is therefore reported only from 16 whole seconds onward.
            var d = (int)((DateTime.Now - LastSeen).TotalSeconds);
            return d > 15;
        }

        // To String for debugging
        public override string ToString()
        {
            return _Name + " - " + _IP + " - " + SlotID;
        }

        // Friend Code Checker (Used for Guest filter)
        public bool CompareFCEndingByte(int ReceivedBytes)
        {
            try
            {
                // A player with no friend code yet never matches, and nothing is logged for that
                // case.
                if (_FC == null)
                {
                    return false;
                }

                // Expects three 4-digit groups separated by single characters at indexes 4 and 9,
                // so "1234-5678-9012" becomes "123456789012". A shorter string throws
                // ArgumentOutOfRangeException, which the catch below handles.
                string TransformedFC = _FC.Substring(0, 4) + _FC.Substring(5, 4)
                                                           + _FC.Substring(10, 4);
                // A group containing anything other than digits makes Parse throw FormatException,
                // which the catch also handles.
                long NumberFC = Int64.Parse(TransformedFC);
                // Keeps only the low 16 bits, in the range 0–65535. For example, 123456789012 &
                // 0xFFFF gives 6676, so any ReceivedBytes outside that range can never match.
                long key     = NumberFC & 0xFFFF;
                return key == ReceivedBytes;
            }
            catch (Exception e)
            {
                // Any parse failure is passed to the logger and reported as a non-match rather
                // than rethrown.
                Logger.Instance.WriteError(e);
                return false;
            }


        }
    }
}
