/*
 * Contract with one member, StartTimer, taking no arguments and returning nothing.
 */
namespace SymeMex
{
    public interface ISurveyUI
    {
        void StartTimer();
    }
}
