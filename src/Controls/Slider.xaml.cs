using System.Windows;

namespace Norremex.Controls
{
    public partial class Slider : System.Windows.Controls.Slider
    {
        /// <summary>
        /// The value shown beside the slider, in the units the user reads.
        /// </summary>
        public static readonly DependencyProperty UIValueProperty = DependencyProperty.Register(
                "UIValue",
                typeof(double),
                typeof(Slider),
                new PropertyMetadata(0.0));

        public double UIValue
        {
            get
            {
                return (double) GetValue(UIValueProperty);
            }
            set
            {
                SetValue(UIValueProperty, value);
            }
        }

        /// <summary>
        /// Text shown after UIValue, such as a unit.
        /// </summary>
        public static readonly DependencyProperty BehindUIValueTextProperty = DependencyProperty.Register(
                "BehindUIValueText",
                typeof(string),
                typeof(Slider));

        public string BehindUIValueText
        {
            get
            {
                return (string) GetValue(BehindUIValueTextProperty);
            }
            set
            {
                SetValue(BehindUIValueTextProperty, value);
            }
        }

        /// <summary>
        /// Where the default-value marker stands, as a fraction of the range.
        /// </summary>
        public static readonly DependencyProperty FlagPercentProperty = DependencyProperty.Register(
                "FlagPercent",
                typeof(double),
                typeof(Slider),
                new PropertyMetadata(0.0));

        public double FlagPercent
        {
            get
            {
                return (double) GetValue(FlagPercentProperty);
            }
            set
            {
                SetValue(FlagPercentProperty, value);
            }
        }

        public Slider()
        {
            InitializeComponent();
        }
    }
}
