/*
 * Holds one board value as a float, with its board address, its limits, a factory default and a
 * beginner preset. The shorter constructors all lead to the eight-argument one: where they leave
 * them out, the beginner preset is the default, the scale is 1 and the offset is 0. Value is the
 * raw number. UIValue converts through scale and offset in both directions, and its setter writes
 * through Value, so one setter raises the change events for both names. Beginner and Clear restore
 * their presets through that same setter.
 */
using System;
using System.ComponentModel;

namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// One parameter or setting: where it sits on the board (matrix = page, index), its range and
    /// its values. The UI sees it as UIValue = (Value - offset) / scale.
    /// </summary>
    public class Property : INotifyPropertyChanged
    {
        /// <summary>
        /// Each write to Value raises this twice, first for "Value" and then for "UIValue", so a
        /// binding on either name refreshes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Two bytes, page then index, taken from the constructor arguments; readonly fixes the
        /// array reference, not the two bytes in it.
        /// </summary>
        public readonly byte[] matrix;
        /// <summary>
        /// The limits and the default are in raw board units, not UI units; the Value setter stores
        /// whatever it is given, without checking it against them.
        /// </summary>
        public readonly float minValue;
        public readonly float maxValue;
        public readonly float defaultValue;
        private readonly float beginnerValue;
        private readonly float scale;
        private readonly float offset;

        /// <summary>
        /// With scale 1 and offset 0, UIValue is the same number as Value.
        /// </summary>
        public Property(byte page, byte index, float minValue, float maxValue, float defaultValue)
            : this(page, index, minValue, maxValue, defaultValue, defaultValue, 1, 0) { }

        public Property(byte page, byte index, float minValue, float maxValue, float defaultValue, float beginnerValue)
            : this(page, index, minValue, maxValue, defaultValue, beginnerValue, 1, 0) { }

        /// <summary>
        /// The scale and offset form, where the beginner preset is the default.
        /// </summary>
        public Property(byte page, byte index, float minValue, float maxValue, float defaultValue, float scale, float offset)
            : this(page, index, minValue, maxValue, defaultValue, defaultValue, scale, offset) { }

        public Property(byte page, byte index, float minValue, float maxValue, float defaultValue, float beginnerValue, float scale, float offset)
        {
            this.matrix = new byte[] { page, index };
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.defaultValue = defaultValue;
            this.beginnerValue = beginnerValue;
            this.scale = scale;
            this.offset = offset;
            // The field is assigned directly, so no change event is raised during construction.
            this.value = defaultValue;
        }

        private float value;
        public float Value
        {
            get
            {
                return value;
            }
            set
            {
                // The field is stored before notifying, so handlers that read Value or UIValue see
                // the new number; there is no equality check, so writing the same value still
                // raises both events.
                this.value = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
                }
            }
        }

        public float UIValue
        {
            // For example, with scale 0.1, offset 5 and Value 7, this gives (7 - 5) / 0.1 = 20.
            get { return (Value - offset) / scale; }
            // This is the inverse of the getter: UIValue 20 with scale 0.1 and offset 5 stores 20
            // * 0.1 + 5 = 7.
            set { Value = value * scale + offset; }
        }

        // A negative scale turns the range round, so the ends are ordered after converting.
        public float UIMinValue { get { return Math.Min((minValue - offset) / scale, (maxValue - offset) / scale); } }
        /// <summary>
        /// For example, with scale -2, offset 0, min 0 and max 10, the converted ends are 0 and -5,
        /// so UIMinValue is -5 and UIMaxValue is 0.
        /// </summary>
        public float UIMaxValue { get { return Math.Max((minValue - offset) / scale, (maxValue - offset) / scale); } }

        /// <summary>
        /// This goes through the Value setter, so bound controls update.
        /// </summary>
        public void Beginner()
        {
            Value = beginnerValue;
        }

        public void Clear()
        {
            Value = defaultValue;
        }
    }
}
