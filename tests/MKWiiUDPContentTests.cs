/*
 * Feeds MKWiiUDPContent hand-built hex payloads and checks what each getter decodes: room packets
 * with one or two Miis, selection packets, race packets with and without a guest, and short slot
 * and connect payloads. Block builds the payloads, and the shared ones are reused alone or joined.
 * The source address passed with each payload matters, since the slot is read only from an address
 * outside the local network.
 */
using System;
using Xunit;

namespace ItemSpyV2.Tests
{
    /// <summary>
    /// Each payload is a block of "0" characters that starts with a marker, with the fields written
    /// at the offsets the decoding classes read.
    /// </summary>
    public class MKWiiUDPContentTests
    {
        private const string LAN_IP = "192.168.1.20";
        private const string WAN_IP = "81.2.3.4";

        /// <summary>
        /// Offsets and lengths count hex characters, two per byte, and the arguments come in pairs
        /// of offset text and value. For example Block("10000038", 128, "120", "0a02") gives 128
        /// characters with the marker at 0 to 7, "0a02" at 120 to 123 and "0" everywhere else.
        /// </summary>
        private static string Block(string Marker, int Length, params string[] OffsetsAndValues)
        {
            char[] Content = new string('0', Length).ToCharArray();
            Marker.CopyTo(0, Content, 0, Marker.Length);
            for (int i = 0; i < OffsetsAndValues.Length; i += 2)
            {
                string Value = OffsetsAndValues[i + 1];
                Value.CopyTo(0, Content, int.Parse(OffsetsAndValues[i]), Value.Length);
            }
            return new string(Content);
        }

        // "Ma", then the "0000" that ends the name; "1cbe991a14" is 123456789012.
        private static readonly string SingleMii = Block("0000000100020000", 384,
                                                         "20", "004d006100000062",
                                                         "342", "1cbe991a14");
        /// <summary>
        /// The marker differs from SingleMii's, and a second name, "Lu", sits at 172; the tests
        /// expect it back as "Lu (G)", the guest's name.
        /// </summary>
        private static readonly string DualMii = Block("0000000300020000", 384,
                                                       "20", "004d0061",
                                                       "172", "004c0075",
                                                       "342", "1cbe991a14");

        // Race block without guest data: the pair at 130 is "ff", and Extra starts at 304.
        private static readonly string SoloRace = Block("10282800", 310,
                                                        "44", "0a05",
                                                        "108", "2bb90",
                                                        "130", "ff",
                                                        "277", "2a",
                                                        "306", "0414");
        // Race block with guest data: Rac2 starts at 304 and Extra at 432.
        private static readonly string GuestRace = Block("10282800", 454,
                                                         "44", "0a05",
                                                         "48", "1812",
                                                         "116", "10000",
                                                         "130", "01",
                                                         "277", "2a",
                                                         "405", "1a",
                                                         "434", "0102",
                                                         "450", "0914");

        [Fact]
        public void PayloadWithoutMarkersIsUnusuable()
        {
            MKWiiUDPContent content = new MKWiiUDPContent("0123456789abcdef", LAN_IP);

            Assert.True(content.unusuable);
        }

        [Fact]
        public void RoomPacketGivesNamesFriendCodeAndGuest()
        {
            // The "abcd" prefix puts the Mii block four characters in, so the block is expected to
            // be found there and not only at the start.
            MKWiiUDPContent single = new MKWiiUDPContent("abcd" + SingleMii, LAN_IP);

            Assert.Equal(Tuple.Create<string, string>("Ma", null), single.GetPlayersName());
            // The friend code is the twelve-digit number at 342 in groups of four, and FC4 is the
            // last four hex characters of that field.
            Assert.Equal("1234-5678-9012", single.GetPlayerFriendCode());
            Assert.Equal("1a14", single.FC4);
            Assert.False(single.CheckForGuest());
            Assert.False(single.unusuable);

            MKWiiUDPContent dual = new MKWiiUDPContent(DualMii, LAN_IP);

            Assert.Equal(Tuple.Create("Ma", "Lu (G)"), dual.GetPlayersName());
            Assert.True(dual.CheckForGuest());
        }

        [Fact]
        public void SelectionPacketGivesTrackAndSpeed()
        {
            MKWiiUDPContent known = new MKWiiUDPContent(Block("10000038", 128, "120", "0a02", "126", "02"), LAN_IP);
            // The two blocks differ only in the last two characters at 120 and in the speed at
            // 126; the second track is expected back as "ff", the key the window falls back on for
            // its race icon.
            MKWiiUDPContent unknown = new MKWiiUDPContent(Block("10000038", 128, "120", "0a03", "126", "01"), LAN_IP);

            Assert.Equal(Tuple.Create("0a", "02"), known.GetRaceData());
            Assert.Equal(Tuple.Create("ff", "01"), unknown.GetRaceData());
            Assert.Null(known.GetPlayerPositions());
        }

        [Fact]
        public void RacePacketWithoutGuestGivesThePlayersData()
        {
            MKWiiUDPContent content = new MKWiiUDPContent(SoloRace, LAN_IP);

            // With no guest, the guest's position is -1 and its combo, item and finish time are
            // null.
            Assert.Equal(Tuple.Create(5, -1), content.GetPlayerPositions());
            Assert.Equal(Tuple.Create("0a", "05"), content.GetPlayerCombo());
            Assert.Equal(Tuple.Create("04", "14"), content.GetPlayerItem());
            Assert.Null(content.GetGuestItem());
            Assert.Null(content.GetGuestCombo());
            Assert.Equal(Tuple.Create<string, string>("01:23.456", null), content.GetPlayersFinishTime());
            Assert.False(content.CheckForGuest());
            Assert.Null(content.GetRaceData());
        }

        [Fact]
        public void RacePacketWithGuestGivesTheGuestTheFirstBox()
        {
            MKWiiUDPContent content = new MKWiiUDPContent(GuestRace, LAN_IP);

            Assert.True(content.CheckForGuest());
            Assert.Equal(Tuple.Create(5, 3), content.GetPlayerPositions());
            Assert.Equal(Tuple.Create("18", "12"), content.GetGuestCombo());
            // In SoloRace the player's item is read at 306, two characters into Extra; here that
            // same spot, 434, holds the guest's item, and the player's item moves to 450, eighteen
            // characters into Extra.
            Assert.Equal(Tuple.Create("09", "14"), content.GetPlayerItem());
            Assert.Equal(Tuple.Create("01", "02"), content.GetGuestItem());
            // No finish time is written in this block, so both times come back null while the
            // tuple itself is not null.
            Assert.Equal(Tuple.Create<string, string>(null, null), content.GetPlayersFinishTime());
        }

        [Fact]
        public void RacePacketWithMiiBlockGivesNoRaceData()
        {
            // With a Mii block in front, the race block's fields are not read at all, while the
            // name still is.
            MKWiiUDPContent content = new MKWiiUDPContent(SingleMii + SoloRace, LAN_IP);

            Assert.Null(content.GetPlayerPositions());
            Assert.Null(content.GetPlayerItem());
            Assert.Equal("Ma", content.GetPlayersName().Item1);
        }

        [Fact]
        public void SlotIdIsReadOnlyOutsideTheLocalNetwork()
        {
            // The same payload from a public address gives slot 3 and is usable; from a 192.168
            // address it counts as a direct connection, gets no slot and is dropped as unusable.
            string Payload = "abcd46fc57030000000000";

            MKWiiUDPContent remote = new MKWiiUDPContent(Payload, WAN_IP);
            MKWiiUDPContent local = new MKWiiUDPContent(Payload, LAN_IP);

            Assert.Equal(3, remote.slot_id);
            Assert.False(remote.direct_ip);
            Assert.False(remote.unusuable);
            Assert.Equal(-1, local.slot_id);
            Assert.True(local.direct_ip);
            Assert.True(local.unusuable);
        }

        [Fact]
        public void ConnectIdGivesItsFC4()
        {
            // FC4 is expected to be "beef", read near the end of this payload, and that alone
            // makes the payload usable.
            MKWiiUDPContent content = new MKWiiUDPContent("abfdfc1e6600000000beef00", LAN_IP);

            Assert.Equal("beef", content.FC4);
            Assert.False(content.unusuable);
        }
    }
}
