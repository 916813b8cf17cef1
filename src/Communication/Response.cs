/*
 * Byte reply code where zero means denial and one means acceptance.
 */
namespace Norremex.Communication
{
    public enum Response : byte
    {
        Denial = 0x00,  
        Accept = 0x01   
    }
}
