/*
 * Builds outgoing frames for the Gpro device: a three-byte header, a one-byte length, the body and
 * a final checksum byte. The static factories and the general constructor write the header and
 * body, leaving the last byte zeroed. calChkSum then turns that byte into the sum of everything
 * before it. The constructor taking a raw array wraps an already built frame without touching it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Norremex.Gpro.Communication
{
    class GproSendPacket
    {
        static readonly byte[] Header = new byte[] { 0x50, 0x54, 0x4D };
        static readonly byte Checksum = 0x00;

        private byte[] packet;

        public byte[] Packet { get { return packet; } }

        public GproSendPacket(byte[] packet)
        {
            this.packet = packet;
        }

        public GproSendPacket(Norremex.Communication.Command command, byte[] data, int offset, int count)
        {
            // Commands that carry every flag bit of AskRadio skip the command byte: the length
            // byte equals count and data starts at offset 4, the same shape CheckConnect builds
            // around a page byte. Other commands put the command at offset 4 and count it in the
            // length, giving count + 1.
            if ((command & Norremex.Communication.Command.AskRadio) == Norremex.Communication.Command.AskRadio)
            {
                packet = new byte[count + 5];
                packet[0] = Header[0];
                packet[1] = Header[1];
                packet[2] = Header[2];
                // The length field is a single byte, so the value written here, and count + 1 in
                // the other branch, must each fit in 0–255.
                packet[3] = (byte) count;

                // Copy Data to Packet
                System.Array.Copy(data, offset, packet, 4, count);
            }
            else
            {
                packet = new byte[count + 6];
                packet[0] = Header[0];
                packet[1] = Header[1];
                packet[2] = Header[2];
                packet[3] = (byte)(count + 1);
                packet[4] = (byte)command;

                // Copy Data to Packet
                System.Array.Copy(data, offset, packet, 5, count);
            }

            // Calculate Checksum
            packet[packet.Length - 1] = Checksum;
            calChkSum(this.packet);
        }

        public static GproSendPacket CheckConnect(byte page)
        {
            byte[] packet = new byte[6];
            packet[0] = Header[0];
            packet[1] = Header[1];
            packet[2] = Header[2];
            // Length 1 covers just the page byte; this frame has no command byte.
            packet[3] = 0x01;
            packet[4] = page;
            calChkSum(packet);
            return new GproSendPacket(packet);
        }

        public static GproSendPacket AskSetting()
        {
            byte[] packet = new byte[6];
            packet[0] = Header[0];
            packet[1] = Header[1];
            packet[2] = Header[2];
            packet[3] = 0x01;
            packet[4] = (byte)Norremex.Communication.Command.AskSettings;
            calChkSum(packet);
            return new GproSendPacket(packet);
        }

        public static GproSendPacket AskParameter()
        {
            byte[] packet = new byte[6];
            packet[0] = Header[0];
            packet[1] = Header[1];
            packet[2] = Header[2];
            packet[3] = 0x01;
            packet[4] = (byte)Norremex.Communication.Command.AskParameters;
            calChkSum(packet);
            return new GproSendPacket(packet);
        }

        public static GproSendPacket SendParameter(float[] data)
        {
            byte[] packet = new byte[4*data.Length + 6];
            packet[0] = Header[0];
            packet[1] = Header[1];
            packet[2] = Header[2];
            // The length counts the command byte plus four bytes per float, e.g. 3 floats give 13;
            // the floats follow from offset 5 in machine byte order.
            packet[3] = (byte)(4 * data.Length + 1);
            packet[4] = (byte)Norremex.Communication.Command.UpdateParameters;

            for (int i = 0; i < data.Length; i++)
            {
                BitConverter.GetBytes(data[i]).CopyTo(packet, i * 4 + 5);
            }
            packet[packet.Length - 1] = 0;
            calChkSum(packet);
            return new GproSendPacket(packet);
        }

        public static GproSendPacket SendSetting(float[] data)
        {
            byte[] packet = new byte[4 * data.Length + 6];
            packet[0] = Header[0];
            packet[1] = Header[1];
            packet[2] = Header[2];
            packet[3] = (byte)(4 * data.Length + 1);
            packet[4] = (byte)Norremex.Communication.Command.UpdateSettings;

            for (int i = 0; i < data.Length; i++)
            {
                BitConverter.GetBytes(data[i]).CopyTo(packet, i * 4 + 5);
            }
            packet[packet.Length - 1] = 0;
            calChkSum(packet);
            return new GproSendPacket(packet);
        }

        public static GproSendPacket SendParameter(byte page, byte index, float data)
        {
            // Eleven bytes in all: the header, length 6 (page, index and four float bytes), page
            // at 4, index at 5, the float at 6–9 and the checksum last.
            byte[] packet = new byte[11];

            packet[0] = Header[0];
            packet[1] = Header[1];
            packet[2] = Header[2];
            packet[3] = 0x06;
            packet[4] = page;
            packet[5] = index;
            BitConverter.GetBytes(data).CopyTo(packet, 6);
            packet[packet.Length - 1] = 0;
            calChkSum(packet);
            return new GproSendPacket(packet);

        }

        /// <summary>
        /// Calculate a package checkSum .
        /// </summary>
        /// <param name="packet">A package to be sent to the device</param>
        private static void calChkSum(byte[] packet)
        {
            // Adds every byte except the last into the last one, wrapping modulo 256, so the last
            // byte must hold zero beforehand; bytes summing to 0x1F4 leave 0xF4.
            for (int i = 0; i < packet.Length - 1; i++)
            {
                packet[packet.Length - 1] += packet[i];
            }
        }

        public override string ToString()
        {
            string msg = "";
            // Bytes are printed without zero padding, so 0x05 appears as 0x5.
            foreach (byte b in packet)
            { msg += string.Format("0x{0:X}", b) + " "; }
            return msg;
        }
    }
}
