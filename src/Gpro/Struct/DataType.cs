namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// Which values a backup file holds.
    /// </summary>
    public enum DataType : byte
    {
        ParameterData = 0,
        SettingData = 1,
    }
}
