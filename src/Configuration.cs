namespace Norremex
{
    /// <summary>
    /// The tool's own settings.
    /// </summary>
    class Configuration
    {
        /// <summary>
        /// The port the window last connected to, used to reconnect after a reset.
        /// </summary>
        public string PortName { get; set; }
    }
}
