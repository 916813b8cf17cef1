using System;

namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// Tuning parameter indexes, numbered without gaps from 0 through 61.
    /// </summary>
    public enum Param
    {
        Version = 0,
        Swash_Style = 1,
        Swash_Agility = 2,
        Swash_Gain = 3,
        Swash_DeadBand = 4,
        Ele_Pre_Comp = 5,
        Heli_Size = 6,
        Swash_Expo = 7,
        Swash_Optimize_Flag = 8,
        Ele_Optimize = 9,
        Ale_Optimize = 10,
        Yaw_Rate = 11,
        Rud_Gain = 12,
        Rud_Deadband = 13,
        Rud_Acc = 14,
        Rud_P_Gain = 15,
        Rud_I_Gain = 16,
        Rud_Stop_Gain_A = 17,
        Rud_Stop_Gain_B = 18,
        Rud_Expo = 19,
        Tail_Pit_Compensation = 20,
        Tail_Cyclic_Compensation = 21,
        Rud_Zero_Col = 22,
        Rud_Lock_Mode = 23,
        Rud_Optimize_Flag = 24,
        Rud_Optimize_A = 25,
        Rud_Optimize_B = 26,
        Governor_Gain = 27,
        Runup_Speed_Limit = 28,
        Collective_Add = 29,
        Cyclic_Add = 30,
        Collective_Dynamic = 31,
        Vibration_Frequency = 32,
        Vibration_Magnitude = 33,
        /// <summary>
        /// Temp0 to Temp27 hold positions 34 to 61 so the index range stays contiguous.
        /// </summary>
        Temp0 = 34,
        Temp1 = 35,
        Temp2 = 36,
        Temp3 = 37,
        Temp4 = 38,
        Temp5 = 39,
        Temp6 = 40,
        Temp7 = 41,
        Temp8 = 42,
        Temp9 = 43,
        Temp10 = 44,
        Temp11 = 45,
        Temp12 = 46,
        Temp13 = 47,
        Temp14 = 48,
        Temp15 = 49,
        Temp16 = 50,
        Temp17 = 51,
        Temp18 = 52,
        Temp19 = 53,
        Temp20 = 54,
        Temp21 = 55,
        Temp22 = 56,
        Temp23 = 57,
        Temp24 = 58,
        Temp25 = 59,
        Temp26 = 60,
        Temp27 = 61,

        /// <summary>
        /// Length is not a parameter; it takes the next value, 62, and equals the number of entries
        /// above it, so new entries must go before it to keep the count right.
        /// </summary>
        Length,
    }
}
