/*
 * Byte codes named like Command members; each single and plural update pair shares a value, so a
 * received byte cannot tell the pair apart.
 */
namespace Norremex.Communication
{
    public enum ResponseCommand : byte
    {
        AskRadio = 0x52,
        AskSettings = 0x53,
        AskParameters = 0x50,
        UpdateSettings = 0x41,
        UpdateParameters = 0x42,
        UpdateSetting = 0x41,
        UpdateParameter = 0x42,
    }
}
