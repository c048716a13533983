/*
 * Reads and sets the current culture through CultureInfo values.
 */
using System.Globalization;

namespace UsingResxLocalization
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
