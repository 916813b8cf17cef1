/*
 * Extends the WPF ComboBox with two dependency properties so that XAML styles, triggers and
 * bindings can set them. ArrowVisibility defaults to Visible. MouseOverBackground is registered
 * without metadata, so it reads as null until something assigns a brush. The constructor loads the
 * markup paired with this class through InitializeComponent, so the XAML part must exist alongside
 * this code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norremex.Controls
{
    public partial class ComboBox : System.Windows.Controls.ComboBox
    {
        public System.Windows.Visibility ArrowVisibility
        {
            get { return (System.Windows.Visibility)GetValue(ArrowVisibilityProperty); }
            set { SetValue(ArrowVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ArrowVisibilityProperty =
            DependencyProperty.Register("ArrowVisibility", typeof(System.Windows.Visibility), typeof(ComboBox), new PropertyMetadata(Visibility.Visible));

        public Brush MouseOverBackground
        {
            get { return (System.Windows.Media.Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register("MouseOverBackground", typeof(System.Windows.Media.Brush), typeof(ComboBox));

        public ComboBox() : base()
        {
            InitializeComponent();
        }
    }
}
