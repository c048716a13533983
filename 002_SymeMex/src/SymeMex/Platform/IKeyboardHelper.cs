/*
 * Contract with a single member, HideKeyboard, taking no arguments.
 */
namespace SymeMex.Platform
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
