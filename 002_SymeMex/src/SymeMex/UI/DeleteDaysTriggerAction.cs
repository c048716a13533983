/*
 * Entry trigger action that puts back the last accepted text whenever the entry holds anything
 * other than blank text or a whole number of at most two characters.
 */
using Xamarin.Forms;

namespace SymeMex.UI
{
    public class DeleteDaysTriggerAction : TriggerAction<Entry>
    {
        string _prevValue = string.Empty;

        protected override void Invoke(Entry sender)
        {
            int intResult;
            var successfullyParsed = int.TryParse(sender.Text, out intResult);

            // Blank text is accepted and stored, while "123" or "1a" is reverted to the stored
            // value.
            if (!string.IsNullOrWhiteSpace(sender.Text) && (sender.Text.Length > 2 || !successfullyParsed))
            {
                sender.Text = _prevValue;
            }
            else
            {
                _prevValue = sender.Text; 
            }
        }
    }
}
