using Norremex.Communication;

namespace Norremex.Gpro.Communication
{
    /// <summary>
    /// Reply packet of the tuning commands: header 50 54 4D, length (response byte plus payload),
    /// response, payload, and the sum of all bytes before it.
    /// </summary>
    class GproReturnPacket
    {
        static readonly byte[] Header = new byte[] { 0x50, 0x54, 0x4D };

        readonly private ResponseCommand response;

        private int dataLength = 0;
        private byte[] data;
        private byte checksum = 0;

        private int idx = 0;

        public byte[] Data { get { return data; } }

        public GproReturnPacket(ResponseCommand response)
        {
            this.response = response;
        }

        /// <summary>
        /// Feed bytes in order. Returns true while more are needed and false once complete; a bad
        /// header, length, response or checksum throws.
        /// </summary>
        public bool Add(byte buff)
        {
            switch (idx)
            {
                case 0:
                case 1:
                case 2: // header check
                    if (buff != Header[idx])
                        throw new PacketFormatException("Header 錯誤");
                    break;
                case 3: // the length counts the response byte too
                    if (buff == 0)
                        throw new PacketFormatException("Length 錯誤");
                    dataLength = buff - 1;
                    data = new byte[dataLength];
                    break;
                case 4: // response check
                    if (buff != (byte)response)
                        throw new PacketFormatException("Response 錯誤");
                    break;
                default:
                    if (idx - 5 == dataLength) // checksum, the last byte
                    {
                        if (buff != checksum)
                            throw new PacketFormatException("Checksum 錯誤");
                        return false;
                    }
                    data[idx - 5] = buff;
                    break;
            }

            checksum += buff;
            idx++;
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
}
