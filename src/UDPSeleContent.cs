/*
 * Reads one-byte values from a hex-string selection payload: rank, points, a race value and a
 * speed value. Each getter parses a fixed offset and catches its own failure. A short or malformed
 * string gives 0 or null for that field and does not stop the others.
 */
using System;

namespace ItemSpyV2
{
    public class UDPSeleContent
    {
        public int UserRank;
        public int UserPoints;
        public int UserSlot;
        public string RaceValue;
        public string RaceSpeedValue;

        public UDPSeleContent(string Content)
        {
            GetUserRank(Content);
            GetUserPoints(Content);
            GetRaceInfo(Content);
            

       } 

        private void GetUserRank(string Content)
        {
           try
           {
            // Two hex characters, so the rank is 0 to 255; on failure it is set to 0 and the error
            // is logged.
            this.UserRank  = int.Parse(Content.Substring(48, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
           } 
           catch(Exception e)
           {
            this.UserRank = 0;
            Logger.Instance.WriteError(e);
           }
        }

        private void GetUserPoints(string Content)
        {
            try
            {
            this.UserPoints = int.Parse(Content.Substring(52, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch(Exception e)
            {
                this.UserPoints = 0;
                Logger.Instance.WriteError(e);
            }
        }

        private void GetRaceInfo(string Content)
        {
           try
           {
                // The byte at offset 120 is kept only when the next byte, at offset 122, is "02";
                // otherwise RaceValue is "ff".
                if(Content.Substring(122, 2) != "02")
                {
                    this.RaceValue = "ff";   
                }
                else
                {
                    this.RaceValue = Content.Substring(120, 2);
                }
                this.RaceSpeedValue = Content.Substring(126, 2);
           }
           catch(Exception e)
           {
                this.RaceValue = null;
                this.RaceSpeedValue = null;
                Logger.Instance.WriteError(e);
           }
        }

    }
}
