/*
 * Named indexes for channel and sensor values.
 */
namespace Norremex.Gpro.Struct
{
    public enum Radio
    {
        Ale = 0,
        Ele = 1,
        Thr = 2,
        Rud = 3,
        Ger = 4,
        Pit = 5,
        Aux1 = 6,
        Aux2 = 7,
        Magnet_Detect = 8,
        System_Voltage = 9,
        Vibration_Frequency = 10,
        Vibration_Magnitude = 11,

        /// <summary>
        /// Implicitly 12, one past the last member, so it can size arrays indexed by these values.
        /// </summary>
        Length,
    }
}
