/*
 * A WPF behaviour that checks a TextBox's number with Validator.ValidateNumber, using Label, Min
 * and Max, whenever the box is about to lose keyboard focus. A failed check marks
 * PreviewLostKeyboardFocus handled, which cancels the focus change and keeps the user in the box.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using SymeMex.Models;

namespace SymeMex.UI
{
    public class ValidateTextBoxBehaviour : Behavior<TextBox>
    {
        public string Min { get; set; }

        public string Max { get; set; }

        public string Label { get; set; }

        protected override void OnAttached()
        {
            AssociatedObject.PreviewLostKeyboardFocus += AssociatedObjectOnLostFocus;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewLostKeyboardFocus -= AssociatedObjectOnLostFocus;
            base.OnDetaching();
        }

        private void AssociatedObjectOnLostFocus(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            // The last argument, true, is passed unchanged to the validator.
            routedEventArgs.Handled = !Validator.ValidateNumber(Label, ((TextBox) sender).Text, Min, Max, true);
        }
    }
}
