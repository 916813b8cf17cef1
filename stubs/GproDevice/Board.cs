// Stand-in for the stabiliser board: socat makes a pseudo-terminal whose end is linked at LINK for
// the program, and this class answers the board's two protocols (bootloader and tuning) on the
// other end from its own state, printing one line per request.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace GproDevice
{
    public class Board
    {
        const byte Application = 0x00, BootLoader = 0x01;
        const short PacketSize = 256;

        public byte[] Version = { 1, 0, 0 }; // major, minor, build
        public ushort[] Radios = Enumerable.Repeat((ushort)1024, 12).ToArray();
        public string ImageFile;

        public byte BootState = Application;
        public int Password;
        public float[] Parameters = new float[62];
        public float[] Settings = new float[62];
        public readonly Dictionary<(byte page, byte index), float> Values = new Dictionary<(byte, byte), float>();

        private List<byte> image;
        private int imageSize;
        private Process socat;
        private Thread reader;

        /// <summary>
        /// Starts socat, waits until LINK names its pseudo-terminal, and answers on a thread of its own.
        /// </summary>
        public void Start(string link)
        {
            File.Delete(link);
            ProcessStartInfo info = new ProcessStartInfo("socat", "PTY,link=" + link + ",raw,echo=0 STDIO")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            socat = Process.Start(info);
            for (int i = 0; i < 100 && !File.Exists(link); i++)
                Thread.Sleep(50);
            if (!File.Exists(link))
                throw new IOException("socat made no link at " + link);

            reader = new Thread(() => Serve(socat.StandardOutput.BaseStream, socat.StandardInput.BaseStream)) { IsBackground = true };
            reader.Start();
        }

        /// <summary>
        /// Ends socat, which hangs up the program's end of the link.
        /// </summary>
        public void Stop()
        {
            if (socat == null)
                return;
            socat.Kill();
            socat.WaitForExit(5000);
            reader.Join(2000);
            socat = null;
        }

        private void Serve(Stream input, Stream output)
        {
            try
            {
                while (true)
                {
                    int first = input.ReadByte();
                    byte[] reply = null;
                    if (first == 0x3F)
                        reply = BootRequest(Read(input, 5), input);
                    else if (first == 0x50)
                        reply = TuningRequest(Read(input, 3), input);
                    else if (first < 0)
                        return;

                    if (reply != null)
                    {
                        output.Write(reply, 0, reply.Length);
                        output.Flush();
                    }
                }
            }
            catch (IOException)
            {
                // socat has ended.
            }
        }

        private static byte[] Read(Stream input, int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                int b = input.ReadByte();
                if (b < 0)
                    throw new IOException("link closed");
                bytes[i] = (byte)b;
            }
            return bytes;
        }

        /// <summary>
        /// 3F, c, 49, command, length (Int16 LE), payload; the XOR of all bytes, seeded with 3F, is 21.
        /// </summary>
        private byte[] BootRequest(byte[] head, Stream input)
        {
            byte command = head[2];
            byte[] payload = Read(input, head[3] + head[4] * 256);
            if ((head.Concat(payload).Aggregate((byte)0, (x, b) => (byte)(x ^ b))) != 0x21 || head[1] != 0x49)
            {
                Console.WriteLine("bootloader request with a wrong checksum or device ID: no reply");
                return null;
            }

            byte[] data;
            switch (command)
            {
                case 0x00:
                    Console.WriteLine("AskBootState: " + BootState);
                    data = new byte[] { BootState };
                    break;
                case 0x08:
                    Console.WriteLine("AskVersion: " + string.Join(".", Version));
                    data = BitConverter.GetBytes((short)Version[2]).Concat(new byte[] { Version[1], Version[0] }).ToArray();
                    break;
                case 0x02:
                    int size = BitConverter.ToInt32(payload, 0);
                    bool accepted = BootState == BootLoader && size > 0;
                    if (accepted)
                    {
                        image = new List<byte>();
                        imageSize = size;
                    }
                    Console.WriteLine("SetBinarySize " + size + ": " + accepted);
                    data = new byte[] { (byte)(accepted ? 1 : 0) };
                    break;
                case 0x03:
                    Console.WriteLine("AskPacketSize: " + PacketSize);
                    data = BitConverter.GetBytes(PacketSize);
                    break;
                case 0x04:
                    bool fits = image != null && payload.Length <= PacketSize && image.Count + payload.Length <= imageSize;
                    if (fits)
                        image.AddRange(payload);
                    Console.WriteLine("SendBinary " + payload.Length + " bytes: " + fits + (fits ? ", " + image.Count + "/" + imageSize : ""));
                    data = new byte[] { (byte)(fits ? 1 : 0) };
                    break;
                case 0x05:
                    BootState = payload[0];
                    Console.WriteLine("SendReset to " + BootState);
                    if (BootState == Application && image != null && image.Count == imageSize)
                    {
                        if (ImageFile != null)
                            File.WriteAllBytes(ImageFile, image.ToArray());
                        Console.WriteLine("image of " + imageSize + " bytes installed" + (ImageFile != null ? " to " + ImageFile : ""));
                        image = null;
                    }
                    data = new byte[] { 1 };
                    break;
                case 0x09:
                    Password = BitConverter.ToInt32(payload, 0);
                    Console.WriteLine("SetPassword");
                    data = new byte[] { 1 };
                    break;
                case 0x0A:
                    bool equal = BitConverter.ToInt32(payload, 0) == Password;
                    Console.WriteLine("CheckPassword: " + equal);
                    data = new byte[] { (byte)(equal ? 1 : 0) };
                    break;
                default:
                    Console.WriteLine("unknown bootloader command " + command + ": no reply");
                    return null;
            }

            byte[] reply = new byte[] { 0x3F, 0, 0x49, command, (byte)data.Length, (byte)(data.Length >> 8) }.Concat(data).ToArray();
            reply[1] = (byte)(reply.Aggregate((byte)0x3F, (x, b) => (byte)(x ^ b)) ^ 0x21);
            return reply;
        }

        /// <summary>
        /// 50 54 4D, length, payload, sum of all bytes before it.
        /// </summary>
        private byte[] TuningRequest(byte[] head, Stream input)
        {
            byte[] payload = Read(input, head[2]);
            byte sum = Read(input, 1)[0];
            if (head[0] != 0x54 || head[1] != 0x4D || (byte)(0x50 + head.Concat(payload).Sum(b => b)) != sum)
            {
                Console.WriteLine("tuning request with a wrong header or checksum: no reply");
                return null;
            }

            char response;
            byte[] data = new byte[0];
            if (payload.Length == 1 && payload[0] == 0x14)
            {
                Console.WriteLine("AskSettings");
                response = 'S';
                data = Floats(Settings);
            }
            else if (payload.Length == 1 && payload[0] == 0x15)
            {
                Console.WriteLine("AskParameters");
                response = 'P';
                data = Floats(Parameters);
            }
            else if (payload.Length == 1)
            {
                Console.WriteLine("AskRadio page " + payload[0] + ": " + string.Join(" ", Radios));
                response = 'R';
                data = Radios.SelectMany(BitConverter.GetBytes).ToArray();
            }
            else if (payload.Length == 6)
            {
                float value = BitConverter.ToSingle(payload, 2);
                Values[(payload[0], payload[1])] = value;
                Console.WriteLine("Update page " + payload[0] + " index " + payload[1] + " = " + value);
                response = payload[0] == 0 ? 'B' : 'A';
            }
            else if (payload[0] == 0x1E || payload[0] == 0x1F)
            {
                bool settings = payload[0] == 0x1E;
                float[] values = Enumerable.Range(0, (payload.Length - 1) / 4).Select(i => BitConverter.ToSingle(payload, 1 + 4 * i)).ToArray();
                if (settings)
                    Settings = values;
                else
                    Parameters = values;
                Console.WriteLine((settings ? "UpdateSettings" : "UpdateParameters") + ": " + values.Length + " values");
                response = settings ? 'A' : 'B';
            }
            else
            {
                Console.WriteLine("unknown tuning request: no reply");
                return null;
            }

            byte[] reply = new byte[] { 0x50, 0x54, 0x4D, (byte)(data.Length + 1), (byte)response }.Concat(data).Concat(new byte[1]).ToArray();
            reply[reply.Length - 1] = (byte)reply.Sum(b => b);
            return reply;
        }

        private static byte[] Floats(float[] values)
        {
            return values.SelectMany(BitConverter.GetBytes).ToArray();
        }
    }
}
