/*
 * Contract with one member, Invoke, that takes an Action from the caller.
 */
using System;

namespace SolvaTix
{
    public interface IDispatchOnUIThread
    {
        void Invoke(Action action);
    }
}
