/*
 * Xamarin.Forms behavior that caps an Entry's text at MaxLength. It listens to TextChanged from
 * the moment it is attached until it is detached.
 */
using Xamarin.Forms;

namespace SymeMex.UI
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }     

        protected override void OnAttachedTo(Entry bindable) 
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }
        
        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            string text = entry.Text; 
            // Only the last character is removed, but setting Text raises TextChanged again, so
            // the handler repeats until the text fits. For example, with MaxLength 5 and 8
            // characters pasted in, it runs three trimming passes and keeps the first 5
            // characters.
            if (text.Length > MaxLength)
            {
                text = text.Remove(text.Length - 1); // remove last char
                entry.Text = text;
            }
        }
    }
}
