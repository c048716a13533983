using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SymeMex.UI
{
    /// <summary>
    /// On/off switch. Selected binds two-way by default.
    /// </summary>
    public class OnOffControl : UserControl
    {
        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(bool), typeof(OnOffControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly CheckBox checkBox = new CheckBox();

        public OnOffControl()
        {
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Selected") { Source = this, Mode = BindingMode.TwoWay });
            Content = checkBox;
        }

        public bool Selected
        {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        /// <summary>
        /// False locks the switch where it is; the value can still be set from code.
        /// </summary>
        public bool Enabled
        {
            get { return checkBox.IsEnabled; }
            set { checkBox.IsEnabled = value; }
        }
    }
}
