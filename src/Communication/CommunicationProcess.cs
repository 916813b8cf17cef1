/*
 * Wraps a Communicator with one method per device command. Each method sends the request, checks
 * the reply's length and turns the reply into a typed result. Boot, version, password, reset,
 * packet-size and firmware-binary calls use comm.CMD, and most of them expect a one-byte status
 * where 1 means accepted. Radio, parameter and setting calls use comm.Gpro_CMD: the Ask methods
 * pass decoded values into the shared Global.Informations store, and the Update methods serialize
 * what that store currently holds. A null reply is treated as failure by every method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Norremex.Gpro.Struct;

namespace Norremex.Communication
{
    class CommunicationProcess
    {
        /// <summary>
        /// Single channel that every request goes through; SendReset closes it after a successful
        /// reset.
        /// </summary>
        private Communicator comm;

        public CommunicationProcess(Communicator comm)
        {
            this.comm = comm;
        }

        public BootState AskBootState()
        {
            // A valid reply is exactly one byte, cast straight to BootState; anything else maps to
            // BootState.NULL, so callers test for NULL rather than catching errors.
            byte[] data = comm.CMD(Command.AskBootState);

            if (data == null || data.Length != 1) 
            {
                return BootState.NULL;
            }

            return (BootState)data[0];
        }

        /// <summary>
        /// UI Ask Version from Device
        /// </summary>
        /// <returns></returns>
        public bool AskVersion()
        {
            // The reply must be four bytes: bytes 0-1 form a 16-bit value in machine byte order,
            // and bytes 2-3 are two single-byte numbers.
            byte[] data = comm.CMD(Command.AskVersion);

            if (data == null || data.Length != 4)
                return false;

            // Stored as {data[3], data[2], value}, so reply 10 00 02 01 gives {1, 2, 16};
            // ToVersionConverter shows only the first two entries, as "1.2".
            Global.Informations.FwVersion = new int[]
            {
                data[3],
                data[2],
                BitConverter.ToInt16(data, 0) // custom inner value
            };

            return true;
        }

        /// <summary>
        /// UI Reset Device Boot State
        /// true / false / null(error)
        /// </summary>
        /// <param name="bootState"></param>
        /// <returns></returns>
        public bool? SendReset(BootState bootState)
        {
            // The boot state travels as its single underlying byte. The result has three values:
            // null when the reply is missing or not one byte, true when the device answers 1, and
            // false (logged) for any other byte.
            byte[] Parameter = new byte[] { (byte)bootState };

            byte[] data = comm.CMD(Command.SendReset, Parameter);

            if (data == null || data.Length != 1)
            {
                return null;
            }

            if (data[0] == 1)
            {
                // Closed only on success; a refused or unanswered reset leaves the connection as
                // it was.
                comm.Close();
                return true;
            }
            else
                Log.ToConsole(LogMsgType.Error, "Failed for Reset To " + bootState + "; at Norremex.CommunicationProcess.SendReset");
            return false;
        }

        /// <summary>
        /// UI Set Password
        /// </summary>
        /// <param name="password"></param>
        /// <returns>bool</returns>
        public bool? SetPassword(int password)
        {
            // The int is sent as its four BitConverter bytes in machine order, e.g. 1234 becomes
            // D2 04 00 00 on little-endian hardware. It uses the same null/true/false scheme as
            // SendReset, but the connection stays open.
            byte[] Parameter = BitConverter.GetBytes(password);

            byte[] data = comm.CMD(Command.SetPassword, Parameter);

            if (data == null || data.Length != 1) return null;

            if (data[0] == 1)
            {
                return true;
            }
            else
                Log.ToConsole(LogMsgType.Error, "Failed To SetPassword; at Norremex.CommunicationProcess.SetPassword");
            return false;
        }

        /// <summary>
        /// UI Unlock by Password
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool? CheckPassword(int password)
        {
            // Encodes the password exactly as SetPassword does, so both sides compare the same
            // four bytes; a wrong password comes back as false and a missing reply as null.
            byte[] Parameter = BitConverter.GetBytes(password);

            byte[] data = comm.CMD(Command.CheckPassword, Parameter);

            if (data == null || data.Length != 1) return null;

            if (data[0] == 1)
            {
                return true;
            }
            else
                Log.ToConsole(LogMsgType.Error, "Failed To CheckPassword; at Norremex.CommunicationProcess.CheckPassword");
            return false;
        }

        /// <summary>
        /// UI Set Binary Size
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public bool SetBinarySize(int size)
        {
            // Unlike the password calls, this collapses a missing reply and a refusal into false;
            // only a wrong-length reply or a non-1 status is logged, while a null reply is not.
            byte[] data = comm.CMD(Command.SetBinarySize, BitConverter.GetBytes(size));

            if (data == null)
                return false;

            if (data.Length != 1)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + data.Length + " ; at Norremex.Gpro.CommunicationProcess.AskPacketSize");
                return false;
            }

            if (data[0] == 1)
                return true;
            else
                Log.ToConsole(LogMsgType.Error, "Failed to set Binary Size; at Norremex.Gpro.CommunicationProcess.SetBinarySize");

            return false;
        }

        public short AskPacketSize()
        {
            byte[] data = comm.CMD(Command.AskPacketSize);

            // -1 marks no reply or a wrong length; callers must check for it before using the
            // value as a size.
            if (data == null)
                return -1;

            if (data.Length != 2)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + data.Length + " ; at Norremex.Gpro.CommunicationProcess.AskPacketSize");
                return -1;
            }

            // The two reply bytes are read as a signed 16-bit value in machine order, e.g. 00 01
            // gives 256 on little-endian hardware.
            return BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// UI Send Firmware Binary Update
        /// </summary>
        /// <param name="tdata"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns>true / false(error)</returns>
        public bool SendBinary(byte[] tdata, int offset, int count)
        {
            // Sends count bytes of tdata starting at offset, so a larger buffer can be sent slice
            // by slice, with each slice acknowledged by its own one-byte status.
            byte[] data = comm.CMD(Command.SendBinary, tdata, offset, count);

            if (data == null)
                return false;

            if (data.Length != 1)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + data.Length + " ; at Norremex.Gpro.CommunicationProcess.SendBinary");
                return false;
            }

            if (data[0] == 1) // CMD success
                return true;
            else
                Log.ToConsole(LogMsgType.Error, "Failed to send firmware birary data; at Norremex.Gpro.CommunicationProcess.SendBinary");

            return false;
        }

        /// <summary>
        /// Ask Radio values
        /// </summary>
        /// <returns></returns>
        public bool AskRadios()
        {
            // The current page from Global.Informations is the only parameter, so the page must be
            // set before calling for the reply to match it.
            byte[] data = comm.Gpro_CMD(Command.AskRadio, new byte[] { Global.Informations.Page });
            
            if (data == null)
                return false;

            // Reply bytes are paired into 16-bit values and an odd trailing byte is dropped, so 9
            // bytes yield 4 values. The count must equal RadioLength exactly or nothing is stored.
            ushort[] uData = Converter.ByteArrayToUshortArray(data);

            if (uData.Length != Global.Informations.RadioLength)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + uData.Length + " ; at Norremex.CommunicationProcess.AskRadios");
                return false;
            }

            // The store's own setter decides the return value, so a reply of the right length can
            // still end in false.
            return Global.Informations.SetAllRadioValue(uData);
        }

        /// <summary>
        /// UI Ask Parameters
        /// </summary>
        /// <returns>true / false(error)</returns>
        public bool AskParameters()
        {
            byte[] data = comm.Gpro_CMD(Command.AskParameters);
            
            if (data == null)
                return false;

            // Every four reply bytes become one float and leftovers under four are dropped, so 13
            // bytes yield 3 floats and still pass a check against a length of 3.
            float[] fData = Converter.ByteArrayToFloatArray(data);

            if (fData.Length != Global.Informations.ParameterLength)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + data.Length + " ; at Norremex.Gpro.CommunicationProcess.AskParameters");
                return false;
            }

            return Global.Informations.SetAllParameterValue(fData);
        }

        /// <summary>
        /// Update Parameters
        /// </summary>
        /// <returns></returns>
        public bool UpdateParameters()
        {
            // Sends the whole parameter set as consecutive 4-byte floats; success needs an empty
            // reply, as checked in Update.
            float[] data = Global.Informations.GetAllParameterValue();

            byte[] Parameter = Converter.FloatArrayToByteArray(data);

            return Update(Command.UpdateParameters, Parameter);
        }

        /// <summary>
        /// Update Single Parameter
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool UpdateParameter(Param param)
        {
            var value = Global.Informations.GetParameterProperty(param);
            // Six-byte payload with matrix copied at offset 0 and the bytes of Value at offset 2;
            // CopyTo throws if either would run past the end of the buffer.
            byte[] Parameter = new byte[6];

            value.matrix.CopyTo(Parameter, 0);
            BitConverter.GetBytes(value.Value).CopyTo(Parameter,2);
            
            return Update(Command.UpdateParameter, Parameter);
        }

        /// <summary>
        /// UI Ask Settings
        /// </summary>
        /// <returns>true / false(error)</returns>
        public bool AskSettings()
        {
            byte[] data = comm.Gpro_CMD(Command.AskSettings);
            
            if (data == null)
                return false;

            float[] fData = Converter.ByteArrayToFloatArray(data);

            if (fData.Length != Global.Informations.SettingLength)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + data.Length + " ; at Norremex.CommunicationProcess.AskSettings");
                return false;
            }
            return Global.Informations.SetAllSettingValue(fData);
        }

        /// <summary>
        /// update all settings 
        /// </summary>
        /// <returns></returns>
        public bool UpdateSettings()
        {
            float[] data = Global.Informations.GetAllSettingValue();
          
            byte[] Parameter = Converter.FloatArrayToByteArray(data);

            return Update(Command.UpdateSettings, Parameter);
        }

        /// <summary>
        /// update single setting
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        public bool UpdateSetting(SettingName set)
        {
            // Same six-byte layout as UpdateParameter, taken from the setting's property instead.
            var value = Global.Informations.GetSettingProperty(set);
            byte[] Parameter = new byte[6];

            value.matrix.CopyTo(Parameter, 0);
            BitConverter.GetBytes(value.Value).CopyTo(Parameter, 2);
            
            return Update(Command.UpdateSetting, Parameter);
        }

        /// <summary>
        /// Shared by all four Update methods. Here success is a non-null reply with zero bytes,
        /// unlike the CMD-based calls that expect a one-byte status. A null reply returns false
        /// silently, while a non-empty one is logged together with the command.
        /// </summary>
        public bool Update(Command command, byte[] tData)
        {

            byte[] data = comm.Gpro_CMD(command, tData);

            if (data == null)
            {
                return false;
            }

            if (data.Length != 0)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + data.Length + " ; at Norremex.CommunicationProcess.Update , Command : " + command);
                return false;
            }

            return true;
        }
    }
}
