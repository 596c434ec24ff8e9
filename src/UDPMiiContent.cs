/*
 * Decodes a player profile from a hex-string payload into readable fields: one or two names, a
 * friend code, two point counts and a region label. The constructor cuts every field from a fixed
 * character offset and converts it with a private helper. Offsets count hex characters, two per
 * byte. A Substring or name-decoding exception ends the constructor and is logged, so fields after
 * the failing offset keep their defaults. The friend-code and points helpers catch their own
 * errors and return null or 0.
 */
using System;
using System.Globalization;

namespace ItemSpyV2
{
    class UDPMiiContent
    {
        public string FC4;
        public string PlayerName;
        public string GameRegion;
        public string GuestName = null;
        public string FriendCode;
        public int VR_Amount;
        public int BR_Amount;

        /// <summary>
        /// Guest decides whether the second name block at offset 172 is read; without it GuestName
        /// stays null.
        /// </summary>
        public UDPMiiContent(string Content, bool Guest)
        {
            try
            {

                this.PlayerName = GetNameFromHexString(Content.Substring(20, 40));
                if (Guest == true)
                {
                    // The " (G)" suffix marks the name as the guest's.
                    this.GuestName = GetNameFromHexString(Content.Substring(172, 40)) + " (G)";
                }
                else
                {
                    this.GuestName = null;
                }
                this.FriendCode = GetFriendCodeFromHexString(Content.Substring(342, 10));
                this.VR_Amount = GetPointsFromHex(Content.Substring(368, 4));
                this.BR_Amount = GetPointsFromHex(Content.Substring(372, 4));
                this.GameRegion = GetGameRegion(Content.Substring(376, 2));
            }
            catch (Exception e)
            {
                Logger.Instance.WriteError(e);
            }

        }


        /// <summary>
        /// Reads UTF-16 code units written as four hex digits each: the text is split into groups
        /// of four, and each group becomes one character, stopping at the first "0000" group.
        /// Example: "004D00690069" gives "Mii". A 40-character field holds at most 10 characters.
        /// </summary>
        private string GetNameFromHexString(string HexName)
        {
            string GroupedHex = "";

            int GroupLength = 0;
            foreach (char c in HexName)
            {
                GroupLength++;
                if (GroupLength != 4)
                {
                    GroupedHex = GroupedHex + c;
                }
                else
                {
                    GroupedHex = GroupedHex + c + " ";
                    GroupLength = 0;
                }
            }

            // The trailing space after the last group leaves an empty entry, which the length
            // check below skips.
            string[] HexGroups = GroupedHex.Split(' ');
            
            string FinalName = "";

            foreach (string HexGroup in HexGroups)
            {
                if (HexGroup.Length > 0)
                {
                    if (HexGroup == "0000")
                    {
                        break;
                    }
                    int i = Convert.ToInt32(HexGroup, 16);
                    // ConvertFromUtf32 throws for values in the surrogate range, which ends the
                    // constructor through its catch.
                    string character = char.ConvertFromUtf32(i);
                    if (i != 0)
                    {
                        FinalName += character;
                    }
                }
            }
            return FinalName;
        }

        /// <summary>
        /// As a side effect, stores the last four hex digits in FC4. The hex value is printed in
        /// decimal, left-padded with zeros to 12 digits and split 4-4-4, e.g. "0000000001" gives
        /// "0000-0000-0001". Returns null if the hex fails to parse.
        /// </summary>
        private string GetFriendCodeFromHexString(string HexString)
        {
            string FriendCode = "";

            try
            {
                this.FC4 = HexString.Substring(HexString.Length - 4);
                FriendCode = long.Parse(HexString, System.Globalization.NumberStyles.AllowHexSpecifier).ToString();
                
                while (FriendCode.Length < 12)
                {
                    FriendCode = FriendCode.Insert(0, "0");
                }
                return String.Format("{0}-{1}-{2}", FriendCode.Substring(0, 4), FriendCode.Substring(4, 4), FriendCode.Substring(8, 4));
            }
            catch(Exception e)
            {
                Logger.Instance.WriteError(e);
                return null;
            }
        }

        /// <summary>
        /// Four hex digits give a value from 0 to 65535; unparsable input is logged and yields 0.
        /// </summary>
        private int GetPointsFromHex(string HexPoints)
        {
            try
            {
                return int.Parse(HexPoints, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch(Exception e)
            {
                Logger.Instance.WriteError(e);
                return 0;
            }
        }

        /// <summary>
        /// Compares the two characters literally, so upper case is expected; any unmatched value,
        /// lower-case forms included, falls through to "JAP".
        /// </summary>
        private string GetGameRegion(string Region)
        {
               try
               {
                    if (Region == "45")
                    {
                        return "NTSC";
                    }
                    else if (Region == "4B")
                    {
                        return "KOR";
                    }
                    else if (Region == "50")
                    {
                        return "PAL";
                    }

                    return "JAP";
               }
               catch(Exception e)
               {
                Logger.Instance.WriteError(e);
                return "???";
               }
            
        }
    }
}
