/*
 * Reassembles one reply frame from the device byte by byte, validating it as it goes. The caller
 * feeds each received byte to Add until it returns false, then reads Data; a malformed frame
 * throws PacketFormatException at the first bad byte. A frame has a six-byte prefix (header, one
 * unchecked byte, device ID, echoed command, then a 16-bit length with the low byte first)
 * followed by that many further bytes.
 */
using System;
using System.Runtime.Serialization;

namespace Norremex.Communication
{
    class ReturnPacket
    {
        static readonly byte Header = 0x3F; // "?"
        static readonly byte Checksum = 0x21; // "!"
        static readonly byte DeviceID = 0x49; // "I"

        readonly private Command command;

        /// <summary>
        /// Total frame size. Before bytes 4 and 5 arrive, dataLength is only partial, but idx is
        /// then still below any possible total.
        /// </summary>
        private int packageLength { get { return dataLength + 6; } }

        private int dataLength = 0;
        private byte[] data;
        /// <summary>
        /// Starts equal to Header, so XOR-ing a valid header byte cancels it out; a complete frame
        /// is accepted only if the XOR of every later byte equals Checksum.
        /// </summary>
        private byte checksum = 0x3F;

        private int idx = 0;

        public Command Command { get { return command; } }
        public byte[] Data { get { return data; } }

        public ReturnPacket(Command command) {
            this.command = command;
        }

        public bool Add(byte buff)
        {
            // calculate checksum
            checksum ^= buff;

            switch (idx)
            {
                case 0: // header check          
                    if (buff != Header)
                        throw new PacketFormatException("Header 錯誤");
                    break;
                case 1:
                    break;
                case 2: // Device ID check
                    if (buff != DeviceID)
                        throw new PacketFormatException("DeviceID 錯誤");
                    break;
                case 3: // Command check
                    if (buff != (byte)command)
                        throw new PacketFormatException("Command 錯誤");
                    break;
                case 4:
                    dataLength += buff;
                    break;
                case 5:
                    // The length is little-endian: bytes 0x03, 0x00 give dataLength 3, so the
                    // frame ends after 9 bytes, and its last byte is stored in Data as well.
                    dataLength += buff * 256;
                    data = new byte[dataLength];
                    break;
                default: // data and checksum
                    data[idx - 6] = buff;
                    break;
            }

            idx++;

            if (idx == packageLength) // finished
            {
                if (checksum != Checksum)
                    throw new PacketFormatException("Checksum 錯誤");
                // false means the frame is complete; true means more bytes are expected.
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            string msg = "";
            foreach (byte b in data)
            { msg += string.Format("0x{0:X}", b) + " "; }
            return msg;
        }
    }

    [Serializable()]
    public class PacketFormatException : System.Exception, ISerializable
    {
        public PacketFormatException() : base("Packet IsNot Format.") { }
        public PacketFormatException(string message) : base(message) { }
        public PacketFormatException(string message, System.Exception inner) : base(message, inner) { }

        protected PacketFormatException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
