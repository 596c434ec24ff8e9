/*
 * Decodes one race-state packet, given as a hex string, into tuples for position, finish time,
 * items, character and vehicle combo, and race data. The constructor slices the string into fixed
 * blocks and uses a marker in the first block to decide whether a guest is present. It then resets
 * every tuple to null and runs the Get helpers in an order that depends on that choice. Each
 * helper catches its own errors and leaves its tuple null, so one bad field does not block the
 * rest. Errors go to the console, not the Logger. In Positions, FinishTimes and RaceData, Item1 is
 * the player and Item2 the guest; each item and combo tuple holds two values for one player.
 */
using System;


namespace ItemSpyV2
{
    //UDP HANDLER
    class UDPRaceContent {
        /// <summary>
        /// Rac0 is the first 176 hex characters, Rac1 the next 128, Rac2 a further 128 only when a
        /// guest is present, and Extra whatever follows.
        /// </summary>
        private string Rac0;
        private string Rac1;
        private string Rac2;
        private string Extra;

        public Tuple<int,int> Positions;
        public Tuple<string,string> FinishTimes;     
        public Tuple<string,string> PlayerItems;
        public Tuple<string,string> GuestItems;
        public Tuple<string,string> PlayerCombo;
        public Tuple<string,string> GuestCombo;
        public Tuple<string,string> RaceData;
        public bool GuestData = false;
        /// <summary>
        /// A string shorter than the blocks need makes Substring throw; the catch prints the
        /// message and keeps the fields assigned so far.
        /// </summary>
        public UDPRaceContent( string RaceData)
        {          
            try
            {                
                Rac0  = RaceData.Substring(0, 176);
                Rac1  = RaceData.Substring(176, 128);
                // "ff" at offset 130 of Rac0 means no guest block; any other value means a second
                // 128-character block follows Rac1, so Extra starts at 432 instead of 304.
                if(Rac0.Substring(130, 2) != "ff")
                {
                    GuestData = true;
                    Rac2 = RaceData.Substring(304, 128);
                    Extra = RaceData.Substring(432);
                }
                else
                {
                    GuestData = false;
                    Rac2 = null;
                    Extra = RaceData.Substring(304);
                }

                Positions = null;
                FinishTimes = null;
                PlayerItems = null;
                PlayerCombo = null;
                GuestItems = null;
                GuestCombo = null;
                this.RaceData = null;


                // GetPositions must run after GuestData and Rac2 are set, since it reads Rac2 only
                // when a guest is present.
                GetPositions();
                GetPlayerCombo();


                if(GuestData == true)
                {
                    //if it is a guest that sent the item the order is inverted
                    GetPlayerItems();
                    GetGuestItems();
                    GetGuestCombo();
                }
                else
                {
                    // Without a guest, the first item box belongs to the player, so the guest
                    // helper runs in internal mode to fill PlayerItems; GuestItems and GuestCombo
                    // stay null.
                    GetGuestItems(true);
                    
                }
                
                GetPlayersEndTime();
                GetCurrentRaceData();
            }
            catch(Exception e)
            {
                System.Console.WriteLine("An error occured in UDPRace init " + e.Message);
            }
            
        }

               
        /// <summary>
        /// Unpacks a 5-hex-digit time into 20 bits: the top 3 bits are minutes, the next 6 seconds
        /// and the next 10 milliseconds; the last bit is ignored. Example: "22990" is 0010 0010
        /// 1001 1001 0000, giving 1, 5 and 200, formatted "01:05.200". Returns null if the hex
        /// cannot be parsed.
        /// </summary>
        private string GetTimeFromHex(string HexTime)
        {
           string formatedTime, mins, secs, ms;
           try
           {
           string binTime = Convert.ToString(System.Convert.ToInt32(HexTime, 16), 2); 
           // Zero-padding restores the leading bits that Convert.ToString drops, so the fixed bit
           // offsets below stay valid.
           while(binTime.Length < 20)
           {
               binTime = binTime.Insert(0, "0");
           }
           
           int binCount = Convert.ToInt32(binTime.Substring(0, 3), 2);
           mins = binCount.ToString();
           binCount = Convert.ToInt32(binTime.Substring(3, 6), 2);
           secs = binCount.ToString();
           binCount = Convert.ToInt32(binTime.Substring(9,10), 2);
           ms = binCount.ToString();

           while(mins.Length < 2)
           {
                mins = mins.Insert(0, "0");
           }

           while(secs.Length < 2)
           {
                secs = secs.Insert(0, "0");
           }

           while(ms.Length < 3)
           {
                ms = ms.Insert(0, "0");
           } 
           formatedTime = (mins + ":" + secs + "." + ms);
           }
           catch(Exception e)
           {
               System.Console.WriteLine("An error occured in GetTimeFromHex() " + e.Message);
               formatedTime = null;
           }

           return formatedTime;
        }

        /// <summary>
        /// The player time is read at Rac0 offset 108 and the guest time at 116. Both "00000" and
        /// "10000" count as no time and are stored as null.
        /// </summary>
        private void GetPlayersEndTime()
        {
            try
            {
                string PlayerTime = null;
                string GuestTime = null;
                string tempHexTime = null;
                tempHexTime = Rac0.Substring(108, 5);
                if(tempHexTime == "00000")
                {
                    PlayerTime = null;
                } 
                else if(tempHexTime == "10000")
                {
                    PlayerTime = null;
                }
                else
                {
                    PlayerTime = GetTimeFromHex(tempHexTime);
                }

                tempHexTime = Rac0.Substring(116, 5);
                if(tempHexTime == "00000")
                {
                    GuestTime = null;
                } 
                else if(tempHexTime == "10000")
                {
                    GuestTime = null;
                }
                else
                {
                    GuestTime = GetTimeFromHex(tempHexTime);
                }                
                

                FinishTimes = new Tuple<string, string>(PlayerTime, GuestTime);
            }
            catch(Exception e)
            {
                System.Console.WriteLine("An error occured in GetTimeFromHex() " + e.Message);
                FinishTimes = null;
            }
        }

        /// <summary>
        /// Pads the byte to 8 bits and returns bits 1–4, a value from 0 to 15, ignoring the top bit
        /// and the low three bits. Example: "48" is 01001000, bits 1–4 are 1001, so the result is
        /// 9.
        /// </summary>
        private int GetPositionFromHexString(string HexPosition)
        {
            string BinPosition = Convert.ToString(Convert.ToInt32(HexPosition, 16), 2);
            while(BinPosition.Length < 8)
            {
                BinPosition = BinPosition.Insert(0, "0");
            }
            return Convert.ToInt32(BinPosition.Substring(1, 4), 2);
        }
        
        private void GetPositions()
        {
            try
            {
                string HexPosition = null;
                // Guest keeps -1 when there is no guest block.
                int Player = -1, Guest = -1;
                
                HexPosition = Rac1.Substring(101, 2);
                Player = GetPositionFromHexString(HexPosition);
                if(GuestData == true)
                {
                    HexPosition =  Rac2.Substring(101, 2);
                    Guest = GetPositionFromHexString(HexPosition);
                }
                Positions = new Tuple<int, int>(Player, Guest);
            }
            catch(Exception e)
            {
                System.Console.WriteLine("An error occured in GetPositions() " + e.Message);
                Positions = null;
            }
        }

        /// <summary>
        /// With a guest present, the player's items come from the second box in Extra (offsets
        /// 18–21), because the first box then belongs to the guest.
        /// </summary>
        private void GetPlayerItems()
        {
            if(!GuestData)
            {
                GetGuestItems(true);
            }
            try
            {
            //Second box receive
            string Item = Extra.Substring(18, 2);
            string ItemHeld = Extra.Substring(20, 2);
           
            PlayerItems = new Tuple<string, string>(Item, ItemHeld); 
            }
            catch(Exception e)
            {
                System.Console.WriteLine("An error occured in GetPlayerItems() " + e.Message);
                PlayerItems = null;
            }
        }

        /// <summary>
        /// With intern_call true, the first box (Extra offsets 2–5) is stored as PlayerItems even
        /// without a guest. With it false and no guest, GuestItems is cleared and nothing is read.
        /// </summary>
        private void GetGuestItems(bool intern_call=false)
        {            
            try
            {
                if((GuestData == false)&&(intern_call == false))
                {
                    GuestItems = null;
                    return;
                }

                //First box receive
                string Item = Extra.Substring(2, 2);
                string ItemHeld = Extra.Substring(4, 2);

                if(intern_call == true)
                { 
                    PlayerItems = new Tuple<string, string>(Item, ItemHeld);
                }
                else
                {
                             
                    GuestItems = new Tuple<string, string>(Item, ItemHeld); 
                }
            }
            catch(Exception e)
            {
                System.Console.WriteLine("An error occured in GetGuestItems() " + e.Message);
                
                // Prints the raw blocks separated by "|" so the packet that failed can be
                // inspected.
                System.Console.WriteLine("UDP: " + Rac0 + "|" + Rac1 + "|" + Rac2 + "|" + Extra);
                if(intern_call == true)
                { 
                    System.Console.WriteLine("Was attempting to get Player item");
                    PlayerItems = null;
                }
                else
                {
                             
                    System.Console.WriteLine("Was attempting to get Guest item");
                    GuestItems = null;
                }
            }
            return;
        }

        private void GetPlayerCombo()
        {
            try
            {
            // Character and vehicle are one byte each (two hex characters), kept as raw hex
            // strings.
            string Character = Rac0.Substring(44, 2);
            string Vehicle = Rac0.Substring(46, 2);
            PlayerCombo = new Tuple<string, string>(Character, Vehicle);
            }
            catch
            {
                System.Console.WriteLine("An error occured in GetPlayerCombo()");
                PlayerCombo = null;
            }

        }
        private void GetGuestCombo()
        {
            try
            {
            GuestCombo = null;
            if(GuestData == true)
            {
                // The guest's combo sits right after the player's, at offsets 48 and 50.
                string Character = Rac0.Substring(48, 2);
                string Vehicle = Rac0.Substring(50, 2);
                GuestCombo = new Tuple<string, string>(Character, Vehicle);
            }
            }
            catch
            {
                System.Console.WriteLine("An error occured in GetGuestCombo()");
                GuestCombo = null;
            }
        }
        /// <summary>
        /// Reads one raw byte for the player at Rac0 offset 60 and one for the guest at offset 88;
        /// the guest byte is read even when no guest is present.
        /// </summary>
        private void GetCurrentRaceData()
        {
            try
            {
                string PlayerRaceData = Rac0.Substring(60, 2);
                string GuestRaceData = Rac0.Substring(88, 2);
                RaceData = new Tuple<string, string>(PlayerRaceData, GuestRaceData);
            }
            catch
            {
                System.Console.WriteLine("An error occured in GetCurrentRace()");
                RaceData = null;
            }
            
        }
    }
}
