/*
 * Holds one radio input as a raw 16-bit count, with its limits and default, and shows it to the UI
 * through scale and offset. Unlike Property, the conversion only reads: UIValue has no setter, so
 * only writes to Value change it. Each such write raises change events for both Value and UIValue.
 */
using System;
using System.ComponentModel;

namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// One radio input as the board reports it. The UI sees it as UIValue = (Value - offset) / scale.
    /// </summary>
    public class RadioProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These limits are raw counts, and UIMinValue and UIMaxValue are derived from them.
        /// </summary>
        public readonly ushort minValue;
        public readonly ushort maxValue;
        public readonly ushort defaultValue;
        private readonly float scale;
        private readonly float offset;

        public RadioProperty(ushort minValue, ushort maxValue, ushort defaultValue, float scale, float offset)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.defaultValue = defaultValue;
            this.scale = scale;
            this.offset = offset;
            // The field is assigned directly, so construction raises no event.
            this.value = defaultValue;
        }

        private ushort value;
        public ushort Value
        {
            get
            {
                return value;
            }
            set
            {
                // There is no equality check, so writing an unchanged reading still notifies both
                // names.
                this.value = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
                }
            }
        }

        /// <summary>
        /// The ushort is turned into a float before the subtraction, so a reading below the offset
        /// gives a negative result instead of wrapping. For example, scale 2, offset 1000 and Value
        /// 1024 give (1024 - 1000) / 2 = 12.
        /// </summary>
        public float UIValue { get { return (Value - offset) / scale; } }
        /// <summary>
        /// The ends are ordered after converting, so a negative scale swaps which raw limit becomes
        /// the UI minimum.
        /// </summary>
        public float UIMinValue { get { return Math.Min((minValue - offset) / scale, (maxValue - offset) / scale); } }
        public float UIMaxValue { get { return Math.Max((minValue - offset) / scale, (maxValue - offset) / scale); } }

        public void Clear()
        {
            Value = defaultValue;
        }
    }
}
