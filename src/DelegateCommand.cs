/*
 * Wraps two delegates as an ICommand: CanExecute and Execute pass their parameter straight to them
 * and return what they give.
 */
using System;
using System.Windows.Input;

namespace MVVMVideoPlayer_Test
{
    /// <summary>
    /// An ICommand that runs the view model's methods.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        #region [Private Properties]
        private Action<object> executeAction;
        private Func<object, bool> canExecute;
        #endregion

        #region [DelegateCommand]
        /// <summary>
        /// Both delegates must be non-null, because CanExecute and Execute call them directly;
        /// MainPage's Invoke calls CanExecute before every Execute.
        /// </summary>
        public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecute)
        {
            this.executeAction = executeAction;
            this.canExecute = canExecute;
        }
        #endregion

        #region [ICommand]
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            executeAction(parameter);
        }
        #endregion
    }
}
