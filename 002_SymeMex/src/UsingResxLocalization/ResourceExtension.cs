using System.Reflection;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Windows.Markup;
using System;

namespace UsingResxLocalization
{
    /// <summary>
    /// This markup extension is used to translate a given key to a translated
    /// string. It's used in the XAML code like this: Text="{loc:Resource Yes}"
    /// </summary>
    [ContentProperty("Text")]
    public class ResourceExtension : MarkupExtension
    {
        private readonly CultureInfo ci;

        /// <summary>
        /// The name of the resource, which contains the localizable strings
        /// </summary>
        const string ResourceId = "SymeMex.Localisation.Resources";

        /// <summary>
        /// Constructor
        /// </summary>
        public ResourceExtension()
        {
            // The culture is captured when the extension is created, so a later culture change
            // does not affect an extension that already exists.
            ci = Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// Localization key
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Do the actual localization lookup.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            // A new ResourceManager is built for every lookup and reads this assembly's embedded
            // resources.
            var resourceManager = new ResourceManager(ResourceId, typeof(ResourceExtension).GetTypeInfo().Assembly);
            var value = resourceManager.GetString(Text, ci);
            // A missing key shows the key text itself rather than an empty string.
            if (value == null)
            {
                value = Text;
            }
            return value;
        }
    }
}
