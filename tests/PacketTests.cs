/*
 * Tests the framing of two packet kinds: SendPacket with ReturnPacket, and the tuning protocol's
 * GproSendPacket with GproReturnPacket. The tuning protocol uses a three-byte header, a length, a
 * response or command byte, the payload and a one-byte sum. The Feed helpers push a packet into a
 * return packet one byte at a time and read its Data once it is complete. The assembly attribute
 * turns off parallel runs for the whole test assembly, which keeps tests that share
 * Global.Informations from running at once.
 */
using System;
using System.Linq;
using Norremex.Communication;
using Norremex.Gpro.Communication;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Norremex.Gpro.Tests
{
    public class PacketTests
    {
        /// <summary>
        /// Add returns true while the packet needs more bytes; the assert checks it returns false
        /// on exactly the last byte, since a packet that never completes would index past the end
        /// and throw.
        /// </summary>
        static byte[] Feed(ReturnPacket packet, byte[] bytes)
        {
            int i = 0;
            while (packet.Add(bytes[i])) i++;
            Assert.Equal(bytes.Length - 1, i);
            return packet.Data;
        }

        /// <summary>A tuning reply: header, length, response, payload, sum.</summary>
        internal static byte[] GproReply(byte response, params byte[] payload)
        {
            // Length counts the response byte plus the payload, and the last byte is the low byte
            // of the sum of all earlier bytes: response 0x41 with no payload sums to 80 + 84 + 77
            // + 1 + 65 = 307, giving 0x33.
            byte[] reply = new byte[] { 0x50, 0x54, 0x4D, (byte)(payload.Length + 1), response }.Concat(payload).Concat(new byte[1]).ToArray();
            reply[reply.Length - 1] = (byte)reply.Take(reply.Length - 1).Sum(b => b);
            return reply;
        }

        static byte[] FeedGpro(ResponseCommand response, byte[] bytes)
        {
            GproReturnPacket packet = new GproReturnPacket(response);
            int i = 0;
            while (packet.Add(bytes[i])) i++;
            Assert.Equal(bytes.Length - 1, i);
            return packet.Data;
        }

        [Fact]
        public void SendPacketIsReadBackByReturnPacketOfTheSameCommand()
        {
            byte[] buffer = { 9, 1, 2, 3, 4, 5, 9 };
            byte[] packet = new SendPacket(Command.SendBinary, buffer, 1, 5).Packet;

            // Index 1 is left out of the comparison; the rest reads header 0x3F, device ID 0x49,
            // command 0x04, then 5 and 0 for the five bytes taken from offset 1.
            Assert.Equal(new byte[] { 0x3F, 0x49, 0x04, 5, 0 }, packet.Where((b, i) => i != 1).Take(5));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, Feed(new ReturnPacket(Command.SendBinary), packet));
            // An empty payload reads back as empty Data.
            Assert.Empty(Feed(new ReturnPacket(Command.AskBootState), new SendPacket(Command.AskBootState, new byte[0], 0, 0).Packet));
        }

        [Theory]
        [InlineData(0)] // header
        [InlineData(2)] // device ID
        [InlineData(3)] // command
        [InlineData(6)] // payload, caught by the checksum
        public void ReturnPacketRefusesAWrongByte(int index)
        {
            // Flipping bit 0x10 of the header, device ID or command byte gets the packet refused,
            // while a changed payload byte is only caught by the checksum.
            byte[] packet = new SendPacket(Command.AskVersion, new byte[] { 5, 0, 2, 1 }, 0, 4).Packet;
            packet[index] ^= 0x10;

            Assert.Throws<PacketFormatException>(() => Feed(new ReturnPacket(Command.AskVersion), packet));
        }

        [Fact]
        public void GproReturnPacketGivesThePayloadOfAGoodReply()
        {
            // Data holds only the payload, without header, length, response byte or sum.
            Assert.Equal(new byte[] { 0x34, 0x12, 7, 0 }, FeedGpro(ResponseCommand.AskRadio, GproReply(0x52, 0x34, 0x12, 7, 0)));
            Assert.Empty(FeedGpro(ResponseCommand.UpdateSettings, GproReply(0x41)));
        }

        [Fact]
        public void GproReturnPacketRefusesAWrongResponseOrChecksum()
        {
            // 0x41 is accepted for UpdateSettings but refused for UpdateParameter, so each
            // ResponseCommand checks its own response byte.
            Assert.Throws<PacketFormatException>(() => FeedGpro(ResponseCommand.UpdateParameter, GproReply(0x41)));

            byte[] reply = GproReply(0x53, 1, 2, 3, 4);
            // Raising the sum by one makes an otherwise valid AskSettings reply fail.
            reply[reply.Length - 1]++;
            Assert.Throws<PacketFormatException>(() => FeedGpro(ResponseCommand.AskSettings, reply));
        }

        [Fact]
        public void GproSendPacketShortFormHasNoCommandByte()
        {
            // The sum here is 80 + 84 + 77 + 1 + 0 = 242, which is 0xF2.
            Assert.Equal(new byte[] { 0x50, 0x54, 0x4D, 1, 0, 0xF2 }, new GproSendPacket(Command.AskRadio, new byte[] { 0 }, 0, 1).Packet);

            byte[] single = new byte[] { 4, 1 }.Concat(BitConverter.GetBytes(-1F)).ToArray();
            // Length 6 covers only the data; the sum of the first ten bytes sits at index 10.
            byte[] packet = new GproSendPacket(Command.UpdateSetting, single, 0, 6).Packet;
            Assert.Equal(new byte[] { 0x50, 0x54, 0x4D, 6 }.Concat(single), packet.Take(10));
            Assert.Equal((byte)packet.Take(10).Sum(b => b), packet[10]);
        }

        [Fact]
        public void GproSendPacketLongFormCarriesTheCommand()
        {
            // Length 1 counts the command byte 0x14 with no data, and the sum 241 + 1 + 20 = 262
            // leaves 0x06.
            Assert.Equal(new byte[] { 0x50, 0x54, 0x4D, 1, 0x14, 0x06 }, new GproSendPacket(Command.AskSettings, new byte[0], 0, 0).Packet);

            byte[] values = Converter.FloatArrayToByteArray(new float[62]);
            byte[] packet = new GproSendPacket(Command.UpdateParameters, values, 0, values.Length).Packet;
            // 62 floats make 248 bytes, so the length is 249 with the command byte, and the total
            // is 3 + 1 + 1 + 248 + 1 = 254.
            Assert.Equal(254, packet.Length);
            Assert.Equal(new byte[] { 0x50, 0x54, 0x4D, 249, 0x1F }, packet.Take(5));
        }
    }
}
