/*
 * Subclasses the WPF ListBox under the same simple name and adds two GridLength dependency
 * properties, both defaulting to GridLength.Auto, with plain GetValue/SetValue wrappers. The
 * constructor only loads the paired markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norremex.Controls
{
    public partial class ListBox : System.Windows.Controls.ListBox
    {
        /// <summary>
        /// Inside this namespace, ListBox resolves to the derived class, so typeof(ListBox) makes
        /// this class, and not the framework ListBox, the owner of the property.
        /// </summary>
        public static readonly DependencyProperty RowDefinitionHeightProperty = DependencyProperty.Register(
                "RowDefinitionHeight",
                typeof(GridLength),
                typeof(ListBox),
                new PropertyMetadata(GridLength.Auto));

        public GridLength RowDefinitionHeight
        {
            get
            {
                return (GridLength) GetValue(RowDefinitionHeightProperty);
            }
            set
            {
                SetValue(RowDefinitionHeightProperty, value);
            }
        }

        public static readonly DependencyProperty ColumnDefinitionWidthProperty = DependencyProperty.Register(
                "ColumnDefinitionWidth",
                typeof(GridLength),
                typeof(ListBox),
                new PropertyMetadata(GridLength.Auto));

        public GridLength ColumnDefinitionWidth
        {
            get
            {
                return (GridLength) GetValue(ColumnDefinitionWidthProperty);
            }
            set
            {
                SetValue(ColumnDefinitionWidthProperty, value);
            }
        }

        public ListBox()
        {
            InitializeComponent();
        }
    }
}
