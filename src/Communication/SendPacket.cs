using System;

namespace Norremex.Communication
{
    /// <summary>
    /// Request packet of the bootloader commands, the counterpart of ReturnPacket.
    /// </summary>
    class SendPacket
    {
        static readonly byte Header = 0x3F; // "?"
        static readonly byte Checksum = 0x21; // "!"
        static readonly byte DeviceID = 0x49; // "I"

        private byte[] packet;

        public byte[] Packet { get { return packet; } }

        public SendPacket(Command command, byte[] data, int offset, int count)
        {
            // Layout: header, checksum, device ID, command, little-endian length, payload.
            packet = new byte[count + 6];
            packet[0] = Header;
            packet[2] = DeviceID;
            packet[3] = (byte)command;
            packet[4] = (byte)count;
            packet[5] = (byte)(count >> 8);

            // Copy Data to Packet
            Array.Copy(data, offset, packet, 6, count);

            // Byte 1 makes the XOR of all bytes, seeded with the header, come out as 0x21.
            byte sum = Header;
            foreach (byte b in packet)
                sum ^= b;
            packet[1] = (byte)(sum ^ Checksum);
        }

        public override string ToString()
        {
            string msg = "";
            foreach (byte b in packet)
            { msg += string.Format("0x{0:X}", b) + " "; }
            return msg;
        }
    }
}
