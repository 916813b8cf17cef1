/*
 * Static helpers that turn reply bytes into numeric arrays and back for the communication code,
 * using BitConverter's machine byte order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Norremex
{
    class Converter
    {
        public Converter() { }

        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
            {
                // Each byte becomes two uppercase hex digits plus a space, e.g. {0x0A, 0xFF} gives
                // "0A FF " with a trailing space.
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            }
            return sb.ToString().ToUpper();
        }

        public static byte[] FloatArrayToByteArray(float[] fData)
        {
            byte[] bData = new byte[fData.Length * 4];

            for (int i = 0; i < fData.Length; i++)
            {
                BitConverter.GetBytes(fData[i]).CopyTo(bData, i * 4);
            }

            return bData;
        }

        public static float[] ByteArrayToFloatArray(byte[] bData)
        {
            // Integer division drops trailing bytes that don't fill a whole float, so 10 bytes
            // yield 2 floats; ByteArrayToUshortArray does the same with two-byte units.
            float[] fData = new float[bData.Length / 4];

            for (int i = 0; i < fData.Length; i++)
            {
                fData[i] = BitConverter.ToSingle(bData, i * 4);
            }

            return fData;
        }

        public static UInt16[] ByteArrayToUshortArray(byte[] bData)
        {
            UInt16[] uData = new UInt16[bData.Length / 2];

            for (int i = 0; i < uData.Length; i++)
            {
                uData[i] = BitConverter.ToUInt16(bData, i * 2);
            }

            return uData;
        }
    }
}
