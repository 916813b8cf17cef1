/*
 * A Button subclass that adds nine dependency properties: one string, seven brushes and one
 * Boolean flag. Each has a CLR wrapper that only forwards to GetValue and SetValue. The class
 * itself reads none of these values and handles no events. The constructor just loads the markup
 * paired with this partial class. Callers set the properties in XAML, in code or through bindings,
 * and any reader sees them through the dependency property system.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norremex.Controls
{
    public partial class ImageButton : Button
    {
        /// <summary>
        /// Registered without metadata, so the value is null until it is set. The registered name
        /// must stay equal to the wrapper name, because XAML and bindings find the property by that
        /// string.
        /// </summary>
        public static readonly DependencyProperty ImageBrushSourceProperty = DependencyProperty.Register(
                "ImageBrushSource",
                typeof(string),
                typeof(ImageButton));

        /// <summary>
        /// WPF sets values from XAML and bindings by calling SetValue directly and skips this
        /// wrapper, so validation or side effects added here would not run on those paths.
        /// </summary>
        public string ImageBrushSource
        {
            get
            {
                return (string)GetValue(ImageBrushSourceProperty);
            }
            set
            {
                SetValue(ImageBrushSourceProperty, value);
            }
        }

        /// <summary>
        /// Like the other brush properties, it has no PropertyMetadata, so an unset value reads as
        /// null and no change callback runs when it is set.
        /// </summary>
        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.Register(
                "MouseOverForeground",
                typeof(Brush),
                typeof(ImageButton));

        public Brush MouseOverForeground
        {
            get
            {
                return (Brush)GetValue(MouseOverForegroundProperty);
            }
            set
            {
                SetValue(MouseOverForegroundProperty, value);
            }
        }

        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.Register(
                "MouseOverBackground",
                typeof(Brush),
                typeof(ImageButton));

        public Brush MouseOverBackground
        {
            get
            {
                return (Brush)GetValue(MouseOverBackgroundProperty);
            }
            set
            {
                SetValue(MouseOverBackgroundProperty, value);
            }
        }

        /// <summary>
        /// The three pressed brushes are independent values, and setting one changes neither the
        /// others nor the Background and BorderBrush inherited from Button.
        /// </summary>
        public static readonly DependencyProperty PressedBorderBrushProperty = DependencyProperty.Register(
                "PressedBorderBrush",
                typeof(Brush),
                typeof(ImageButton));

        public Brush PressedBorderBrush
        {
            get
            {
                return (Brush)GetValue(PressedBorderBrushProperty);
            }
            set
            {
                SetValue(PressedBorderBrushProperty, value);
            }
        }

        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register(
                "PressedBackground",
                typeof(Brush),
                typeof(ImageButton));

        public Brush PressedBackground
        {
            get
            {
                return (Brush)GetValue(PressedBackgroundProperty);
            }
            set
            {
                SetValue(PressedBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Because the property is typed as Brush, the property system rejects a value of another
        /// type, such as a Color, with an exception at SetValue.
        /// </summary>
        public static readonly DependencyProperty PressedBorderShadowProperty = DependencyProperty.Register(
                "PressedBorderShadow",
                typeof(Brush),
                typeof(ImageButton));

        public Brush PressedBorderShadow
        {
            get
            {
                return (Brush)GetValue(PressedBorderShadowProperty);
            }
            set
            {
                SetValue(PressedBorderShadowProperty, value);
            }
        }

        public static readonly DependencyProperty InUseForegroundProperty = DependencyProperty.Register(
                "InUseForeground",
                typeof(Brush),
                typeof(ImageButton));

        public Brush InUseForeground
        {
            get
            {
                return (Brush)GetValue(InUseForegroundProperty);
            }
            set
            {
                SetValue(InUseForegroundProperty, value);
            }
        }

        public static readonly DependencyProperty InUseBackgroundProperty = DependencyProperty.Register(
                "InUseBackground",
                typeof(Brush),
                typeof(ImageButton));

        public Brush InUseBackground
        {
            get
            {
                return (Brush)GetValue(InUseBackgroundProperty);
            }
            set
            {
                SetValue(InUseBackgroundProperty, value);
            }
        }

        /// <summary>
        /// The default of false is given explicitly, so an unset button reports not in use. No
        /// change handler is registered, so setting it triggers nothing in this class.
        /// </summary>
        public static readonly DependencyProperty IsInUseProperty = DependencyProperty.Register(
                "IsInUse",
                typeof(bool),
                typeof(ImageButton),
                new PropertyMetadata(false));

        public bool IsInUse
        {
            get
            {
                return (bool)GetValue(IsInUseProperty);
            }
            set
            {
                SetValue(IsInUseProperty, value);
            }
        }

        /// <summary>
        /// InitializeComponent loads the markup compiled for this partial class, so code that uses
        /// elements defined in that markup must run after this call.
        /// </summary>
        public ImageButton()
        {
            InitializeComponent();
        }
    }
}
