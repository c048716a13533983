using System;
using System.Windows;
using System.Windows.Controls;

namespace SymeMex.UI
{
    /// <summary>
    /// One button per submit-message type, of which one is chosen. Submitted binds two-way by
    /// default and is set before the MouseUp of the click reaches this control.
    /// </summary>
    public class SegmentedButton : UserControl
    {
        public static readonly DependencyProperty SubmittedProperty = DependencyProperty.Register("Submitted", typeof(SubmitMessage), typeof(SegmentedButton),
            new FrameworkPropertyMetadata(SubmitMessage.eDefault, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SegmentedButton)d).ShowSubmitted()));

        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public SegmentedButton()
        {
            foreach (SubmitMessage value in Enum.GetValues(typeof(SubmitMessage)))
            {
                // "eDefault" is shown as "Default".
                RadioButton button = new RadioButton { Content = value.ToString().Substring(1), Tag = value };
                button.Checked += (s, e) => Submitted = value;
                panel.Children.Add(button);
            }
            Content = panel;
            ShowSubmitted();
        }

        public SubmitMessage Submitted
        {
            get { return (SubmitMessage)GetValue(SubmittedProperty); }
            set { SetValue(SubmittedProperty, value); }
        }

        private void ShowSubmitted()
        {
            foreach (RadioButton button in panel.Children)
            {
                button.IsChecked = (SubmitMessage)button.Tag == Submitted;
            }
        }
    }
}
