/*
 * Builds the window that drives the board. On start it binds the version and update texts to
 * shared state, creates one control for each board value and radio, and fills the port list. Every
 * button that talks to the board goes through Run, which does the work on a worker task and posts
 * the outcome to the status line on the UI thread. Connect opens a serial link, wraps it in the
 * shared CommunicationProcess that the other commands reach through Board, and records the port
 * name, so a firmware update can reopen that port after each reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Microsoft.Win32;
using Norremex.Communication;
using Norremex.Converters;
using Norremex.Gpro.Struct;
using Slider = Norremex.Controls.Slider;
using ListBox = Norremex.Controls.ListBox;
using ComboBox = Norremex.Controls.ComboBox;

namespace Norremex.Gpro.Updator
{
    /// <summary>
    /// The main window: connects to the board and sets every job going.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// This is the link opened last; Disconnect closes it, and the next Connect closes it
        /// before replacing it.
        /// </summary>
        private Communicator comm;

        public MainWindow()
        {
            InitializeComponent();

            Global.setBinding(SwVersionText, TextBlock.TextProperty, Global.Informations, "SwVersion", new ToVersionConverter("SW "));
            Global.setBinding(FwVersionText, TextBlock.TextProperty, Global.Informations, "FwVersion", new ToVersionConverter("FW "));
            Global.setBinding(UpdateStateText, TextBlock.TextProperty, Global.UpdateInfo, "State");
            Global.setBinding(UpdateProgress, ProgressBar.ValueProperty, Global.UpdateInfo, "Progress", BindingMode.OneWay);

            // The last two lambdas write one value and decide whether a value is a channel number.
            // Parameters never count as channels, while settings from Ch_Number_Ale to
            // Ch_Number_Aux2, by enum value, do. Board is read only when a write runs, so building
            // the controls before connecting does not throw.
            AddControls<Param>(ParameterPanel, Global.Informations.GetParameterProperty, Global.Informations.ParameterLength,
                Global.setParameterSlider, Global.setParameterListBox, p => Board.UpdateParameter(p), p => false);
            AddControls<SettingName>(SettingPanel, Global.Informations.GetSettingProperty, Global.Informations.SettingLength,
                Global.setSettingSlider, Global.setSettingListBox, s => Board.UpdateSetting(s),
                s => s >= SettingName.Ch_Number_Ale && s <= SettingName.Ch_Number_Aux2);
            // Enum values at or beyond Radio.Length are skipped, and so are radios that have no
            // property.
            foreach (Radio radio in Enum.GetValues(typeof(Radio)))
            {
                if (radio < Radio.Length && Global.Informations.GetRadioProperty(radio) != null)
                {
                    Slider slider = new Slider { Name = radio.ToString() };
                    Global.setRadioSlider(slider);
                    RadioPanel.Children.Add(new GroupBox { Header = slider.Name, Content = slider, Width = 220 });
                }
            }

            // Fills the port list once at start-up; that handler uses neither argument, so both
            // are passed as null.
            Refresh_Click(null, null);
        }

        #region Link
        /// <summary>
        /// Throws when no connection has been made; inside Run, the message "not connected" becomes
        /// the status text.
        /// </summary>
        private static CommunicationProcess Board
        {
            get
            {
                if (Global.commProcess == null)
                    throw new InvalidOperationException("not connected");
                return Global.commProcess;
            }
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Lists the serial devices that match the board's USB ID; the list changes only when
            // this runs again.
            Ports.ItemsSource = Communicator.findSerialDevices(Global.Informations.UsbID);
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            // The port name is read here on the UI thread, before the task starts, because WPF
            // controls may not be read from the worker thread.
            string port = Ports.Text.Trim();
            Run("Connect " + port, () => Done(Connect(port)));
        }

        private void Disconnect_Click(object sender, RoutedEventArgs e)
        {
            // This only closes the link; comm and Global.commProcess keep their references.
            if (comm != null)
                comm.Close();
            StatusText.Text = "Disconnected";
        }

        /// <summary>
        /// Opens the port, then reads the boot state and the version; also reconnects after a reset.
        /// </summary>
        private bool Connect(string port)
        {
            // Closing first frees the port, which may be opened again under the same name, as
            // Reset does.
            if (comm != null)
                comm.Close();
            // The variable is declared before the Communicator is built so that the two callbacks
            // can capture it. They read it only when they fire, and they hold this call's link, so
            // a late event from an older link closes that older link and not the current one.
            Communicator link = null;
            link = new Communicator(port, () => Lost(link, "link lost"), (sender, e) => Lost(link, "device removed"));
            comm = link;
            // When opening fails, comm still holds the unopened link and Global.commProcess keeps
            // the previous process.
            if (!link.Open())
                return false;

            Global.commProcess = new CommunicationProcess(link);
            // Reset reconnects to this name.
            Global.Config.PortName = port;
            BootState state = Global.commProcess.AskBootState();
            // This runs on the worker thread, so the text is set through the dispatcher; a NULL
            // boot state is shown but does not change the result.
            Dispatcher.BeginInvoke(new Action(() => BootStateText.Text = state.ToString()));
            // Connect reports success only when the version query succeeds.
            return Global.commProcess.AskVersion();
        }

        private void Lost(Communicator link, string what)
        {
            // StatusText may only be touched on the UI thread, so closing the link and writing the
            // status are both posted there.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                link.Close();
                StatusText.Text = Global.Config.PortName + ": " + what + ", port closed";
            }));
        }

        /// <summary>
        /// Runs a job off the UI thread and shows how it ended.
        /// </summary>
        private void Run(string what, Func<string> job)
        {
            StatusText.Text = what + " …";
            // Any exception from the job is caught, and its message becomes the result, so each
            // run ends with a status line.
            Task.Run(() =>
            {
                string result;
                try
                {
                    result = job();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                Dispatcher.BeginInvoke(new Action(() => StatusText.Text = what + ": " + result));
            });
        }

        /// <summary>
        /// Used for commands that either succeed or fail.
        /// </summary>
        private static string Done(bool ok)
        {
            return ok ? "done" : "failed";
        }

        /// <summary>
        /// Used for commands with three outcomes: true gives "done", false gives "refused", and
        /// null gives "no reply".
        /// </summary>
        private static string Done(bool? ok)
        {
            return ok == true ? "done" : ok == false ? "refused" : "no reply";
        }
        #endregion

        #region Firmware
        private void OpenFirmware_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // ShowDialog returns a nullable bool; only an explicit true goes on, and a cancel or a
            // closed dialog returns here.
            if (dialog.ShowDialog(this) != true)
                return;
            // The whole file is read into memory, and Progress and State are reset so bound views
            // show a fresh update.
            Global.UpdateInfo.Binary = File.ReadAllBytes(dialog.FileName);
            Global.UpdateInfo.Progress = 0;
            Global.UpdateInfo.State = UpdateState.Ready;
            StatusText.Text = dialog.FileName + ": " + Global.UpdateInfo.Binary.Length + " bytes";
        }

        private void UpdateFirmware_Click(object sender, RoutedEventArgs e)
        {
            if (Global.UpdateInfo.Binary == null)
                StatusText.Text = "Open a firmware file first";
            else
                Run("Update firmware", () => Done(UpdateFirmware()));
        }

        /// <summary>
        /// Into the bootloader, the image chunk by chunk, then back to the application.
        /// </summary>
        private bool UpdateFirmware()
        {
            UpdateInfo info = Global.UpdateInfo;
            byte[] image = info.Binary;
            info.Progress = 0;
            info.State = UpdateState.Updating;

            // Because of short-circuiting, the reset into the bootloader is tried only when the
            // board is not already in it, and the size is sent only after that succeeds. Board is
            // read again for each call, so after Reset reconnects, it refers to the new
            // CommunicationProcess.
            bool ok = (Board.AskBootState() == BootState.BootLoader || Reset(BootState.BootLoader))
                && Board.SetBinarySize(image.Length);
            // The value -1 marks an earlier failure, so the next line folds both that failure and
            // a reported size of zero or less into ok being false.
            short packetSize = ok ? Board.AskPacketSize() : (short)-1;
            ok = packetSize > 0;
            // The loop stops at the first chunk the board refuses. For example, a 1000-byte image
            // with packets of 256 bytes goes as 256, 256, 256 and 232 bytes, with Progress at 25,
            // 51, 76 and 100 because the integer division truncates.
            for (int offset = 0; ok && offset < image.Length; offset += packetSize)
            {
                int count = Math.Min(packetSize, image.Length - offset);
                ok = Board.SendBinary(image, offset, count);
                info.Progress = (offset + count) * 100 / image.Length;
            }
            // The board is sent back to the application only when every earlier step succeeded;
            // that reset reconnects as well.
            ok = ok && Reset(BootState.Application);

            info.State = ok ? UpdateState.Success : UpdateState.Failed;
            return ok;
        }

        /// <summary>
        /// The board closes the link when it resets, so it is opened again.
        /// </summary>
        private bool Reset(BootState state)
        {
            // SendReset returns a nullable bool, and both a refusal and no reply give false here.
            // Only an explicit true leads to reconnecting, using the port name recorded by the
            // last Connect.
            return Board.SendReset(state) == true && Connect(Global.Config.PortName);
        }
        #endregion

        #region Password
        private void SetPassword_Click(object sender, RoutedEventArgs e)
        {
            int password;
            // The password is parsed on the UI thread, and the task captures the parsed number; a
            // non-number shows a message box and sends nothing.
            if (ReadPassword(out password))
                Run("Set password", () => Done(Board.SetPassword(password)));
        }

        private void Unlock_Click(object sender, RoutedEventArgs e)
        {
            int password;
            if (ReadPassword(out password))
                Run("Unlock", () => Done(Board.CheckPassword(password)));
        }

        private bool ReadPassword(out int password)
        {
            // The text must fit in an Int32; out-of-range numbers fail the same way as
            // non-numbers.
            if (int.TryParse(PasswordText.Text, out password))
                return true;
            MessageBox.Show(this, "The password must be a whole number.");
            return false;
        }
        #endregion

        #region Parameters, settings and radios
        private void ReadParameters_Click(object sender, RoutedEventArgs e)
        {
            Run("Read parameters", () => Done(Board.AskParameters()));
        }

        private void WriteParameters_Click(object sender, RoutedEventArgs e)
        {
            Run("Write parameters", () => Done(Board.UpdateParameters()));
        }

        private void BeginnerParameters_Click(object sender, RoutedEventArgs e)
        {
            // This runs on the UI thread directly, without Run, so the status is set at once.
            Global.Informations.BeginnerParameters();
            StatusText.Text = "Beginner parameters set";
        }

        private void BackupParameters_Click(object sender, RoutedEventArgs e)
        {
            Backup(DataType.ParameterData);
        }

        private void RestoreParameters_Click(object sender, RoutedEventArgs e)
        {
            Restore(DataType.ParameterData);
        }

        private void ReadSettings_Click(object sender, RoutedEventArgs e)
        {
            Run("Read settings", () => Done(Board.AskSettings()));
        }

        private void WriteSettings_Click(object sender, RoutedEventArgs e)
        {
            Run("Write settings", () => Done(Board.UpdateSettings()));
        }

        private void ClearSettings_Click(object sender, RoutedEventArgs e)
        {
            Global.Informations.ClearSettings();
            StatusText.Text = "Default settings set";
        }

        private void BackupSettings_Click(object sender, RoutedEventArgs e)
        {
            Backup(DataType.SettingData);
        }

        private void RestoreSettings_Click(object sender, RoutedEventArgs e)
        {
            Restore(DataType.SettingData);
        }

        private void ReadRadios_Click(object sender, RoutedEventArgs e)
        {
            Run("Read radios", () => Done(Board.AskRadios()));
        }

        private void Backup(DataType dataType)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            if (dialog.ShowDialog(this) != true)
                return;
            File.WriteAllBytes(dialog.FileName, Global.BackupDatas(dataType));
            StatusText.Text = "Backup: " + dialog.FileName;
        }

        private void Restore(DataType dataType)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // The status shows whatever RecoverDatas returns, turned into text by the string
            // concatenation.
            if (dialog.ShowDialog(this) == true)
                StatusText.Text = "Restore: " + Global.RecoverDatas(dataType, File.ReadAllBytes(dialog.FileName));
        }

        /// <summary>
        /// One control, in a GroupBox headed by its name, for each value that Informations fills and
        /// that has a range: a ComboBox of channels, a ListBox of 0 and 1, or a slider that writes
        /// its value when the user finishes dragging it.
        /// </summary>
        private void AddControls<T>(Panel panel, Func<T, Property> property, int length, Action<Slider> setSlider,
            Action<ListBox> setListBox, Func<T, bool> update, Func<T, bool> isChannel) where T : struct, Enum
        {
            // A slot can have several names; the one Informations fills is declared last.
            Dictionary<Property, string> names = new Dictionary<Property, string>();
            // Reflection over the public static fields gives every name of the enum, including
            // aliases that share a number. The dictionary is keyed by Property, so a later name
            // for the same slot overwrites an earlier one, and each slot gets one control.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                T item = (T)field.GetValue(null);
                // Members at or beyond length are never looked up; for example, with length 10 a
                // member valued 10 gives null and is skipped.
                Property p = Convert.ToInt32(item) < length ? property(item) : null;
                // A slot whose minimum equals its maximum has no range and gets no control.
                if (p != null && p.minValue != p.maxValue)
                    names[p] = field.Name;
            }

            foreach (KeyValuePair<Property, string> entry in names)
            {
                string name = entry.Value;
                // Parsing the kept name gives back the member, so for aliases both isChannel and
                // update receive that name's value.
                T item = Enum.Parse<T>(name);
                FrameworkElement control;
                // The channel test comes before the 0-to-1 test, so a channel setting gets the
                // combo box even if its range is 0 to 1.
                if (isChannel(item))
                {
                    ComboBox comboBox = new ComboBox { Name = name };
                    Global.setComboBox(comboBox, new float[] { 1, 2, 3, 4, 5, 6, 7, 8 });
                    control = comboBox;
                }
                else if (entry.Key.UIMinValue == 0 && entry.Key.UIMaxValue == 1)
                {
                    // The test compares the UI range, after scale and offset are applied, with
                    // exactly 0 and 1.
                    ListBox listBox = new ListBox { Name = name, ItemsSource = new float[] { 0, 1 } };
                    setListBox(listBox);
                    control = listBox;
                }
                else
                {
                    Slider slider = new Slider { Name = name };
                    setSlider(slider);
                    // The value is written only when a thumb drag ends. DragCompleted is raised
                    // only by thumb drags, so this handler sends nothing for changes made by
                    // clicking the track or with the keyboard. Each loop pass captures its own
                    // name and item.
                    slider.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler((s, e) => Run("Write " + name, () => Done(update(item)))));
                    control = slider;
                }
                panel.Children.Add(new GroupBox { Header = name, Content = control, Width = 220 });
            }
        }
        #endregion
    }
}
