/*
 * Byte-sized update stages, running from Init through Ready and Updating to Success or Failed.
 */
namespace Norremex.Gpro.Struct
{
    public enum UpdateState : byte
    {
        Init = 0,
        Ready = 1,
        Updating = 2,
        Success = 3,
        Failed = 4,
    }
}
