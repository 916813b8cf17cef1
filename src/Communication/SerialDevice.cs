/*
 * Pairs a port name with a readable description; ToString shows both as "COM3 : description" for
 * use in selection lists.
 */
namespace Norremex.Communication
{
    class SerialDevice
    {
        public string PortName { get; set; }
        public string Describe { get; set; }

        public SerialDevice(string portName, string describe)
        {
            this.PortName = portName;
            this.Describe = describe;
        }

        public override string ToString()
        {
            return PortName + " : " + Describe;
        }
    }
}
