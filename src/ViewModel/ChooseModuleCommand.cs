/*
 * Wraps a navigation action and the view it targets as a command. Execute ignores its parameter
 * and hands the stored view to the action, and CanExecute always returns true, so bound controls
 * stay enabled.
 */
using Genassemblage.Enum;
using System;
using System.Windows.Input;

namespace Genassemblage.ViewModel
{
    public class ChooseModuleCommand : ICommand
    {
        private readonly Action<AvailableViews> _action;
        private readonly AvailableViews _view;

        public ChooseModuleCommand(Action<AvailableViews> action, AvailableViews view)
        {
            _action = action;
            _view = view;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public void Execute(object parameter)
        {
            _action(_view);
            Console.WriteLine();
        }
        public event EventHandler CanExecuteChanged;
    }
}
