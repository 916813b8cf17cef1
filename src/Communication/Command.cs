/*
 * Byte-valued command codes, one per request kind; declaration order differs from numeric order,
 * so each command is identified by its numeric value rather than its position.
 */
namespace Norremex.Communication
{
    public enum Command : byte
    {
        AskBootState = 0x00,
        AskVersion = 0x08,
        SetBinarySize = 0x02,
        AskPacketSize = 0x03,
        SendBinary = 0x04,
        SendReset = 0x05,
        SetPassword = 0x09,
        CheckPassword = 0x0a,
        AskRadio = 0xF0,
        AskSettings = 0x14,
        AskParameters = 0x15,
        UpdateSettings = 0x1E,
        UpdateParameters = 0x1F,
        UpdateSetting = 0xF1,
        UpdateParameter = 0xF2,
    }
}
