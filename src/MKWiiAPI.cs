/*
 * Builds lookup tables that turn two-character lowercase hex ids into display names and WPF bitmap
 * images for characters, vehicles, tracks, race speeds and items. All filling happens in the
 * constructor, and the results are left in public, mutable dictionary fields that callers read and
 * could change. Item lookups take two steps: ItemList turns an id into a name, and that name is
 * then the key into ItemIcon. Track names and track icons share the same id keys, so RaceList and
 * RaceIcon are looked up side by side. Keys are compared with the default ordinal, case-sensitive
 * string comparer, so an id such as "0A" finds nothing where "0a" is stored.
 */
using System;
using System.Windows;
using System.Net.Http;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ItemSpyV2
{
    /// <summary>
    /// Each new instance builds its own full set of dictionaries and BitmapImage objects. The
    /// images are not frozen, so they belong to the thread that runs this constructor, and that
    /// should be the thread that displays them.
    /// </summary>
    public class MKWiiAPI
    {
        /// <summary>
        /// Holds 45 keys, "00" through "2c", with no gaps. Ids from "18" upward all carry the same
        /// name.
        /// </summary>
        public Dictionary<string, string> CharList;                        // Dictionnaire key->character id, value->character name
        /// <summary>
        /// Holds 36 keys, "00" through "23". Ids below "12" are kart entries and ids from "12"
        /// upward are bike entries.
        /// </summary>
        public Dictionary<string, string> VehiList;                        // Dictionnaire key->vehicle id, value->vehicle name
        /// <summary>
        /// Holds 32 keys that together cover "00" through "1f" with no gaps. They are inserted in a
        /// different order from their numeric order, which does not matter because every read is by
        /// key.
        /// </summary>
        public Dictionary<string, string> RaceList;                        // Dictionnaire key->race id, value->race name
        /// <summary>
        /// Holds ids "00" through "12" and then "14". Id "13" has no entry, so the indexer throws
        /// KeyNotFoundException for it while TryGetValue returns false.
        /// </summary>
        public Dictionary<string, string> ItemList;                        // Dictionnaire key->item id, value->item name
        /// <summary>
        /// Only "01", "02" and "03" are filled, so a raw speed value of "00" has no name here.
        /// </summary>
        public Dictionary<string, string> RaceSpeed;                    // Dictionnaire key->race speed id, value->race speed name
        /// <summary>
        /// Besides the 45 character ids, it also holds the key "??" for an unknown character, which
        /// has no matching entry in CharList.
        /// </summary>
        public Dictionary<string, BitmapImage> CharIcon;                // Dictionnaire key->character id, value->character icon link
        /// <summary>
        /// Keyed by the item names stored as values in ItemList, not by item ids. Id "00" must
        /// therefore first be turned into "Verte" through ItemList before it can reach Green.png.
        /// </summary>
        public Dictionary<string, BitmapImage> ItemIcon;                // Dictionnaire key->characther icon name, value->character icon link
        /// <summary>
        /// Besides the 32 track ids, it holds "ff" for an unknown track, which has no matching
        /// entry in RaceList.
        /// </summary>
        public Dictionary<string, BitmapImage> RaceIcon;                // Dictionnaire key->race id, value->race icon link

        // Mario Kart Wii characters dictionnaries related
        // Source mostly RetroWiki
        public MKWiiAPI()
        {
            // Every dictionary is created before any entry is written, because the indexer
            // assignments below would throw a NullReferenceException on a field that is still
            // null.
            CharList = new Dictionary<string, string>();
            VehiList = new Dictionary<string, string>();
            RaceList = new Dictionary<string, string>();
            ItemList = new Dictionary<string, string>();
            ItemIcon = new Dictionary<string, BitmapImage>();
            RaceIcon = new Dictionary<string, BitmapImage>();
            CharIcon = new Dictionary<string, BitmapImage>();
            RaceSpeed = new Dictionary<string, string>();

            // Normal Characters
            CharList["00"] = "Mario";
            // The indexer setter replaces a value that is already stored instead of throwing, so
            // writing the same key twice would silently keep only the last value.
            CharList["01"] = "Baby Peach";
            CharList["02"] = "Waluigi";
            CharList["03"] = "Bowser";
            CharList["04"] = "Baby Daisy";
            CharList["05"] = "Dry Bones";
            CharList["06"] = "Baby Mario";
            CharList["07"] = "Luigi";
            CharList["08"] = "Toad";
            CharList["09"] = "Donkey Kong";
            CharList["0a"] = "Yoshi";
            CharList["0b"] = "Wario";
            CharList["0c"] = "Baby Luigi";
            CharList["0d"] = "Toadette";
            CharList["0e"] = "Koopa";
            CharList["0f"] = "Daisy";
            CharList["10"] = "Peach";
            CharList["11"] = "Birdo";
            CharList["12"] = "Diddy Kong";
            CharList["13"] = "King Boo";
            CharList["14"] = "Bowser Jr.";
            CharList["15"] = "Dry Bowser";
            CharList["16"] = "Funky Kong";
            CharList["17"] = "Rosalina";

            // Mii Characters
            CharList["18"] = "Mii";
            // Every Mii slot maps to the same display name, so this table cannot tell Miis apart,
            // and a name-to-id reverse lookup would be ambiguous for all 21 of these ids.
            CharList["19"] = "Mii";
            CharList["1a"] = "Mii";
            CharList["1b"] = "Mii";
            CharList["1c"] = "Mii";
            CharList["1d"] = "Mii";
            CharList["1e"] = "Mii";
            CharList["1f"] = "Mii";
            CharList["20"] = "Mii";
            CharList["21"] = "Mii";
            CharList["22"] = "Mii";
            CharList["23"] = "Mii";
            CharList["24"] = "Mii";
            CharList["25"] = "Mii";
            CharList["26"] = "Mii";
            CharList["27"] = "Mii";
            CharList["28"] = "Mii";
            CharList["29"] = "Mii";
            CharList["2a"] = "Mii";
            CharList["2b"] = "Mii";
            CharList["2c"] = "Mii";

            // Character Icons
            CharIcon["00"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Mario.png", UriKind.Relative));
            // Each key must match a key in CharList so that a character id resolves to both a name
            // and an icon. The file names are written by hand and do not always follow the display
            // name, for example "09" maps to DK.png.
            CharIcon["01"] = new BitmapImage(new Uri(@"/MKWiiCharacters/BabyPeach.png", UriKind.Relative));
            CharIcon["02"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Waluigi.png", UriKind.Relative));
            CharIcon["03"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Bowser.png", UriKind.Relative));
            CharIcon["04"] = new BitmapImage(new Uri(@"/MKWiiCharacters/BabyDaisy.png", UriKind.Relative));
            CharIcon["05"] = new BitmapImage(new Uri(@"/MKWiiCharacters/DryBones.png", UriKind.Relative));
            CharIcon["06"] = new BitmapImage(new Uri(@"/MKWiiCharacters/BabyMario.png", UriKind.Relative));
            CharIcon["07"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Luigi.png", UriKind.Relative));
            CharIcon["08"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Toad.png", UriKind.Relative));
            CharIcon["09"] = new BitmapImage(new Uri(@"/MKWiiCharacters/DK.png", UriKind.Relative));
            CharIcon["0a"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Yoshi.png", UriKind.Relative));
            CharIcon["0b"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Wario.png", UriKind.Relative));
            CharIcon["0c"] = new BitmapImage(new Uri(@"/MKWiiCharacters/BabyLuigi.png", UriKind.Relative));
            CharIcon["0d"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Toadette.png", UriKind.Relative));
            CharIcon["0e"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Koopa.png", UriKind.Relative));
            CharIcon["0f"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Daisy.png", UriKind.Relative));
            CharIcon["10"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Peach.png", UriKind.Relative));
            CharIcon["11"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Birdo.png", UriKind.Relative));
            CharIcon["12"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Diddy.png", UriKind.Relative));
            CharIcon["13"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Boo.png", UriKind.Relative));
            CharIcon["14"] = new BitmapImage(new Uri(@"/MKWiiCharacters/BowserJr.png", UriKind.Relative));
            CharIcon["15"] = new BitmapImage(new Uri(@"/MKWiiCharacters/DryBowser.png", UriKind.Relative));
            CharIcon["16"] = new BitmapImage(new Uri(@"/MKWiiCharacters/FunkyKong.png", UriKind.Relative));
            CharIcon["17"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Rosalina.png", UriKind.Relative));
            // All Miis have the same icon.
            BitmapImage iMii = new BitmapImage(new Uri(@"/MKWiiCharacters/Mii.png", UriKind.Relative));
            // All 21 Mii keys point to one shared BitmapImage instance, so any change made through
            // one key is seen through all of them.
            CharIcon["18"] = iMii;
            CharIcon["19"] = iMii;
            CharIcon["1a"] = iMii;
            CharIcon["1b"] = iMii;
            CharIcon["1c"] = iMii;
            CharIcon["1d"] = iMii;
            CharIcon["1e"] = iMii;
            CharIcon["1f"] = iMii;
            CharIcon["20"] = iMii;
            CharIcon["21"] = iMii;
            CharIcon["22"] = iMii;
            CharIcon["23"] = iMii;
            CharIcon["24"] = iMii;
            CharIcon["25"] = iMii;
            CharIcon["26"] = iMii;
            CharIcon["27"] = iMii;
            CharIcon["28"] = iMii;
            CharIcon["29"] = iMii;
            CharIcon["2a"] = iMii;
            CharIcon["2b"] = iMii;
            CharIcon["2c"] = iMii;

            // Unknown Character/Mii
            CharIcon["??"] = new BitmapImage(new Uri(@"/MKWiiCharacters/Unknown.png", UriKind.Relative));

            // Mario Kart Wii vehicles dictionnaries related
            VehiList["00"] = "Standard Kart"; // Kart types
            // Ids "00", "01" and "02" share one name, so several raw ids display the same vehicle.
            VehiList["01"] = "Standard Kart";
            VehiList["02"] = "Standard Kart";
            VehiList["03"] = "Booster Seat"; // My Item Roulette guides name it booster seat
            VehiList["04"] = "Classic Dragster";
            VehiList["05"] = "Offroader";
            VehiList["06"] = "Mini Beast";
            VehiList["07"] = "Wild Wing";
            VehiList["08"] = "Flame Flyer";
            VehiList["09"] = "Cheep Charger";
            VehiList["0a"] = "Super Blooper";
            VehiList["0b"] = "Piranha Prowler";
            VehiList["0c"] = "Tiny Titan";
            VehiList["0d"] = "Daytripper";
            VehiList["0e"] = "Jetsetter";
            VehiList["0f"] = "Blue Falcon";
            VehiList["10"] = "Sprinter";
            VehiList["11"] = "Honeycoupe";

            // Bikes begin at id "12". For example, "1a" is 26, which is at least 18 (0x12), so it
            // falls in the bike range and reads as Wario Bike.
            VehiList["12"] = "Standard Bike"; // Bike types
            VehiList["13"] = "Standard Bike";
            VehiList["14"] = "Standard Bike";
            VehiList["15"] = "Bullet Bike";
            VehiList["16"] = "Mach Bike";
            VehiList["17"] = "Flame Runner";
            VehiList["18"] = "Bit Bike";
            VehiList["19"] = "Sugarscoot";
            VehiList["1a"] = "Wario Bike";
            VehiList["1b"] = "Quacker";
            VehiList["1c"] = "Zip Zip";
            VehiList["1d"] = "Shooting Star";
            VehiList["1e"] = "Magikruiser";
            VehiList["1f"] = "Sneakster";
            VehiList["20"] = "Spear";
            VehiList["21"] = "Jet Bubble";
            VehiList["22"] = "Dolphin Dasher";
            VehiList["23"] = "Phantom";

            // Race tracks dictionnanries related, the icons link to the resource folder
            // The link is build with the track id+.png, id being the int value processed in the code
            RaceList["08"] = "Luigi Circuit";
            // The icon path is built from the same id used as the key, so "08" maps to
            // "/MKWiiRaces/08.png". Adding a track means adding both lines with the same id, or
            // one of the two lookups will miss.
            RaceIcon["08"] = new BitmapImage(new Uri(@"/MKWiiRaces/08.png", UriKind.Relative));

            RaceList["01"] = "Moo Moo Meadows";
            RaceIcon["01"] = new BitmapImage(new Uri(@"/MKWiiRaces/01.png", UriKind.Relative));

            RaceList["02"] = "Mushroom Gorge";
            RaceIcon["02"] = new BitmapImage(new Uri(@"/MKWiiRaces/02.png", UriKind.Relative));

            RaceList["04"] = "Toad Factory";
            RaceIcon["04"] = new BitmapImage(new Uri(@"/MKWiiRaces/04.png", UriKind.Relative));

            RaceList["00"] = "Mario Circuit";
            RaceIcon["00"] = new BitmapImage(new Uri(@"/MKWiiRaces/00.png", UriKind.Relative));

            RaceList["05"] = "Coconut Mall";
            RaceIcon["05"] = new BitmapImage(new Uri(@"/MKWiiRaces/05.png", UriKind.Relative));

            RaceList["06"] = "DK's Snowboard Cross";
            RaceIcon["06"] = new BitmapImage(new Uri(@"/MKWiiRaces/06.png", UriKind.Relative));

            RaceList["07"] = "Wario's Gold Mine";
            RaceIcon["07"] = new BitmapImage(new Uri(@"/MKWiiRaces/07.png", UriKind.Relative));

            RaceList["09"] = "Daisy Circuit";
            RaceIcon["09"] = new BitmapImage(new Uri(@"/MKWiiRaces/09.png", UriKind.Relative));

            RaceList["0f"] = "Koopa Cape";
            // Here the file name uses the lowercase hex key as it is, "0f", not its decimal form
            // 15.
            RaceIcon["0f"] = new BitmapImage(new Uri(@"/MKWiiRaces/0f.png", UriKind.Relative));

            RaceList["0b"] = "Maple Treeway";
            RaceIcon["0b"] = new BitmapImage(new Uri(@"/MKWiiRaces/0b.png", UriKind.Relative));

            RaceList["03"] = "Grumble Volcano";
            RaceIcon["03"] = new BitmapImage(new Uri(@"/MKWiiRaces/03.png", UriKind.Relative));

            RaceList["0e"] = "Dry Dry Ruins";
            RaceIcon["0e"] = new BitmapImage(new Uri(@"/MKWiiRaces/0e.png", UriKind.Relative));

            RaceList["0a"] = "Moonview Highway";
            RaceIcon["0a"] = new BitmapImage(new Uri(@"/MKWiiRaces/0a.png", UriKind.Relative));

            RaceList["0c"] = "Bowser's Castle";
            RaceIcon["0c"] = new BitmapImage(new Uri(@"/MKWiiRaces/0c.png", UriKind.Relative));

            RaceList["0d"] = "Rainbow Road";
            RaceIcon["0d"] = new BitmapImage(new Uri(@"/MKWiiRaces/0d.png", UriKind.Relative));

            // From "10" onward the ids continue past "0f". The sixteen entries from here cover
            // "10" through "1f".
            RaceList["10"] = "GCN Peach Beach";
            RaceIcon["10"] = new BitmapImage(new Uri(@"/MKWiiRaces/10.png", UriKind.Relative));

            RaceList["14"] = "DS Yoshi Falls";
            RaceIcon["14"] = new BitmapImage(new Uri(@"/MKWiiRaces/14.png", UriKind.Relative));

            RaceList["19"] = "SNES Ghost Valley 2";
            RaceIcon["19"] = new BitmapImage(new Uri(@"/MKWiiRaces/19.png", UriKind.Relative));

            RaceList["1a"] = "N64 Mario Raceway";
            RaceIcon["1a"] = new BitmapImage(new Uri(@"/MKWiiRaces/1a.png", UriKind.Relative));

            RaceList["1b"] = "N64 Sherbet Land";
            RaceIcon["1b"] = new BitmapImage(new Uri(@"/MKWiiRaces/1b.png", UriKind.Relative));

            RaceList["1f"] = "GBA Shy Guy Beach";
            RaceIcon["1f"] = new BitmapImage(new Uri(@"/MKWiiRaces/1f.png", UriKind.Relative));

            RaceList["17"] = "DS Delfino Square";
            RaceIcon["17"] = new BitmapImage(new Uri(@"/MKWiiRaces/17.png", UriKind.Relative));

            RaceList["12"] = "GCN Waluigi Stadium";
            RaceIcon["12"] = new BitmapImage(new Uri(@"/MKWiiRaces/12.png", UriKind.Relative));

            RaceList["15"] = "DS Desert Hills";
            RaceIcon["15"] = new BitmapImage(new Uri(@"/MKWiiRaces/15.png", UriKind.Relative));

            RaceList["1e"] = "GBA Bowser Castle 3";
            RaceIcon["1e"] = new BitmapImage(new Uri(@"/MKWiiRaces/1e.png", UriKind.Relative));

            RaceList["1d"] = "N64 DK's Jungle Parkway";
            RaceIcon["1d"] = new BitmapImage(new Uri(@"/MKWiiRaces/1d.png", UriKind.Relative));

            RaceList["11"] = "GCN Mario Circuit";
            RaceIcon["11"] = new BitmapImage(new Uri(@"/MKWiiRaces/11.png", UriKind.Relative));

            RaceList["18"] = "SNES Mario Circuit 3";
            RaceIcon["18"] = new BitmapImage(new Uri(@"/MKWiiRaces/18.png", UriKind.Relative));

            RaceList["16"] = "DS Peach Garden";
            RaceIcon["16"] = new BitmapImage(new Uri(@"/MKWiiRaces/16.png", UriKind.Relative));

            RaceList["13"] = "GCN DK Mountain";
            RaceIcon["13"] = new BitmapImage(new Uri(@"/MKWiiRaces/13.png", UriKind.Relative));

            RaceList["1c"] = "N64 Bowser's Catle";
            RaceIcon["1c"] = new BitmapImage(new Uri(@"/MKWiiRaces/1c.png", UriKind.Relative));

            // The keys are two-character strings like all the other tables, so a caller must
            // format the raw speed byte the same way before the lookup, for example 2 as "02" to
            // get "150cc".
            RaceSpeed["01"] = "100cc";
            RaceSpeed["02"] = "150cc";
            RaceSpeed["03"] = "Mirror";

            // Unknown Race
            RaceIcon["ff"] = new BitmapImage(new Uri(@"/MKWiiRaces/ff.png", UriKind.Relative));

            // Mario Kart Wii items dictionnaries related
            ItemList["00"] = "Verte";
            // Each name written here is the exact key used in ItemIcon further down. Renaming an
            // item in one table without the other makes the icon lookup throw
            // KeyNotFoundException.
            ItemList["01"] = "Rouge";
            ItemList["02"] = "Banana";
            ItemList["03"] = "Fake";
            ItemList["04"] = "Shroom";
            ItemList["05"] = "TripleShroom";
            ItemList["06"] = "Bobomb";
            ItemList["07"] = "Bleue";
            ItemList["08"] = "Eclair";
            ItemList["09"] = "Etoile";
            ItemList["0a"] = "Golden";
            ItemList["0b"] = "Mega";
            ItemList["0c"] = "Bloops";
            ItemList["0d"] = "POW";
            ItemList["0e"] = "Zap";
            ItemList["0f"] = "Bill";
            ItemList["10"] = "TripleVerte";
            ItemList["11"] = "TripleRouge";
            ItemList["12"] = "TripleBanana";
            // Id "14" is the entry for an empty slot. Its name "Rien" still has an ItemIcon entry,
            // so the two-step lookup succeeds for it.
            ItemList["14"] = "Rien";

            // Item  icons, again, resource folder
            ItemIcon["Verte"] = new BitmapImage(new Uri(@"/Images/Green.png", UriKind.Relative));
            // Worked path: id "07" gives "Bleue" through ItemList, and "Bleue" then gives the
            // BlueShell.png image here.
            ItemIcon["Rouge"] = new BitmapImage(new Uri(@"/Images/Red.png", UriKind.Relative));
            ItemIcon["Banana"] = new BitmapImage(new Uri(@"/Images/SingleNana.png", UriKind.Relative));
            ItemIcon["Fake"] = new BitmapImage(new Uri(@"/Images/FIB.png", UriKind.Relative));
            ItemIcon["Shroom"] = new BitmapImage(new Uri(@"/Images/Mushroom.png", UriKind.Relative));
            ItemIcon["TripleShroom"] = new BitmapImage(new Uri(@"/Images/TripleMushroom.png", UriKind.Relative));
            ItemIcon["Bobomb"] = new BitmapImage(new Uri(@"/Images/Bomb.png", UriKind.Relative));
            ItemIcon["Bleue"] = new BitmapImage(new Uri(@"/Images/BlueShell.png", UriKind.Relative));
            ItemIcon["Eclair"] = new BitmapImage(new Uri(@"/Images/Shock.png", UriKind.Relative));
            ItemIcon["Etoile"] = new BitmapImage(new Uri(@"/Images/Star.png", UriKind.Relative));
            ItemIcon["Golden"] = new BitmapImage(new Uri(@"/Images/Golden.png", UriKind.Relative));
            ItemIcon["Mega"] = new BitmapImage(new Uri(@"/Images/Mega.png", UriKind.Relative));
            ItemIcon["Bloops"] = new BitmapImage(new Uri(@"/Images/Blooper.png", UriKind.Relative));
            ItemIcon["POW"] = new BitmapImage(new Uri(@"/Images/POW.png", UriKind.Relative));
            // Key and file name differ here: "Zap" loads TC.png, so the key cannot be derived from
            // the file name.
            ItemIcon["Zap"] = new BitmapImage(new Uri(@"/Images/TC.png", UriKind.Relative));
            ItemIcon["Bill"] = new BitmapImage(new Uri(@"/Images/BillBall.png", UriKind.Relative));
            ItemIcon["TripleVerte"] = new BitmapImage(new Uri(@"/Images/TripleGreen.png", UriKind.Relative));
            ItemIcon["TripleRouge"] = new BitmapImage(new Uri(@"/Images/TripleRed.png", UriKind.Relative));
            ItemIcon["TripleBanana"] = new BitmapImage(new Uri(@"/Images/TripleNana.png", UriKind.Relative));
            // The key exists but its value is null, so looking up "Rien" returns no image instead
            // of throwing. Any caller that reads this value must be ready to receive null.
            ItemIcon["Rien"] = null;
        }
    }
}
