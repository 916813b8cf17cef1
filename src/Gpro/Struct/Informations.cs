/*
 * Holds device state as three tables keyed by enums: Param slots in parameters, SettingName slots
 * in settings and Radio slots in radios. Each table is sized by its enum's Length member and
 * filled in the constructor. Callers read and write single entries or whole float and ushort
 * arrays, and each bulk setter checks the length first, logging and returning false on a mismatch.
 * radioMapping turns a channel number into a Radio function and is set from the channel-number
 * values in the constructor and in SetAllSettingValue. The firmware version and five in-use flags
 * raise PropertyChanged for bindings.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// GPro實體狀態所使用到的資料打包。
    /// </summary>
    public class Informations : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only by the FwVersion setter and the five *_isInUsed setters; SwVersion and the
        /// table setters change state without notifying.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public byte Page;

        private string usbID = @"USB\\VID_2A58&PID_0049";
        public string UsbID { get { return usbID; } }

        private byte deviceID = 73;
        public byte DeviceID { get { return deviceID; } }

        private int[] _SwVersion = { 1, 2, 5 };
        /// <summary>
        /// The getter hands out the array itself, so a caller that edits an element changes this
        /// object's version.
        /// </summary>
        public int[] SwVersion
        {
            get
            {
                return _SwVersion;
            }
            set
            {
                _SwVersion = value;
            }
        }

        private int[] _FwVersion = { 0, 0, 0 };
        /// <summary>
        /// Notification happens only when the whole array is replaced through this setter, so
        /// writing FwVersion[0] changes the value without an event. It is raised on every set, even
        /// when the new array holds the same numbers.
        /// </summary>
        public int[] FwVersion
        {
            get
            {
                return _FwVersion;
            }
            set
            {
                _FwVersion = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FwVersion"));
                }
            }
        }

        private bool ale_isInUsed = false;
        /// <summary>
        /// Each of the five flags follows the same pattern: store, then notify under the property
        /// name written as a string, which must match the property name for bindings to refresh.
        /// </summary>
        public bool ALE_isInUsed
        {
            get
            {
                return ale_isInUsed;
            }
            set
            {
                ale_isInUsed = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ALE_isInUsed"));
                }
            }
        }
        private bool ele_isInUsed = false;
        public bool ELE_isInUsed
        {
            get
            {
                return ele_isInUsed;
            }
            set
            {
                ele_isInUsed = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ELE_isInUsed"));
                }
            }
        }
        private bool pit_isInUsed = false;
        public bool PIT_isInUsed
        {
            get
            {
                return pit_isInUsed;
            }
            set
            {
                pit_isInUsed = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PIT_isInUsed"));
                }
            }
        }
        private bool rud_isInUsed = false;
        public bool RUD_isInUsed
        {
            get
            {
                return rud_isInUsed;
            }
            set
            {
                rud_isInUsed = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("RUD_isInUsed"));
                }
            }
        }
        private bool thr_isInUsed = false;
        public bool THR_isInUsed
        {
            get
            {
                return thr_isInUsed;
            }
            set
            {
                thr_isInUsed = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("THR_isInUsed"));
                }
            }
        }

        /// <summary>
        /// Each count is the int value of the enum's Length member, so adding an enum member before
        /// Length grows the table. A member given no entry in the constructor stays null.
        /// </summary>
        public int ParameterLength { get { return (int)Param.Length; } }
        public int SettingLength { get { return (int)SettingName.Length; } }
        public int RadioLength { get { return (int)Radio.Length; } }

        /// <summary>
        /// readonly only stops these fields from being reassigned; the values inside the entries
        /// still change through the setters and the clear methods.
        /// </summary>
        private readonly Property[] parameters;
        private readonly Property[] settings;
        private readonly RadioProperty[] radios;

        public RadioProperty[] Radios { get { return radios; } }

        /// <summary>
        /// 當前的對應。通常與Settings對應的一樣。
        /// </summary>
        private Radio[] radioMapping;
        /// <summary>
        /// Returns the live array, so a caller writing into it changes the mapping this object
        /// holds.
        /// </summary>
        public Radio[] RadioMapping { get { return radioMapping; } }

        /// <summary>
        /// Slots are chosen by enum member, not by position in these lists, so the order of
        /// assignments within a table does not matter. A member left out stays null: the bulk
        /// methods skip it, but the single-entry accessors throw on it.
        /// </summary>
        public Informations()
        {
            // 參數。
            parameters = new Property[ParameterLength];
            // The second Property argument is not the slot index: the Ele group uses 20 to 29 and
            // the Rud group runs 30 to 35, then 40 to 44, while the slot always comes from the
            // Param member.
            parameters[(int)Param.ParaGyro_GainRoll] = new Property(0, 0, 0, 0, 1, 1, 1, 0);
            parameters[(int)Param.ParaAle_P] = new Property(0, 0, 40, 120, 80, 60);
            parameters[(int)Param.ParaAle_I] = new Property(0, 1, 40, 120, 80, 60);
            parameters[(int)Param.ParaAle_D] = new Property(0, 2, 40, 120, 80, 100);
            parameters[(int)Param.ParaAle_Bias] = new Property(0, 3, 0, 10, 2, 2);
            parameters[(int)Param.ParaAle_StabilityGain] = new Property(0, 4, 0, 50, 10, 10);
            parameters[(int)Param.ParaAle_SteeringVisibility] = new Property(0, 5, 0, 1, 0, 0);
            parameters[(int)Param.ParaAle_StickBias] = new Property(0, 6, -100, 100, 15, 60);
            parameters[(int)Param.ParaAle_StickDeadBand] = new Property(0, 7, 0, 1, 0, 0);
            parameters[(int)Param.ParaAle_ReboundLowerLimit] = new Property(0, 8, 0, 100, 45, 45);
            parameters[(int)Param.ParaAle_ReboundUpperLimit] = new Property(0, 9, 0, 100, 45, 45);
            parameters[(int)Param.ParaEle_P] = new Property(0, 20, 40, 120, 100, 70);
            parameters[(int)Param.ParaEle_I] = new Property(0, 21, 40, 120, 80, 80);
            parameters[(int)Param.ParaEle_D] = new Property(0, 22, 0, 10, 5, 5);
            parameters[(int)Param.ParaEle_Bias] = new Property(0, 23, 0, 100, 55, 0);
            parameters[(int)Param.ParaEle_StabilityGain] = new Property(0, 24, 50, 120, 80, 80);
            parameters[(int)Param.ParaEle_SteeringVisibility] = new Property(0, 25, 20, 100, 60, 60);
            parameters[(int)Param.ParaEle_StickBias] = new Property(0, 26, 0, 100, 20, 20);
            parameters[(int)Param.ParaEle_StickDeadBand] = new Property(0, 27, 0, 100, 20, 20);
            parameters[(int)Param.ParaEle_ReboundLowerLimit] = new Property(0, 28, -100, 100, 50, 50);
            parameters[(int)Param.ParaEle_ReboundUpperLimit] = new Property(0, 29, 0, 50, 22, 22);
            parameters[(int)Param.ParaRud_P] = new Property(0, 30, 0, 20, 9, 9);
            parameters[(int)Param.ParaRud_I] = new Property(0, 31, -50, 50, 0, 0);
            parameters[(int)Param.ParaRud_D] = new Property(0, 32, 0, 1, 0, 0);
            parameters[(int)Param.ParaRud_Bias] = new Property(0, 33, 0, 1, 0, 0);
            parameters[(int)Param.ParaRud_StabilityGain] = new Property(0, 34, 0, 100, 30, 30);
            parameters[(int)Param.ParaRud_SteeringVisibility] = new Property(0, 35, 0, 100, 30, 30);
            parameters[(int)Param.ParaRud_StickBias] = new Property(0, 40, 0, 100, 30, 30);
            parameters[(int)Param.ParaRud_StickDeadBand] = new Property(0, 41, 0, 10, 3, 3);
            parameters[(int)Param.ParaRud_ReboundLowerLimit] = new Property(0, 42, 0, 100, 20, 20);
            parameters[(int)Param.ParaRud_ReboundUpperLimit] = new Property(0, 43, 0, 100, 15, 15);
            parameters[(int)Param.ParaRud_RateSpan] = new Property(0, 44, 0, 100, 15, 15);

            // 設定。
            settings = new Property[SettingLength];
            // Related entries share the first argument, for example 2 for every Ch_Number_* entry.
            // The passStability limits at 12, 2 and 12, 3 come after PitveWorkRange at 12, 4,
            // which is harmless since slots come from SettingName.
            settings[(int)SettingName.CMD_channel] = new Property(0, 0, 0, 0, 1, 1);
            settings[(int)SettingName.gyroDirection] = new Property(1, 0, 0, 1, 0, 1);
            settings[(int)SettingName.Ch_Number_Pit] = new Property(2, 0, 1, 8, 6);
            settings[(int)SettingName.Ch_Number_Ale] = new Property(2, 1, 1, 8, 1);
            settings[(int)SettingName.Ch_Number_Ele] = new Property(2, 2, 1, 8, 2);
            settings[(int)SettingName.Ch_Number_Rud] = new Property(2, 3, 1, 8, 4);
            settings[(int)SettingName.Ch_Number_Thr] = new Property(2, 4, 1, 8, 3);
            settings[(int)SettingName.Ch_Number_Ger] = new Property(2, 5, 1, 8, 5);
            settings[(int)SettingName.Ch_Number_Aux1] = new Property(2, 6, 1, 8, 7);
            settings[(int)SettingName.Ch_Number_Aux2] = new Property(2, 7, 1, 8, 8);
            settings[(int)SettingName.Ch_Number_Aux3] = new Property(2, 8, 0, 5, 0);
            settings[(int)SettingName.Ch_Number_Aux3Mode] = new Property(2, 9, 0, 2, 0);
            settings[(int)SettingName.ALE_mixConfig] = new Property(4, 0, 0, 4, 1);
            settings[(int)SettingName.ALE_mixHE] = new Property(4, 1, -1, 1, 1, -2, 1);
            settings[(int)SettingName.ELE_mixAleConfig] = new Property(8, 0, -1, 1, 1, -2, 1);
            settings[(int)SettingName.ELE_mixEleHE] = new Property(8, 1, -1, 1, 1, -2, 1);
            settings[(int)SettingName.ELE_mixRudHE] = new Property(8, 2, -1, 1, 1, -2, 1);
            settings[(int)SettingName.RUD_mixConfig] = new Property(6, 0, 0, 4, 0);
            settings[(int)SettingName.RUD_mixRudHE] = new Property(8, 3, -1, 1, 1, -2, 1);
            settings[(int)SettingName.passStabilityValueRoll] = new Property(9, 0, -500, 500, 0, 5);
            settings[(int)SettingName.passStabilityValuePitch] = new Property(9, 1, -500, 500, 0, 5);
            settings[(int)SettingName.passStabilityValueYaw] = new Property(9, 2, -500, 500, 0, 5);
            settings[(int)SettingName.passStabilityOffsetRoll] = new Property(9, 3, -1000, 1000, 0, 10);
            settings[(int)SettingName.passStabilityOffsetPitch] = new Property(9, 4, -1000, 1000, 0, 10);
            settings[(int)SettingName.passStabilityOffsetYaw] = new Property(9, 5, -1000, 1000, 0, 10);
            settings[(int)SettingName.timeSwitch_swTime] = new Property(11, 0, 60, 140, 100);
            settings[(int)SettingName.gyroGainRoll] = new Property(11, 2, 0.5F, 1.5F, 1, 0.01F);
            settings[(int)SettingName.gyroGainPitch] = new Property(11, 3, 0.5F, 1.5F, 1, -0.01F);
            // 20 / 14F is float division, about 1.4286, and 20 / 1400F is about 0.0143; written
            // with two ints, 20 / 14 would give 1.
            settings[(int)SettingName.gyroGainRollUp] = new Property(11, 4, -20 / 14F, 20 / 14F, 0, 20 / 1400F);
            settings[(int)SettingName.gyroGainRollDown] = new Property(11, 5, -20 / 14F, 20 / 14F, 0, 20 / 1400F);
            settings[(int)SettingName.gyroGainPitchUp] = new Property(11, 6, -20 / 14F, 20 / 14F, 0, 20 / 1400F);
            settings[(int)SettingName.gyroGainPitchDown] = new Property(11, 7, -20 / 14F, 20 / 14F, 0, 20 / 1400F);
            settings[(int)SettingName.Max_RPM] = new Property(12, 0, 0.5F, 1, 1, -0.5F, 1);
            settings[(int)SettingName.HE_Type] = new Property(12, 1, -1, 1, 1, -2, 1);
            settings[(int)SettingName.PitveWorkRange] = new Property(12, 4, -50, 50, 0);
            settings[(int)SettingName.passStability_upLimitRoll] = new Property(12, 2, 40, 140, 80);
            settings[(int)SettingName.passStability_lowLimitRoll] = new Property(12, 3, 40, 140, 80);
            settings[(int)SettingName.logOutputEnable] = new Property(13, 0, 0, 1, 0);
            settings[(int)SettingName.logOutputPeriod] = new Property(13, 1, 2, 30, 10, 2, 2);
            settings[(int)SettingName.logPointRoll] = new Property(13, 2, -6000, 6000, 0, 7, 1024);
            settings[(int)SettingName.logPointPitch] = new Property(13, 3, -6000, 6000, 0, 7, 1024);

            // 接收機設定。
            radios = new RadioProperty[RadioLength];
            radios[(int) Radio.Ale] = new RadioProperty(324, 1724, 0, 7, 1024);
            radios[(int) Radio.Aux1] = new RadioProperty(324, 1724, 0, 7, 1024);
            radios[(int) Radio.Aux2] = new RadioProperty(324, 1724, 0, 7, 1024);
            radios[(int) Radio.Ele] = new RadioProperty(324, 1724, 0, 7, 1024);
            radios[(int) Radio.Ger] = new RadioProperty(324, 1724, 0, 7, 1024);
            radios[(int) Radio.Pit] = new RadioProperty(324, 1724, 0, 7, 1024);
            radios[(int) Radio.Rud] = new RadioProperty(324, 1724, 0, 7, 1024);
            radios[(int) Radio.Thr] = new RadioProperty(324, 1724, 0, 7, 1024);

            // This must follow the settings table, because it reads the channel numbers through
            // GetSettingValue. Nine slots let channel numbers 0 to 8 be used directly as indices,
            // and a slot named by no Ch_Number setting keeps the default Radio value. If two
            // settings hold the same number, the later line wins: with Pit and Ale both 3, slot 3
            // ends as Ale. The cast to int truncates toward zero, so 2.9 selects slot 2.
            radioMapping = new Radio[9];
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Pit)] = Radio.Pit;
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Ale)] = Radio.Ale;
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Ele)] = Radio.Ele;
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Rud)] = Radio.Rud;
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Thr)] = Radio.Thr;
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Ger)] = Radio.Ger;
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Aux1)] = Radio.Aux1;
            radioMapping[(int)GetSettingValue(SettingName.Ch_Number_Aux2)] = Radio.Aux2;
        }

        /// <summary>
        /// 對個別參數的存取。
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public float GetParameterValue(Param param)
        {
            // Indexes by the enum's int value; for a member with no entry, the slot is null and
            // reading Value throws NullReferenceException.
            return parameters[(int)param].Value;
        }
        public void SetParameterValue(Param param, float value)
        {
            parameters[(int)param].Value = value;
        }

        /// <summary>
        /// 獲取全部參數的數值打包。
        /// </summary>
        /// <returns></returns>
        public float[] GetAllParameterValue()
        {
            // Slots without a Property become 0, so the result always has ParameterLength elements
            // and each position lines up with its Param value.
            float[] values = new float[ParameterLength];

            for (int i = 0; i < ParameterLength; i++)
            {
                if (parameters[i] == null)
                {
                    values[i] = 0;
                }
                else
                {
                    values[i] = parameters[i].Value;
                }
            }

            return values;
        }

        /// <summary>
        /// 打包存取全部參數用。
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool SetAllParameterValue(float[] values)
        {
            // A null array throws on values.Length rather than returning false; on a length
            // mismatch, nothing is changed.
            if (values.Length != ParameterLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.Gpro.Struct.Information.SetAllParameterValue：資料長度錯誤。");
                return false;
            }

            for (int i = 0; i < ParameterLength; i++)
            {
                // Values at indices that have no Property are passed over without being stored.
                if (parameters[i] != null)
                {
                    parameters[i].Value = values[i];
                }
            }
            return true;
        }

        /// <summary>
        /// 個別參數的屬性。
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public Property GetParameterProperty(Param param)
        {
            return parameters[(int)param];
        }

        /// <summary>
        /// 個別設置的存取。
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        public float GetSettingValue(SettingName set)
        {
            return settings[(int)set].Value;
        }
        /// <summary>
        /// Setting a Ch_Number_* value here does not update radioMapping; the constructor and
        /// SetAllSettingValue are the methods here that rebuild it.
        /// </summary>
        public void SetSettingValue(SettingName set, float value)
        {
            settings[(int)set].Value = value;
        }

        /// <summary>
        /// 獲取全部設置的數值打包。
        /// </summary>
        /// <returns></returns>
        public float[] GetAllSettingValue()
        {
            // Packs the same way as GetAllParameterValue: empty slots give 0, so the result has
            // the length that SetAllSettingValue checks for.
            float[] values = new float[SettingLength];
            for (int i = 0; i < SettingLength; i++)
            {
                if (settings[i] == null)
                {
                    values[i] = 0;
                }
                else
                {
                    values[i] = settings[i].Value;
                }
            }
            return values;
        }

        /// <summary>
        /// 打包存取全部設置用。
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool SetAllSettingValue(float[] values)
        {
            // The length is checked before radioMapping is touched, so a wrong-length array leaves
            // both the mapping and the settings unchanged.
            if (values.Length != SettingLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.Gpro.Struct.Information.SetAllSettingValue：資料長度錯誤。");
                return false;
            }

            // Update channel.
            radioMapping[(int)values[(int)SettingName.Ch_Number_Pit]] = Radio.Pit;
            // A value outside 0..8 throws after earlier slots were already rewritten. Slots that no
            // new value names keep their earlier function.
            radioMapping[(int)values[(int)SettingName.Ch_Number_Ale]] = Radio.Ale;
            radioMapping[(int)values[(int)SettingName.Ch_Number_Ele]] = Radio.Ele;
            radioMapping[(int)values[(int)SettingName.Ch_Number_Rud]] = Radio.Rud;
            radioMapping[(int)values[(int)SettingName.Ch_Number_Thr]] = Radio.Thr;
            radioMapping[(int)values[(int)SettingName.Ch_Number_Ger]] = Radio.Ger;
            radioMapping[(int)values[(int)SettingName.Ch_Number_Aux1]] = Radio.Aux1;
            radioMapping[(int)values[(int)SettingName.Ch_Number_Aux2]] = Radio.Aux2;

            // Settings are stored only after all the mapping lines finish, so an exception there
            // leaves every setting at its old value.
            for (int i = 0; i < SettingLength; i++)
            {
                if (settings[i] != null)
                {
                    // Ch_Number_* entries receive the same numbers just used for the mapping, so
                    // GetSettingValue and RadioMapping agree after a successful call.
                    settings[i].Value = values[i];
                }
            }
            return true;
        }

        /// <summary>
        /// 個別設置的屬性。
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        public Property GetSettingProperty(SettingName set)
        {
            return settings[(int)set];
        }

        /// <summary>
        /// 個別通道的存取。
        /// </summary>
        /// <param name="radio"></param>
        /// <returns></returns>
        public ushort GetRadioValue(Radio radio)
        {
            return radios[(int)radio].Value;
        }

        /// <summary>
        /// 打包存取全部通道用。
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool SetAllRadioValue(ushort[] values)
        {
            // Follows the same length rule as the other bulk setters; on a mismatch the error is
            // logged and every channel stays unchanged.
            if (values.Length != RadioLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.Gpro.Struct.Information.SetAllRadioValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < RadioLength; i++)
            {
                if (radios[i] != null)
                {
                    radios[i].Value = values[i];
                }
            }
            // Logs the first eight values separated by spaces each time all channels are set. It
            // reads indices 0 to 7 directly, so it relies on RadioLength being at least eight.
            Log.ToConsole(LogMsgType.Info, values[0] + " " + values[1] + " " + values[2] + " " + values[3] + " " + values[4] + " " + values[5] + " " + values[6] + " " + values[7]);
            return true;
        }

        /// <summary>
        /// 個別通道的屬性。
        /// </summary>
        /// <param name="radio"></param>
        /// <returns></returns>
        public RadioProperty GetRadioProperty(Radio radio)
        {
            return radios[(int)radio];
        }

        /// <summary>
        /// 對象初始化，參數部分一次清理。
        /// </summary>
        public void BeginnerParameters()
        {
            // Calls Beginner on each parameter and leaves settings, radios and radioMapping alone.
            foreach (Property p in parameters)
            {
                if (p != null)
                {
                    p.Beginner();
                }
            }
        }

        /// <summary>
        /// Clears settings only; radioMapping keeps the mapping built from the earlier channel
        /// numbers until SetAllSettingValue runs again.
        /// </summary>
        public void ClearSettings()
        {
            foreach (Property p in settings)
            {
                if (p != null)
                { p.Clear(); }
            }
        }

        /// <summary>
        /// 對象初始化，全部數值一次清理。
        /// </summary>
        public void Clear()
        {
            // Clears all three tables but not radioMapping, FwVersion or the in-use flags, and
            // raises no PropertyChanged.
            foreach (Property p in parameters)
            {
                if (p != null)
                { p.Clear(); }
            }
            foreach (Property p in settings)
            {
                if (p != null)
                { p.Clear(); }
            }
            foreach (RadioProperty p in radios)
            {
                if (p != null)
                { p.Clear(); }
            }
        }

        /// <summary>
        /// 對象匹配比對。
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Equals(Informations p)
        {
            // Only parameter values are compared, so objects with different settings, radios or
            // flags still count as equal. Empty slots read as 0 on both sides, and SequenceEqual
            // compares floats exactly. This overload does not override object.Equals, so a call
            // made through an object reference uses reference equality.
            if (p == null)
            {
                return false;
            }
            return GetAllParameterValue().SequenceEqual(p.GetAllParameterValue());
        }
    }
}
