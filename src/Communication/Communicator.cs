/*
 * Wraps one serial port for a device that answers request packets, and finds candidate ports by
 * matching Windows Plug and Play entries to the names the serial API reports. A caller builds a
 * Communicator with a port, a failure callback and a removal handler, calls Open, then sends
 * commands through one of two request/response protocols, and finally calls Close. Each command
 * writes a whole packet, then reads single bytes into a response packet until it reports itself
 * complete. Failures that point to a lost port fire the callback at once, while other failures get
 * up to three attempts before the callback fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using Norremex.Gpro.Communication;
using System.Management;

namespace Norremex.Communication
{
    class Communicator
    {
        /// <summary>
        /// Signature of the callback fired when a command cannot get a reply, either at once after
        /// an I/O or state error or after all three attempts fail.
        /// </summary>
        public delegate void CommunicatorDelegateDefine();
        public CommunicatorDelegateDefine commDelegateObj;
        /// <summary>
        /// WMI watcher for deletion of the Plug and Play entry behind this port. It is built in the
        /// constructor, started by Open and stopped by Close.
        /// </summary>
        ManagementEventWatcher removal;

        #region SerialDevice Finder
        /// <summary>
        /// Lists every COM port with a matching Plug and Play entry, with no device ID filter.
        /// </summary>
        public static SerialDevice[] findSerialDevices()
        {
            return findSerialDevices("");
        }

        /// <summary>
        /// Returns one SerialDevice for each Plug and Play entry whose name ends in a COM port
        /// label that SerialPort.GetPortNames also reports and whose DeviceID contains deviceID.
        /// The match includes the parentheses, so port COM1 matches "(COM1)" but not "(COM10)". The
        /// inner loop breaks after the first match, so each entry adds at most one device.
        /// </summary>
        public static SerialDevice[] findSerialDevices(string deviceID)
        {
            List<SerialDevice> deviceFound = new List<SerialDevice>();
            string[] serialPorts = SerialPort.GetPortNames();

            // A null or empty ID leaves the pattern as '%%', which matches any DeviceID. Single
            // quotes are backslash-escaped so they cannot end the WQL string literal.
            string safeDeviceID = (deviceID ?? "").Replace("'", "\\'");
            ManagementScope serialQuery = new ManagementScope("\\\\.\\ROOT\\cimv2");
            ObjectQuery serialObjects = new ObjectQuery("SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%(COM%)' AND DeviceID LIKE '%" + safeDeviceID + "%'");
            using ManagementObjectSearcher serialSearcher = new ManagementObjectSearcher(serialQuery, serialObjects);
            using ManagementObjectCollection serialCollection = serialSearcher.Get();

            if (serialPorts != null && serialCollection != null)
            {
                foreach (ManagementObject serial in serialCollection)
                {
                    if (serial["Name"] != null)
                    {
                        foreach (string portName in serialPorts)
                        {
                            if (serial["Name"].ToString().Contains("(" + portName + ")"))
                            {
                                Log.ToConsole(LogMsgType.Report, " portName " + serial["Name"] + " " + portName + " >>  " + serial["DeviceID"]);
                                deviceFound.Add(new SerialDevice(portName, serial["Name"].ToString()));
                                break;
                            }
                        }
                    }
                    // Each management object is disposed once its fields have been read, including
                    // entries with no Name.
                    serial.Dispose();
                }
            }
            return deviceFound.ToArray();
        }
        #endregion

        #region Variable create
        /// <summary>
        /// Reads the state of the port object currently held, which a constructor may have
        /// replaced.
        /// </summary>
        public bool IsOpen
        {
            get { return Comport.IsOpen; }
        }

        public string PortName
        {
            get { return Comport.PortName; }
            set { Comport.PortName = value; }
        }

        /// <summary>
        /// The port given to a constructor replaces this default instance.
        /// </summary>
        private SerialPort Comport = new SerialPort();
        #endregion

        /// <summary>
        /// Opens nothing yet. It only builds a SerialPort for the given name with otherwise default
        /// settings.
        /// </summary>
        public Communicator(string PortName, CommunicatorDelegateDefine commDelegateObj, EventArrivedEventHandler DeviceRemoveEvent)
            : this(new SerialPort(PortName), commDelegateObj, DeviceRemoveEvent)
        {

        }

        /// <summary>
        /// Fixes the link at 115200 baud and 8 data bits, stores the failure callback, and prepares
        /// the removal watcher without starting it.
        /// </summary>
        public Communicator(SerialPort Comport, CommunicatorDelegateDefine commDelegateObj, EventArrivedEventHandler DeviceRemoveEvent)
        {
            this.Comport = Comport;
            Comport.BaudRate = 115200;
            Comport.DataBits = 8;
            this.commDelegateObj = commDelegateObj;

            // Polls every 2 seconds for a removed Plug and Play entry whose name ends in "(" plus
            // the port name. The name is read here once, so setting PortName later does not change
            // which removal is watched.
            WqlEventQuery query = new WqlEventQuery("__InstanceDeletionEvent",
            new TimeSpan(0, 0, 2),
            "TargetInstance ISA 'Win32_PnPEntity' AND TargetInstance.Name LIKE '%(" + Comport.PortName + ")'");
            removal = new ManagementEventWatcher(query);
            removal.EventArrived += DeviceRemoveEvent;
        }

        

        #region Open Close



        /// <summary>
        /// Returns true only when this call opened the port. If the port is already open it returns
        /// false and leaves it as it is.
        /// </summary>
        public bool Open()
        {
            Log.ToConsole(LogMsgType.Normal, "***** 開啟comport *****");

            if (Comport.IsOpen)
            {
                Log.ToConsole(LogMsgType.Warning, @"開啟comport: 早已開啟!!!!");
                return false;
            }

            try
            {
                Comport.Open();

                Log.ToConsole(LogMsgType.Normal, "開始啟用偵測裝置移除事件");
                // Removal watching starts only after the port opened. If Open throws, the catch
                // block runs Close, which stops the watcher.
                removal.Start();
                Log.ToConsole(LogMsgType.Normal, "啟用偵測裝置移除事件");
                
                // Clears both buffers so bytes left from before the open are not read as part of
                // the first reply.
                Comport.DiscardOutBuffer();
                Comport.DiscardInBuffer();

                Log.ToConsole(LogMsgType.Normal, "***** 開啟comport完成 *****");
                return true;
            }
            catch (Exception e)
            {
                Log.ToConsole(LogMsgType.Error, "開啟comport失敗: " + e.Message + "\n" + e.StackTrace);
                Close();
            }
            return false;
        }

        /// <summary>
        /// Closes the port and stops the removal watcher. It can be called at any time: a port that
        /// is missing or closed is only logged.
        /// </summary>
        public void Close()
        {
            Log.ToConsole(LogMsgType.Normal, "***** 關閉comport *****");

            try
            {
                if (Comport != null && Comport.IsOpen)
                {
                    Comport.Close();
                    Log.ToConsole(LogMsgType.Normal, @"***** 關閉comport完成 *****");
                }
                else
                {
                    Log.ToConsole(LogMsgType.Warning, @"關閉comport: 不存在 or 沒開啟");
                }
            }
            catch (IOException e)
            {
                Log.ToConsole(LogMsgType.Error, "關閉comport失敗: " + e.Message);
            }
            catch (Exception e)
            {
                Log.ToConsole(LogMsgType.Error, "關閉comport失敗: " + e.InnerException + e.Message);
            }
            finally
            {
                // The watcher is stopped in finally so it stops even when closing the port throws.
                try
                {
                    Log.ToConsole(LogMsgType.Normal, "停用偵測裝置移除事件");
                    removal.Stop();
                }
                catch (IOException e)
                {
                    Log.ToConsole(LogMsgType.Error, "停用偵測裝置移除事件失敗: " + e.Message);
                }
                catch (Exception e)
                {
                    Log.ToConsole(LogMsgType.Error, "停用偵測裝置移除事件失敗: " + e.InnerException + e.Message);
                }                
            }
        }
        #endregion
        
#region Gpro Communication

        /// <summary>
        /// Sends the command with an empty payload.
        /// </summary>
        public byte[] Gpro_CMD(Command command)
        {
            return Gpro_CMD(command, new byte[0]);
        }

        public byte[] Gpro_CMD(Command command, byte[] tData)
        {
            return Gpro_CMD(command, tData, 0, tData.Length);
        }

        /// <summary>
        /// Makes up to three send/receive attempts and returns the reply's Data, or null on
        /// failure. IOException and InvalidOperationException end the call at once.
        /// PacketFormatException, TimeoutException and any other exception start the next attempt,
        /// and each attempt builds a fresh packet. For example, two timeouts and then a good reply
        /// return that reply's data. Three timeouts fall through to the callback and return null.
        /// </summary>
        public byte[] Gpro_CMD(Command command, byte[] tData, int offset, int count)
        {
            for (int tryTime = 0; tryTime < 3; tryTime++)
            {
                try
                {
                    GproSendPacket sendPacket = new GproSendPacket(command, tData, offset, count);
                    Log.ToConsole(LogMsgType.Normal, "傳送 " + command + " >> " + sendPacket);

                    Gpro_SendThroughSerialPort(sendPacket);
                    Log.ToConsole(LogMsgType.Outgoing, "完成", false);

                    // The expected reply type is the ResponseCommand with the same name as the
                    // command. If no such member exists, Enum.Parse throws, the general handler
                    // catches it and the attempt counts as failed.
                    ResponseCommand r_command = (ResponseCommand)(Enum.Parse(typeof(ResponseCommand), command.ToString()));
                    GproReturnPacket receivePacket = Gpro_ReceiveThroughSerialPort(r_command);
                    Log.ToConsole(LogMsgType.Normal, "回應 " + r_command + " >> " + receivePacket);

                    Log.ToConsole(LogMsgType.Outgoing, @"-------------------------------------------------------------------");
                    return receivePacket.Data;
                }
                catch (IOException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回IOException: " + e.Message);
                    // A port that is closed, removed or failing is not retried: the callback fires
                    // and null is returned.
                    commDelegateObj();
                    return null;
                }
                catch (InvalidOperationException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回InvalidOperationException: " + e.Message);
                    commDelegateObj();
                    return null;
                }
                catch (PacketFormatException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回PacketFormatException: " + e.Message);
                    continue;
                }
                catch (TimeoutException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回TimeoutException: " + e.Message);
                    continue;
                }
                catch (Exception e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回 Exception: " + e.Message);
                    continue;
                }
            }
            commDelegateObj();
            return null;
        }

        private void Gpro_SendThroughSerialPort(GproSendPacket sendPacket)
        {
            // A write that cannot finish within 1000 ms throws TimeoutException, and Gpro_CMD then
            // tries again.
            Comport.WriteTimeout = 1000;
            byte[] buffer = sendPacket.Packet;
            Comport.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reads byte by byte. Add keeps returning true while the packet wants more bytes. If no
        /// byte arrives within 1000 ms, ReadByte throws TimeoutException, which aborts this read
        /// and makes the caller try again. Malformed bytes surface as PacketFormatException from
        /// the packet.
        /// </summary>
        private GproReturnPacket Gpro_ReceiveThroughSerialPort(ResponseCommand r_command)
        {
            Comport.ReadTimeout = 1000;
            GproReturnPacket receivePacket = new GproReturnPacket(r_command);

            do
            {
            } while (receivePacket.Add((byte)(Comport.ReadByte())));

            return receivePacket;
        }
#endregion
        #region NorremexCommunication
        public byte[] CMD(Command command)
        {
            return CMD(command, new byte[0]);
        }

        public byte[] CMD(Command command, byte[] tData)
        {
            return CMD(command, tData, 0, tData.Length);
        }

        /// <summary>
        /// Same retry and failure rules as Gpro_CMD, but it uses SendPacket and ReturnPacket, and
        /// the reply is keyed by the Command itself rather than a same-named ResponseCommand.
        /// </summary>
        public byte[] CMD(Command command, byte[] tData, int offset, int count)
        {
            for (int tryTime = 0; tryTime < 3; tryTime++)
            {
                try
                {
                    SendPacket sendPacket = new SendPacket(command, tData, offset, count);
                    Log.ToConsole(LogMsgType.Normal, "傳送 " + command + " >> " + sendPacket);

                    SendThroughSerialPort(sendPacket);
                    Log.ToConsole(LogMsgType.Outgoing, "完成", false);

                    ReturnPacket receivePacket = ReceiveThroughSerialPort(command);
                    Log.ToConsole(LogMsgType.Normal, "回應 " + command + " >> " + receivePacket);

                    Log.ToConsole(LogMsgType.Outgoing, @"-------------------------------------------------------------------");
                    return receivePacket.Data;
                }
                catch (IOException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回IOException: " + e.Message);
                    commDelegateObj();
                    return null;
                }
                catch (InvalidOperationException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回InvalidOperationException: " + e.Message);
                    commDelegateObj();
                    return null;
                }
                catch (PacketFormatException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回PacketFormatException: " + e.Message);
                    continue;
                }
                catch (TimeoutException e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回TimeoutException: " + e.Message);
                    continue;
                }
                catch (Exception e)
                {
                    Log.ToConsole(LogMsgType.Exception, "傳送詢問: " + command + " 時，返回 Exception: " + e.Message);
                    continue;
                }
            }
            commDelegateObj();
            return null;
        }

        private void SendThroughSerialPort(SendPacket sendPacket)
        {
            Comport.WriteTimeout = 1000;
            byte[] buffer = sendPacket.Packet;
            Comport.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Allows 2000 ms between bytes, against 1000 ms in the Gpro protocol. The reply ends when
        /// Add returns false.
        /// </summary>
        private ReturnPacket ReceiveThroughSerialPort(Command command)
        {
            Comport.ReadTimeout = 2000;
            ReturnPacket receivePacket = new ReturnPacket(command);

            do
            {
            } while (receivePacket.Add((byte)(Comport.ReadByte())));

            return receivePacket;
        }
        #endregion
    }
}
