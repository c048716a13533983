/*
 * Contract with one member that takes a Screen value to go to.
 */
using SymeMex.Models;

namespace SolvaTix
{
    public interface IScreenNavigation
    {
        void GoToScreen(Screen screenToGoTo); 
    }
}
