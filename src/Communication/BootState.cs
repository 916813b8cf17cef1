namespace Norremex.Communication
{
    /// <summary>
    /// Which program the board runs; NULL marks no usable reply.
    /// </summary>
    public enum BootState : byte
    {
        Application = 0x00,
        BootLoader = 0x01,
        NULL = 0xFF,
    }
}
