using System;

namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// Device setting indexes, numbered without gaps from 0 through 61.
    /// </summary>
    public enum SettingName
    {
        Version = 0,
        Heli_Type = 1,
        Ch_Number_Ale = 2,
        Ch_Number_Ele = 3,
        Ch_Number_Thr = 4,
        Ch_Number_Rud = 5,
        Ch_Number_Ger = 6,
        Ch_Number_Pit = 7,
        Ch_Number_Aux1 = 8,
        Ch_Number_Aux2 = 9,
        Mount_Type = 10,
        Blade_Dir = 11,
        Swash_Type = 12,
        Pit_Dir = 13,
        Servo_Rev_Ale = 14,
        Servo_Rev_Ele = 15,
        Servo_Rev_Pit = 16,
        Subtrim_Ale = 17,
        Subtrim_Ele = 18,
        Subtrim_Pit = 19,
        Swash_Trim_Ale = 20,
        Swash_Trim_Ele = 21,
        Swash_Trim_Pit = 22,
        Pit_Scale = 23,
        Cyclic_Scale = 24,
        Half_Pwm_Serov = 25,
        Servo_Rev_Rud = 26,
        Rud_Llimit = 27,
        Rud_Rlimit = 28,
        Governor_Mode = 29,
        Motor_Pole = 30,
        Min_Thr = 31,
        Max_Thr = 32,
        Ale_Ilimit = 33,
        Ele_Ilimit = 34,
        Ale_Limit = 35,
        Ele_Limit = 36,
        Receiver_Type = 37,
        Collect_High_Scale = 38,
        Collect_Low_Scale = 39,
        Ale_High_Trim = 40,
        Ale_Low_Trim = 41,
        Ele_High_Trim = 42,
        Ele_Low_Trim = 43,
        Binding_Mode = 44,
        /// <summary>
        /// Rud_Zero_Col is also a name in Param, but the two indexes differ: 45 here and 22 there.
        /// </summary>
        Rud_Zero_Col = 45,
        Temp0 = 46,
        Temp1 = 47,
        Temp2 = 48,
        Temp3 = 49,
        Temp4 = 50,
        Temp5 = 51,
        Temp6 = 52,
        Temp7 = 53,
        Temp8 = 54,
        Temp9 = 55,
        Temp10 = 56,
        Temp11 = 57,
        Temp12 = 58,
        Temp13 = 59,
        Temp14 = 60,
        Temp15 = 61,
        /// <summary>
        /// Length takes the value 62, the count of settings, and must stay last.
        /// </summary>
        Length,
    }
}
