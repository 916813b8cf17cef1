namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// Outcome of restoring a backup file.
    /// </summary>
    public enum FileRecoveryState : byte
    {
        RecoverySuccess = 0,
        FileFormatFailed = 1,
        UnSupportedDevice = 2,
        UnSupportedVersion = 3,
        DataTypeFailed = 4,
    }
}
