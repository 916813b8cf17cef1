/*
 * Holds process-wide state and helpers: the shared Informations, Configuration and UpdateInfo
 * instances, backup and restore of parameter or setting values as byte blobs, and wiring of custom
 * WPF controls to property objects. Backup prefixes the float values with a four-byte header
 * giving device ID, two software version bytes and data type, then seals the result with a length
 * prefix and a SHA-1 digest. Restore undoes the sealing, checks the digest and the header fields,
 * and writes the floats back into Informations. The binding helpers look up the property for a
 * control by parsing the control's Name as an enum member, so each control name must equal a
 * member name.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Text;
using Norremex.Gpro.Struct;
using Norremex.Communication;
using Norremex.Converters;
using Norremex.Controls;
using System.Windows.Controls;
using System.Security.Cryptography;
using Slider = Norremex.Controls.Slider;
using ListBox = Norremex.Controls.ListBox;
using ComboBox = Norremex.Controls.ComboBox;

namespace Norremex
{
    class Global
    {
        #region Public Parameters
        public static XmlDataProvider xmlDocument;
        /// <summary>
        /// Starts as null and is assigned elsewhere before use.
        /// </summary>
        public static CommunicationProcess commProcess = null;
        public readonly static Informations Informations = new Informations();
        public readonly static Configuration Config = new Configuration();
        public readonly static UpdateInfo UpdateInfo = new UpdateInfo();
        #endregion

        #region Data Crypto
        /// <summary>
        /// Output layout: 4-byte length from BitConverter, then the data, then the 20-byte SHA-1 of
        /// the data with one 'F' byte appended. For example, 10 data bytes produce 4 + 10 + 20 = 34
        /// bytes.
        /// </summary>
        private static byte[] Encode(byte[] Data)
        {
            byte[] dataLength = BitConverter.GetBytes(Data.Length);
            byte[] hashData = new byte[Data.Length + 1];
            Array.Copy(Data, 0, hashData, 0, Data.Length);
            hashData[hashData.Length - 1] = (byte)'F';
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] hash = sha1.ComputeHash(hashData);

            byte[] result = new byte[dataLength.Length + Data.Length + hash.Length];
            Array.Copy(dataLength, 0, result, 0, 4);
            Array.Copy(Data, 0, result, 4, Data.Length);
            Array.Copy(hash, 0, result, Data.Length + 4, hash.Length);
            return result;
        }

        /// <summary>
        /// Undoes Encode and returns the data, or null if the input is shorter than 4 bytes, the
        /// length prefix is negative or larger than the rest, or the trailing bytes differ from a
        /// fresh SHA-1 of the data plus 'F'. All bytes after the data are treated as the stored
        /// hash, so a blob with extra trailing bytes fails the length comparison.
        /// </summary>
        private static byte[] Decode(byte[] EncryptedData)
        {
            if (EncryptedData == null || EncryptedData.Length < 4)
                return null;
            int dataLength = BitConverter.ToInt32(EncryptedData, 0);
            if (dataLength < 0 || dataLength > EncryptedData.Length - 4)
                return null;
            byte[] Data = new byte[dataLength];

            Array.Copy(EncryptedData, 4, Data, 0, dataLength);
            byte[] hash = new byte[EncryptedData.Length - dataLength - 4];
            Array.Copy(EncryptedData, Data.Length + 4, hash, 0, hash.Length);

            byte[] hashData = new byte[Data.Length + 1];
            Array.Copy(Data, 0, hashData, 0, Data.Length);
            hashData[hashData.Length - 1] = (byte)'F';
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] hashCheck = sha1.ComputeHash(hashData);

            if (hash.Length != hashCheck.Length)
                return null;

            for (int i = 0; i < hash.Length; i++)
            {
                if (hash[i] != hashCheck[i])
                    return null;
            }
            return Data;
        }
        #endregion

        #region FileIO Functions
        /// <summary>
        /// Serializes either all parameter values or all setting values. Any DataType other than
        /// ParameterData selects settings.
        /// </summary>
        public static byte[] BackupDatas(DataType dataType)
        {
            byte[] Data;
            if (dataType == DataType.ParameterData)
            {
                Data = Converter.FloatArrayToByteArray(Informations.GetAllParameterValue());
            }
            else
            {
                Data = Converter.FloatArrayToByteArray(Informations.GetAllSettingValue());
            }

            // Four header bytes come before the float bytes. RecoverDatas checks bytes 0, 1 and 3,
            // and does not check byte 2.
            byte[] Header = new byte[Data.Length + 4];
            Header[0] = Informations.DeviceID;
            Header[1] = (byte)Informations.SwVersion[0];
            Header[2] = (byte)Informations.SwVersion[1];
            Header[3] = (byte)dataType;
            Array.Copy(Data, 0, Header, 4, Data.Length);

            return Global.Encode(Header);
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned: sealing and digest, then
        /// device ID, then the first version byte, then data type. Values are written only when all
        /// of them pass.
        /// </summary>
        public static FileRecoveryState RecoverDatas(DataType dataType, byte[] EncryptedData)
        {
            byte[] FileData = Global.Decode(EncryptedData);

            if (FileData == null)
            {
                return FileRecoveryState.FileFormatFailed;
            }
            if (FileData[0] != Informations.DeviceID)
            {
                return FileRecoveryState.UnSupportedDevice;
            }
            if (FileData[1] != (byte)Informations.SwVersion[0])
            {
                return FileRecoveryState.UnSupportedVersion;
            }
            if (FileData[3] != (byte)dataType)
            {
                return FileRecoveryState.DataTypeFailed;
            }

            byte[] Data = new byte[FileData.Length - 4];
            Array.Copy(FileData, 4, Data, 0, FileData.Length - 4);

            if (dataType == DataType.ParameterData)
            {
                // The float array length is whatever the file holds after the header. It is not
                // compared with the current number of values.
                Informations.SetAllParameterValue(Converter.ByteArrayToFloatArray(Data));
            }
            else
            {
                Informations.SetAllSettingValue(Converter.ByteArrayToFloatArray(Data));
            }

            return FileRecoveryState.RecoverySuccess;
        }
        #endregion

        #region Binding Functions

        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, String path)
        {
            setBinding(element, dp, source, path, BindingMode.Default, null);
        }

        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, String path, IValueConverter converter)
        {
            setBinding(element, dp, source, path, BindingMode.Default, converter);
        }

        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, String path, BindingMode mode)
        {
            setBinding(element, dp, source, path, mode, null);
        }

        /// <summary>
        /// Binds the dependency property to the named path on the source object. The shorter
        /// overloads pass BindingMode.Default and no converter.
        /// </summary>
        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, String path, BindingMode mode, IValueConverter converter)
        {
            Binding binding = new Binding(path)
            {
                Source = source,
                Mode = mode,
                Converter = converter
            };
            element.SetBinding(dp, binding);
        }

        /// <summary>
        /// The slider's Name must be a Radio member. Both bindings are OneWay, so moving the slider
        /// does not write back to the radio property.
        /// </summary>
        public static void setRadioSlider(Slider slider)
        {
            RadioProperty rp = Global.Informations.GetRadioProperty((Radio)Enum.Parse(typeof(Radio), slider.Name));

            Global.setBinding(slider, Slider.ValueProperty, rp, "UIValue", BindingMode.OneWay);
            Global.setBinding(slider, Slider.UIValueProperty, rp, "UIValue", BindingMode.OneWay);

            slider.BehindUIValueText = "%";
            slider.Minimum = rp.UIMinValue;
            slider.Maximum = rp.UIMaxValue;
        }

        /// <summary>
        /// The setting's current UIValue, truncated to int, indexes RadioMapping to pick the radio
        /// shown. For example, a value of 2.0 selects RadioMapping[2]. The radio is chosen once,
        /// when this runs, so later changes to the setting do not re-target the slider.
        /// </summary>
        public static void setRadioSlider(Slider slider, SettingName s)
        {
            float v = Global.Informations.GetSettingProperty(s).UIValue;
            RadioProperty rp = Global.Informations.GetRadioProperty(Global.Informations.RadioMapping[(int)v]);

            Global.setBinding(slider, Slider.ValueProperty, rp, "UIValue", BindingMode.OneWay);
            Global.setBinding(slider, Slider.UIValueProperty, rp, "UIValue", BindingMode.OneWay);

            slider.BehindUIValueText = "%";
            slider.Minimum = rp.UIMinValue;
            slider.Maximum = rp.UIMaxValue;
        }

        public static void setParameterSlider(Slider slider)
        {
            Property p = Global.Informations.GetParameterProperty((Param)Enum.Parse(typeof(Param), slider.Name));

            // Value is TwoWay so dragging the slider updates the parameter. The converter bridges
            // the float property and the double slider.
            Global.setBinding(slider, Slider.ValueProperty, p, "UIValue", BindingMode.TwoWay, new FloatToDoubleConverter());
            Global.setBinding(slider, Slider.UIValueProperty, p, "UIValue", BindingMode.OneWay, new FloatToDoubleConverter());

            slider.Minimum = p.UIMinValue;
            slider.Maximum = p.UIMaxValue;

            // Places the default-value flag as a fraction of the raw range rather than the UI
            // range. For example, min 0, max 200 and default 50 give 0.25.
            double defaultFlagPosition = ((double)p.defaultValue - (double)p.minValue) / ((double)p.maxValue - (double)p.minValue);
            slider.FlagPercent = defaultFlagPosition;
        }

        public static void setSettingSlider(Slider slider)
        {
            Property p = Global.Informations.GetSettingProperty((SettingName)Enum.Parse(typeof(SettingName), slider.Name));

            Global.setBinding(slider, Slider.ValueProperty, p, "UIValue", BindingMode.TwoWay, new FloatToDoubleConverter());
            Global.setBinding(slider, Slider.UIValueProperty, p, "UIValue", BindingMode.OneWay, new FloatToDoubleConverter());

            slider.Minimum = p.UIMinValue;
            slider.Maximum = p.UIMaxValue;

            // Same flag placement as for parameters, using the setting's raw min, max and default.
            double defaultFlagPosition = ((double)p.defaultValue - (double)p.minValue) / ((double)p.maxValue - (double)p.minValue);
            slider.FlagPercent = defaultFlagPosition;
        }

        /// <summary>
        /// The list box's Name must be a Param member. Its selected value binds to the parameter's
        /// UIValue in the default mode.
        /// </summary>
        public static void setParameterListBox(ListBox listBox)
        {
            Property p = Global.Informations.GetParameterProperty((Param)Enum.Parse(typeof(Param), listBox.Name));
            Global.setBinding(listBox, ListBox.SelectedValueProperty, p, "UIValue");
        }

        public static void setSettingListBox(ListBox listBox)
        {
            Property p = Global.Informations.GetSettingProperty((SettingName)Enum.Parse(typeof(SettingName), listBox.Name));
            Global.setBinding(listBox, ListBox.SelectedValueProperty, p, "UIValue");
        }

        /// <summary>
        /// The given list fills the combo box, and its selected value binds to the setting named by
        /// the combo box's Name.
        /// </summary>
        public static void setComboBox(ComboBox comboBox, float[] ChNumberList)
        {
            comboBox.ItemsSource = ChNumberList;

            Property p = Global.Informations.GetSettingProperty((SettingName)Enum.Parse(typeof(SettingName), comboBox.Name));
            Global.setBinding(comboBox, ComboBox.SelectedValueProperty, p, "UIValue");
        }
        #endregion
    }
}
