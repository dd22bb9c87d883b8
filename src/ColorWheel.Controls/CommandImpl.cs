/*
 * Adapts two delegates to ICommand: Execute runs the action when one is given, and CanExecute asks
 * the optional predicate. Without a predicate every parameter is allowed, and without an action
 * Execute does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ColorWheel.Controls;

namespace ColorWheel.Controls
{
    // http://msdn.microsoft.com/en-us/library/windowsphone/develop/system.development.icommand(v=vs.105).aspx
    public class CommandImpl : ICommand
    {
        public Action<object> m_execute;
        public Func<object, bool> m_canExecuteFunc;

        public CommandImpl(Action<object> exec, Func<object, bool> canExecuteFunc = null)
        {
            this.m_execute = exec;
            this.m_canExecuteFunc = canExecuteFunc;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Answers true whenever no predicate was supplied.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (m_canExecuteFunc != null)
                return m_canExecuteFunc(parameter);
            return true;
        }

        public void Execute(object parameter)
        {
            if (m_execute != null)
                m_execute.Invoke(parameter);
        }
    }
}
