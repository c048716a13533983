/*
 * Message box contract returning the WPF MessageBoxResult, with plain, yes/no, cancel, error and
 * async variants.
 */
using System;
using System.Windows;

namespace SymeMex.UI
{
    public interface IMessageBox
    {
        MessageBoxResult ShowMessage(string strMessage);
        /// <summary>
        /// Overloads taking Action parameters receive callbacks for the OK and cancel choices.
        /// </summary>
        MessageBoxResult ShowMessage(string strMessage, Action okfunction);
        MessageBoxResult ShowMessageWithYesNo(string strMessage, Action okfunction, Action cancelfunction);
        MessageBoxResult ShowMessageYesNo(string strMessage);
        MessageBoxResult ShowMessageWithCancel(string strMessage);
        MessageBoxResult ShowErrorMessage(string strMessage);
        MessageBoxResult ShowErrorMessage(string strMessage, Action okfunction);
        MessageBoxResult ShowMessageAsync(string strMessage);
    }
}
