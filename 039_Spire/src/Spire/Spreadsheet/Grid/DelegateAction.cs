/*
 * Adapts two delegates to ICommand: Execute passes the parameter to the stored action, and
 * CanExecute asks the optional predicate, reporting true whenever no predicate was supplied.
 */
using System;
using System.Windows.Input;

namespace Spire.Spreadsheet.Grid
{
	internal class DelegateAction : ICommand
	{
		private Predicate<object> _CanExecute;

		private Action<object> _Exec;

		public event EventHandler CanExecuteChanged;

		public DelegateAction(Action<object> execute)
			: this(execute, null)
		{
		}

		public DelegateAction(Action<object> execute, Predicate<object> canExecute)
		{
			_Exec = execute;
			_CanExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			if (_CanExecute == null)
			{
				return true;
			}
			return _CanExecute(parameter);
		}

		public void Execute(object parameter)
		{
			_Exec(parameter);
		}
	}
}
