using System;
using System.Linq;
using System.Globalization;

namespace ItemSpyV2
{
    /// <summary>
    /// Parses one UDP payload passed in as a hex string. String.Contains is case-sensitive and the
    /// markers are lowercase, so the payload must be lowercase hex. At most one of the race and
    /// selection blocks is set per packet, and the race block is never set when a Mii block was
    /// found.
    /// </summary>
    public class MKWiiUDPContent
    {
        private const string SLOT_ID_PREFIX = "46fc570";
        private const string CONNECT_ID_PREFIX = "fdfc1e66";
        private const string RACE_ID_CONTENT = "10282800";
        private const string SELE_ID_CONTENT = "10000038";
        private const string SINGLE_MII_ID = "0000000100020000";
        private const string DUAL_MII_ID = "0000000300020000";
        /// <summary>
        /// The slot window is 16 chars long, and its value is the 2 chars at offset 6. For a window
        /// starting "46fc5703", Substring(6, 2) gives "03", which parses to 3. A window starting
        /// "46fc570a" gives "0a", which parses to 10.
        /// </summary>
        private const int SLOT_ID_LENGTH = 16;
        private const int SLOT_ID_OFFSET = 6;
        private const int SLOT_ID_VALUE_LENGTH = 2;

        /// <summary>
        /// -1 means no slot was found or the slot failed to parse.
        /// </summary>
        public int slot_id;
        public String FC4;
        public String ip_source;
        public bool direct_ip;
        public bool new_ip;
        public bool unusuable;

        // Race/Competition data
        private UDPRaceContent RaceContent;
        private UDPSeleContent SeleContent;
        private UDPMiiContent MiiContent;

        // Sifts throught the packet looking for MKWii identifier
        // If an identifier has been found, fills in the respective data
        public MKWiiUDPContent(string UDPContent, string SourceIP)
        {
            // Default variable content
            slot_id = -1;
            ip_source = SourceIP;
            FC4 = null;
            direct_ip = true;
            unusuable = false;
            RaceContent = null;
            SeleContent = null;
            MiiContent = null;

            // Seems like Mii ID needs to be first, otherwise cannt get the ID
            // Looking for the Mii IDs
            if (UDPContent.Contains(SINGLE_MII_ID))
            {
                // Needs at least 384 chars (192 bytes) from the marker onward. A shorter tail
                // throws ArgumentOutOfRangeException, which escapes the constructor.
                MiiContent = new UDPMiiContent(UDPContent.Substring(UDPContent.IndexOf(SINGLE_MII_ID), 384), false);
                FC4 = MiiContent.FC4;
            }
            else if (UDPContent.Contains(DUAL_MII_ID))
            {
                MiiContent = new UDPMiiContent(UDPContent.Substring(UDPContent.IndexOf(DUAL_MII_ID), 384), true);
                FC4 = MiiContent.FC4;
            }

            // Looking for the track and race speed
            if (UDPContent.Contains(SELE_ID_CONTENT))
            {
                // Needs at least 128 chars (64 bytes) from the marker onward, or the constructor
                // throws.
                SeleContent = new UDPSeleContent(UDPContent.Substring(UDPContent.IndexOf(SELE_ID_CONTENT), 128));
            }
            // Looking for Players Item roulette
            else if (UDPContent.Contains(RACE_ID_CONTENT) && MiiContent == null)
            {
                // Skipped whenever a Mii block was found, so those packets never yield race data.
                RaceContent = new UDPRaceContent(UDPContent.Substring(UDPContent.IndexOf(RACE_ID_CONTENT)));
            }

            // Looking for the player connect ID
            if (UDPContent.Contains(CONNECT_ID_PREFIX))
            {
                // Runs after the Mii parse, so it replaces any FC4 taken from the Mii block.
                FC4 = GetFC4(UDPContent);
            }

            // Looking for a slot id
            if (UDPContent.Contains(SLOT_ID_PREFIX) && !ip_source.Contains("192.168"))
            {
                // We found something that might indicate the user isn't directly
                // connected to the network.
                direct_ip = false;
                // Retrieving the slot_id
                slot_id = GetUserSlot(UDPContent.Substring(UDPContent.IndexOf(SLOT_ID_PREFIX), SLOT_ID_LENGTH));
            }
            // Well, there is nothing useable in that room.
            if (RaceContent == null && MiiContent == null
                && SeleContent == null && slot_id == -1
                && FC4 == null)
            {
                // direct_ip alone does not count as usable data. Only a block, a slot or an FC4
                // does.
                unusuable = true;
            }
        }

        // Retrieving the FC4 value
        private String GetFC4(string Content)
        {
            try
            {
                return Content.Substring(Content.IndexOf(CONNECT_ID_PREFIX) + SLOT_ID_LENGTH, 4);
            }
            catch (Exception e)
            {
                Logger.Instance.WriteError(e);
                return null;
            }
        }

        // Retrieving the user slot value in the sin inet network
        private int GetUserSlot(String Content)
        {
            try
            {
                // A short window or non-hex chars throw, and the catch below turns that into -1,
                // the same value as "not found".
                string SlotValue = Content.Substring(SLOT_ID_OFFSET, SLOT_ID_VALUE_LENGTH);
                return Int32.Parse(SlotValue, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch (Exception e)
            {
                Logger.Instance.WriteError(e);
                return -1;
            }
        }

        // Checks if a guest has been found
        public bool CheckForGuest()
        {
            // True if the Mii block named a guest or the race block flagged one.
            if ((MiiContent != null && MiiContent.GuestName != null) ||
                (RaceContent != null && RaceContent.GuestData))
            {
                return true;
            }
            return false;
        }

        // Returns the race track and race speed
        // Item 1 is the track
        // Item 2 is the race speed
        public Tuple<string, string> GetRaceData()
        {
            // Null unless the packet held the selection marker.
            if (SeleContent != null)
            {
                return new Tuple<string, string>(SeleContent.RaceValue, SeleContent.RaceSpeedValue);
            }
            return null;
        }

        // Returns the player's FC
        public String GetPlayerFriendCode()
        {
            if (MiiContent != null)
            {
                return MiiContent.FriendCode;
            }

            return null;
        }

        // Returns the player(s) Mii name
        // Item 1: player 1 name
        // Item 2: player 2 name in case of split screen
        public Tuple<string, string> GetPlayersName()
        {
            if (MiiContent != null)
            {
                return new Tuple<string, string>(MiiContent.PlayerName, MiiContent.GuestName);
            }
            return null;
        }

        // Returns the player(s) rank at the end of the race
        // Item 1: player 1 rank
        // Item 2: player 2 rank in case of split screen
        public Tuple<int, int> GetPlayerPositions()
        {
            // Null means this packet had no race block. This and the accessors below all need a
            // null check from callers.
            if (RaceContent != null && MiiContent == null)
            {
                return RaceContent.Positions;
            }
            return null;
        }

        // Returns the players character+vehicle
        // Item1 is player 1 combo
        // Item2 is player 2 combo
        public Tuple<string, string> GetPlayerCombo()
        {
            if (RaceContent != null && MiiContent == null)
            {
                return RaceContent.PlayerCombo;
            }
            return null;
        }

        // Returns the guest (second player) combo
        // Can be none if it hasn't been found or in single player mode
        public Tuple<string, string> GetGuestCombo()
        {
            if (RaceContent != null && MiiContent == null)
            {
                return RaceContent.GuestCombo;
            }
            return null;
        }

        // Returns the players items received throughout the race
        // Item1: player(1) items (can be 'Rien' if nothing found)
        // Item2: player(2) items
        public Tuple<string, string> GetPlayerItem()
        {
            if (RaceContent != null && MiiContent == null)
            {
                return RaceContent.PlayerItems;
            }
            
            return null;
        }

        // Returns the guest (second player) items
        public Tuple<string, string> GetGuestItem()
        {
            if (RaceContent != null && MiiContent == null)
            {
                return RaceContent.GuestItems;
            }
            return null;
        }

        // Returns the players finish time for the race
        // Item 1: player 1 finish time
        // Item 2: player 2 finish timen in case of split screen
        public Tuple<string, string> GetPlayersFinishTime()
        {
            if (RaceContent != null && MiiContent == null)
            {
                return RaceContent.FinishTimes;
            }
            return null;
        }

        // Returns the race time count of everyone
        // Item1: player 1 race time
        // Item2: player 2 race time (will be 0 if there is not any)
        public Tuple<string, string> GetCurrentRaceData()
        {
            if (RaceContent != null && MiiContent == null)
            {
                return RaceContent.RaceData;
            }
            return null;
        }
    }
}
