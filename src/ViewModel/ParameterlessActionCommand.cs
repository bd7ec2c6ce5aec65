/*
 * Adapts a no-argument action to ICommand. Execute ignores its parameter and calls the action,
 * CanExecute always returns true, and the constructor also stores a read-only SleepTime.
 */
using System;
using System.Windows.Input;

namespace Genassemblage.ViewModel
{
    public class ParameterlessActionCommand : ICommand
    {
        private readonly Action _action;

        public int SleepTime { get; }

        public ParameterlessActionCommand(Action action, int sleepTime)
        {
            _action = action;
            SleepTime = sleepTime;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public void Execute(object parameter)
        {
            _action();
        }
        public event EventHandler CanExecuteChanged;
    }
}
