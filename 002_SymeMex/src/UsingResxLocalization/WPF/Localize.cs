/*
 * Reports the current thread's UI culture. SetLocale ignores its argument, so calling it changes
 * nothing.
 */
using System.Globalization;
using System.Threading;

namespace UsingResxLocalization.WPF
{
    public class Localize : ILocalize
    {
        public void SetLocale(CultureInfo ci)
        {
            return;
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            return Thread.CurrentThread.CurrentUICulture;
        }
    }
}
