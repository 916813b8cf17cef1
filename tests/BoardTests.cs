/*
 * Runs each board job end to end against the GproDevice Board, started on a link path of its own.
 * Communicator opens that path, CommunicationProcess sends each request, and the tests then check
 * either the shared Global.Informations or the board's Version, Radios, ImageFile and Values.
 * xUnit builds a new instance for every test, so the constructor starts a fresh board and connects
 * to it. Dispose closes the port, stops the board, deletes the link and resets Informations and
 * FwVersion.
 */
using System;
using System.IO;
using System.Linq;
using GproDevice;
using Norremex.Communication;
using Norremex.Gpro.Struct;
using Xunit;

namespace Norremex.Gpro.Tests
{
    /// <summary>
    /// Each job through Communicator and CommunicationProcess, as the window joins them, against
    /// the board stand-in on a socat pseudo-terminal.
    /// </summary>
    public class BoardTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives every test its own link path in the temp folder.
        /// </summary>
        readonly string link = Path.Combine(Path.GetTempPath(), "gpro-" + Guid.NewGuid().ToString("N"));
        readonly Board board = new Board();
        Communicator comm;
        CommunicationProcess process;
        /// <summary>
        /// Counts calls of the callback given to Communicator; LinkLost expects exactly one call
        /// once the board has stopped.
        /// </summary>
        int linkLost;

        static Informations Informations { get { return Global.Informations; } }

        public BoardTests()
        {
            board.Start(link);
            Connect();
        }

        /// <summary>
        /// Builds a new Communicator and CommunicationProcess pair, with the counter as the
        /// link-lost callback and null as the third argument; FirmwareUpdate calls it again after a
        /// reset closes the port.
        /// </summary>
        void Connect()
        {
            comm = new Communicator(link, () => linkLost++, null);
            Assert.True(comm.Open());
            process = new CommunicationProcess(comm);
        }

        public void Dispose()
        {
            comm.Close();
            board.Stop();
            File.Delete(link);
            Informations.Clear();
            // FwVersion, which BootStateAndVersion changes, is set back to zeros separately.
            Informations.FwVersion = new int[] { 0, 0, 0 };
        }

        [Fact]
        public void BootStateAndVersion()
        {
            // The version is set on the running board, and AskVersion must copy those three bytes
            // into FwVersion as ints.
            board.Version = new byte[] { 2, 7, 3 };

            Assert.Equal(BootState.Application, process.AskBootState());
            Assert.True(process.AskVersion());
            Assert.Equal(new[] { 2, 7, 3 }, Informations.FwVersion);
        }

        [Fact]
        public void FirmwareUpdate()
        {
            board.ImageFile = link + ".bin";
            byte[] image = Enumerable.Range(0, 700).Select(i => (byte)(i * 7)).ToArray();

            // Resetting into the boot loader drops the connection, so the next command returns
            // null and a new Communicator is needed before the boot loader answers.
            Assert.True(process.SendReset(BootState.BootLoader));
            Assert.Null(comm.CMD(Command.AskBootState)); // the reset closed the port
            Connect();
            Assert.Equal(BootState.BootLoader, process.AskBootState());
            // The size goes first, then the packet size the board reports, then the chunks in
            // order, and last a reset back to the application, after which the board's image file
            // must equal the sent bytes.
            Assert.True(process.SetBinarySize(image.Length));
            short packetSize = process.AskPacketSize();
            Assert.True(packetSize > 0);
            // The last chunk is cut to what remains: with a packet size of 256 the offsets are 0,
            // 256 and 512, and the last chunk carries 188 bytes.
            for (int offset = 0; offset < image.Length; offset += packetSize)
                Assert.True(process.SendBinary(image, offset, Math.Min(packetSize, image.Length - offset)));
            Assert.True(process.SendReset(BootState.Application));

            Assert.Equal(image, File.ReadAllBytes(board.ImageFile));
            File.Delete(board.ImageFile);
        }

        [Fact]
        public void ReopenAfterClose()
        {
            // After Close, the same Communicator opens again and the existing CommunicationProcess
            // keeps working through it.
            comm.Close();

            Assert.False(comm.IsOpen);
            Assert.True(comm.Open());
            Assert.Equal(BootState.Application, process.AskBootState());
        }

        [Fact]
        public void Password()
        {
            Assert.True(process.SetPassword(4321));
            Assert.True(process.CheckPassword(4321));
            Assert.False(process.CheckPassword(1234));
        }

        [Fact]
        public void Radios()
        {
            // The values are 400 to 411 in board order: Ale reads the first and Aux2 the eighth,
            // 407.
            board.Radios = Enumerable.Range(0, 12).Select(i => (ushort)(400 + i)).ToArray();

            Assert.True(process.AskRadios());

            Assert.Equal(400, Informations.GetRadioValue(Radio.Ale));
            Assert.Equal(407, Informations.GetRadioValue(Radio.Aux2));
        }

        [Fact]
        public void Parameters()
        {
            // The board's parameters are read first, so the full set written back differs from
            // them only in ParaAle_P.
            Assert.True(process.AskParameters());
            Informations.SetParameterValue(Param.ParaAle_P, 99);
            Assert.True(process.UpdateParameters());
            Informations.Clear();

            Assert.True(process.AskParameters());
            Assert.Equal(99, Informations.GetParameterValue(Param.ParaAle_P));

            Informations.SetParameterValue(Param.ParaAle_I, 70);
            Assert.True(process.UpdateParameter(Param.ParaAle_I));
            // In these tests ParaAle_I sits at key (0, 1) of board.Values and gyroDirection at (1,
            // 0).
            Assert.Equal(70, board.Values[(0, 1)]);
        }

        [Fact]
        public void Settings()
        {
            // Ale moves to channel 2 and Ele to channel 1; after the write and read-back,
            // RadioMapping must follow the settings read from the board.
            Informations.SetSettingValue(SettingName.Ch_Number_Ale, 2);
            Informations.SetSettingValue(SettingName.Ch_Number_Ele, 1);
            Assert.True(process.UpdateSettings());
            Informations.Clear();

            Assert.True(process.AskSettings());
            Assert.Equal(2, Informations.GetSettingValue(SettingName.Ch_Number_Ale));
            Assert.Equal(Radio.Ale, Informations.RadioMapping[2]);
            Assert.Equal(Radio.Ele, Informations.RadioMapping[1]);

            Informations.SetSettingValue(SettingName.gyroDirection, 1);
            Assert.True(process.UpdateSetting(SettingName.gyroDirection));
            Assert.Equal(1, board.Values[(1, 0)]);
        }

        [Fact]
        public void LinkLost()
        {
            // With the board stopped, the request returns false and the link-lost callback fires
            // once.
            board.Stop();

            Assert.False(process.AskRadios());
            Assert.Equal(1, linkLost);
        }
    }
}
