/*
 * Kinds start at 1, so a default zero matches neither member.
 */
namespace SymeMex.Models
{
    public enum NotifyType
    {
        Info = 1,
        Warning = 2
    }
}
