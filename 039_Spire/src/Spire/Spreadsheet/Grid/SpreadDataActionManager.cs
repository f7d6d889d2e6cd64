/*
 * Defines the navigation, delete, sort and group commands for SpreadDataControl and binds each one
 * at class level to a handler pair. Every handler takes the control from e.Source and works
 * through its Model's View, the VisibleColumns lookup or GroupedColumns. The query handlers mark
 * the event handled and set CanExecute from the view's current position and item, or from whether
 * the command parameter names a visible column. The static constructor registers the bindings, so
 * every control instance gets them once the class is first touched.
 */
using Spire.Spreadsheet;
using System.Windows.Input;

namespace Spire.Spreadsheet.Grid
{
	public static class SpreadDataActionManager
	{
		public static RoutedCommand MoveNextAction = new RoutedCommand("", typeof(SpreadDataControl));

		public static RoutedCommand MovePreviousAction = new RoutedCommand("", typeof(SpreadDataControl));

		public static RoutedCommand MoveFirstAction = new RoutedCommand("", typeof(SpreadDataControl));

		public static RoutedCommand MoveLastAction = new RoutedCommand("", typeof(SpreadDataControl));

		public static RoutedCommand DeleteAction = new RoutedCommand("", typeof(SpreadDataControl));

		public static RoutedCommand SortAction = new RoutedCommand("", typeof(SpreadDataControl));

		public static RoutedCommand GroupAction = new RoutedCommand("", typeof(SpreadDataControl));

		/// <summary>
		/// Class bindings apply to all SpreadDataControl instances, so no control needs its own
		/// CommandBindings entries for these commands.
		/// </summary>
		static SpreadDataActionManager()
		{
			CommandManager.RegisterClassCommandBinding(typeof(SpreadDataControl), new CommandBinding(MoveNextAction, MoveToNextExecuted, MoveToNextQueryEnabled));
			CommandManager.RegisterClassCommandBinding(typeof(SpreadDataControl), new CommandBinding(MovePreviousAction, MoveToPreviousExecuted, MoveToPreviousQueryEnabled));
			CommandManager.RegisterClassCommandBinding(typeof(SpreadDataControl), new CommandBinding(MoveFirstAction, MoveToFirstExecuted, MoveToFirstQueryEnabled));
			CommandManager.RegisterClassCommandBinding(typeof(SpreadDataControl), new CommandBinding(MoveLastAction, MoveToLastExecuted, MoveToLastQueryEnabled));
			CommandManager.RegisterClassCommandBinding(typeof(SpreadDataControl), new CommandBinding(DeleteAction, DeleteCurrentExecuted, DeleteCurrentQueryEnabled));
			CommandManager.RegisterClassCommandBinding(typeof(SpreadDataControl), new CommandBinding(SortAction, SortExecuted, SortQueryEnabled));
			CommandManager.RegisterClassCommandBinding(typeof(SpreadDataControl), new CommandBinding(GroupAction, GroupExecuted, GroupQueryEnabled));
		}

		private static void MoveToNextExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			model.View.MoveCurrentToNext();
		}

		/// <summary>
		/// With Records.Count 5 and CurrentPosition 4, the test 4 &lt; 4 fails, so moving next is
		/// disabled on the last record. When View is null, CanExecute is left unset.
		/// </summary>
		private static void MoveToNextQueryEnabled(object sender, CanExecuteRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			e.Handled = true;
			if (model.View != null)
			{
				e.CanExecute = (model.View.CurrentPosition < model.View.Records.Count - 1 && model.View.CurrentItem != null);
			}
		}

		private static void MoveToPreviousExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			model.View.MoveCurrentToPrevious();
		}

		/// <summary>
		/// The position must be above 0, so the command is off on the first record or when nothing
		/// is current.
		/// </summary>
		private static void MoveToPreviousQueryEnabled(object sender, CanExecuteRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			e.Handled = true;
			if (model.View != null)
			{
				e.CanExecute = (model.View.CurrentPosition > 0 && model.View.CurrentItem != null);
			}
		}

		private static void MoveToFirstExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			model.View.MoveCurrentToFirst();
		}

		/// <summary>
		/// Uses the same test as moving previous: off when already on the first record or when
		/// there is no current item.
		/// </summary>
		private static void MoveToFirstQueryEnabled(object sender, CanExecuteRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			e.Handled = true;
			if (model.View != null)
			{
				e.CanExecute = (model.View.CurrentPosition > 0 && model.View.CurrentItem != null);
			}
		}

		private static void MoveToLastExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			model.View.MoveCurrentToLast();
		}

		/// <summary>
		/// Mirrors moving next: it is off once CurrentPosition reaches Records.Count - 1, the last
		/// index.
		/// </summary>
		private static void MoveToLastQueryEnabled(object sender, CanExecuteRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			e.Handled = true;
			if (model.View != null)
			{
				e.CanExecute = (model.View.CurrentPosition < model.View.Records.Count - 1 && model.View.CurrentItem != null);
			}
		}

		/// <summary>
		/// Removes the current item from the view, then reads CurrentPosition again, after the
		/// removal, to pass it to the currency manager.
		/// </summary>
		private static void DeleteCurrentExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			model.View.Remove(model.View.CurrentItem);
			model.CurrencyManager.d(model.View.CurrentPosition);
		}

		/// <summary>
		/// Delete needs only a current item, whatever its position.
		/// </summary>
		private static void DeleteCurrentQueryEnabled(object sender, CanExecuteRoutedEventArgs e)
		{
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			e.Handled = true;
			if (model.View != null)
			{
				e.CanExecute = (model.View.CurrentItem != null);
			}
		}

		/// <summary>
		/// The command parameter carries a column name, and its string form is used as the key into
		/// VisibleColumns; the column found there goes to RequestSort.
		/// </summary>
		private static void SortExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SpreadDataControl spreadDataControl = e.Source as SpreadDataControl;
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			if (model.View != null)
			{
				model.RequestSort(spreadDataControl.VisibleColumns[e.Parameter.ToString()]);
			}
		}

		/// <summary>
		/// Enabled only when a parameter is given and it names a column present in VisibleColumns;
		/// a null parameter disables it before the lookup runs.
		/// </summary>
		private static void SortQueryEnabled(object sender, CanExecuteRoutedEventArgs e)
		{
			SpreadDataControl spreadDataControl = e.Source as SpreadDataControl;
			SpreadDataTableModel model = spreadDataControl.Model;
			e.Handled = true;
			e.CanExecute = (e.Parameter != null && spreadDataControl.VisibleColumns[e.Parameter.ToString()] != null);
		}

		/// <summary>
		/// Grouping adds a new group column, named from the parameter, to the control's
		/// GroupedColumns; the view is not touched here.
		/// </summary>
		private static void GroupExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SpreadDataControl spreadDataControl = e.Source as SpreadDataControl;
			SpreadDataTableModel model = (e.Source as SpreadDataControl).Model;
			SpreadDataGroupColumn item = new SpreadDataGroupColumn
			{
				ColumnName = e.Parameter.ToString()
			};
			spreadDataControl.GroupedColumns.Add(item);
		}

		/// <summary>
		/// Uses the same test as sorting, so only a visible column's name can be grouped.
		/// </summary>
		private static void GroupQueryEnabled(object sender, CanExecuteRoutedEventArgs e)
		{
			SpreadDataControl spreadDataControl = e.Source as SpreadDataControl;
			SpreadDataTableModel spreadDataTableModel = spreadDataControl.Model;
			e.Handled = true;
			e.CanExecute = (e.Parameter != null && spreadDataControl.VisibleColumns[e.Parameter.ToString()] != null);
		}
	}
}
