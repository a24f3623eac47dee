/*
 * Adapts an action and an optional predicate to ICommand: Execute forwards to the action, and
 * CanExecute forwards to the predicate or returns true when none was given.
 */
using System;
using System.Windows.Input;

namespace V5Lite
{
    public class DelegateCommand : ICommand
    {
        private readonly Predicate<object> canExecute;
        private readonly Action<object> execute;
        public event EventHandler CanExecuteChanged;
        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }
        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }
        public bool CanExecute(object obj)
        {
            if (canExecute == null)
            {
                return true;
            }
            return this.canExecute(obj);
        }
        public void Execute(object obj)
        {
            this.execute(obj);
        }
        /// <summary>
        /// CanExecuteChanged is not raised automatically; call this after anything the predicate
        /// reads changes, so that bound controls ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
