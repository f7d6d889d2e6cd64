// BRASATEC.Windows.Application and BRASATEC.Application types that no part holds, written from
// their callers in 049: view-model base, commands, bindable dictionaries (grid rows), the modal
// window base, settings contracts, window placement, help, busy cursor, user prompts and the
// queue that runs simulations one after another.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace BRASATEC.Windows.Application
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	public class BasicCommand : ICommand
	{
		private readonly Action<object> execute;
		private readonly Predicate<object> canexecute;

		public BasicCommand(Action<object> execute, Predicate<object> canExecute = null)
		{
			this.execute = execute;
			canexecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter) { return canexecute == null || canexecute(parameter); }
		public void Execute(object parameter) { execute(parameter); }
	}

	/// <summary>What an event handed to a command: the sender, the event's arguments and the command parameter.</summary>
	public class EventToCommandArgs
	{
		public object Sender { get; set; }
		public object Arguments { get; set; }
		public object CommandParameter { get; set; }
	}

	public class EventCommand : ICommand
	{
		private readonly Action<EventToCommandArgs> execute;

		public EventCommand(Action<EventToCommandArgs> execute) { this.execute = execute; }

		public event EventHandler CanExecuteChanged { add { } remove { } }
		public bool CanExecute(object parameter) { return true; }
		public void Execute(object parameter) { execute(parameter as EventToCommandArgs); }
	}

	public class DictionaryValueChangedEventArgs : EventArgs
	{
		public string Key { get; set; }
		public object OldValue { get; set; }
		public object NewValue { get; set; }
	}

	public delegate void DictionaryValueChangedEventHandler(object sender, DictionaryValueChangedEventArgs e);

	/// <summary>A grid row whose columns are named values, bound by name like properties.</summary>
	public class BindableDynamicDictionary : DynamicObject, INotifyPropertyChanged
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public event PropertyChangedEventHandler PropertyChanged;
		public event DictionaryValueChangedEventHandler ValueChanged;

		public object this[string key]
		{
			get { object v; return values.TryGetValue(key, out v) ? v : null; }
			set
			{
				object old = this[key];
				values[key] = value;
				RaisePropertyChanged(key);
				if (!Equals(old, value)) ValueChanged?.Invoke(this, new DictionaryValueChangedEventArgs { Key = key, OldValue = old, NewValue = value });
			}
		}

		private bool selected;

		/// <summary>Whether the row is selected in its grid (not a column).</summary>
		public bool Selected
		{
			get { return selected; }
			set { selected = value; RaisePropertyChanged("Selected"); }
		}

		public bool ContainsKey(string key) { return values.ContainsKey(key); }
		public void Add(string key, object value) { this[key] = value; }
		public void RemoveKey(string key) { if (values.Remove(key)) RaisePropertyChanged(key); }

		public void ChangeKey(string oldkey, string newkey)
		{
			if (!values.ContainsKey(oldkey)) return;
			values[newkey] = values[oldkey];
			values.Remove(oldkey);
			RaisePropertyChanged(oldkey);
			RaisePropertyChanged(newkey);
		}

		/// <summary>True when no column holds a value other than null or empty text.</summary>
		public bool IsEmpty()
		{
			return values.Values.All(v => v == null || (v is string && ((string)v).Length == 0));
		}

		/// <summary>The same columns, all empty.</summary>
		public BindableDynamicDictionary EmptyCopy()
		{
			var copy = (BindableDynamicDictionary)Activator.CreateInstance(GetType());
			foreach (var k in values.Keys) copy.values[k] = null;
			return copy;
		}

		public BindableDynamicDictionary Clone()
		{
			var copy = (BindableDynamicDictionary)Activator.CreateInstance(GetType());
			foreach (var kv in values) copy.values[kv.Key] = kv.Value;
			return copy;
		}

		public override IEnumerable<string> GetDynamicMemberNames() { return values.Keys.ToList(); }

		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			result = this[binder.Name];
			return true;
		}

		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			this[binder.Name] = value;
			return true;
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>Rows of a grid with named columns; the template gives the columns of a new row.</summary>
	public class DynamicDictionaryCollection : ObservableCollection<BindableDynamicDictionary>
	{
		private event DictionaryValueChangedEventHandler valuechanged;

		public DynamicDictionaryCollection() { }

		public DynamicDictionaryCollection(BindableDynamicDictionary template)
		{
			ItemTemplate = template;
		}

		public DynamicDictionaryCollection(IEnumerable<BindableDynamicDictionary> collection, BindableDynamicDictionary template)
			: base(collection ?? new BindableDynamicDictionary[0])
		{
			if (template != null)
				ItemTemplate = template;
			else if (Count > 0)
				ItemTemplate = this[0].EmptyCopy();
			foreach (var item in Items) item.ValueChanged += OnValueChanged;
		}

		public BindableDynamicDictionary ItemTemplate { get; set; }

		public IEnumerable<string> GetDynamicMemberNames()
		{
			if (ItemTemplate != null) return ItemTemplate.GetDynamicMemberNames();
			return Count > 0 ? this[0].GetDynamicMemberNames() : null;
		}

		public bool ContainsKey(string key)
		{
			if (ItemTemplate != null) return ItemTemplate.ContainsKey(key);
			return Count > 0 && this[0].ContainsKey(key);
		}

		public void AddKey(string key, object defaultvalue = null)
		{
			if (ItemTemplate != null) ItemTemplate[key] = defaultvalue;
			foreach (var item in Items) item[key] = defaultvalue;
		}

		public void RemoveKey(string key)
		{
			if (ItemTemplate != null) ItemTemplate.RemoveKey(key);
			foreach (var item in Items) item.RemoveKey(key);
		}

		public void ChangeKey(string oldkey, string newkey)
		{
			if (ItemTemplate != null) ItemTemplate.ChangeKey(oldkey, newkey);
			foreach (var item in Items) item.ChangeKey(oldkey, newkey);
		}

		/// <summary>Raised for a value change in any row.</summary>
		public event DictionaryValueChangedEventHandler DictionaryValueChanged
		{
			add { valuechanged += value; }
			remove { valuechanged -= value; }
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
				foreach (BindableDynamicDictionary item in e.NewItems) item.ValueChanged += OnValueChanged;
			if (e.OldItems != null)
				foreach (BindableDynamicDictionary item in e.OldItems) item.ValueChanged -= OnValueChanged;
			base.OnCollectionChanged(e);
		}

		private void OnValueChanged(object sender, DictionaryValueChangedEventArgs e)
		{
			valuechanged?.Invoke(sender, e);
		}
	}

	/// <summary>A dialog: shown with ShowDialog, centred on its owner, closed by its view model's commands.</summary>
	public class ModalWindowBase : Window
	{
		public ModalWindowBase()
		{
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			ShowInTaskbar = false;
		}
	}

	public enum StartupOption
	{
		OpenNew,
		ReopenRecentFile
	}

	public interface IWindowStateManager
	{
		/// <summary>Restores the window's stored placement and stores it again when the window closes.</summary>
		void Attach(string key, Window window);
	}

	public class WindowStateManager : IWindowStateManager
	{
		public class Placement
		{
			public string Key { get; set; }
			public double Left { get; set; }
			public double Top { get; set; }
			public double Width { get; set; }
			public double Height { get; set; }
			public WindowState State { get; set; }
		}

		public List<Placement> Placements { get; set; } = new List<Placement>();

		public void Attach(string key, Window window)
		{
			var p = Placements.FirstOrDefault(x => x.Key == key);
			if (p != null)
			{
				window.WindowStartupLocation = WindowStartupLocation.Manual;
				window.Left = p.Left;
				window.Top = p.Top;
				window.Width = p.Width;
				window.Height = p.Height;
				window.WindowState = p.State == WindowState.Minimized ? WindowState.Normal : p.State;
			}
			window.Closing += (s, e) =>
			{
				Placements.RemoveAll(x => x.Key == key);
				var b = window.RestoreBounds;
				Placements.Add(new Placement { Key = key, Left = b.Left, Top = b.Top, Width = b.Width, Height = b.Height, State = window.WindowState });
			};
		}
	}

	public interface IWPFApplicationSettings
	{
		IWindowStateManager WindowStateManager { get; }
	}

	public delegate void ShowHelpTopicHandler(string topic);

	public static class HelpProvider
	{
		public static string HelpFile { get; set; }

		/// <summary>A host's own help; without one the help file opens at the topic.</summary>
		public static ShowHelpTopicHandler ShowHelpHandler { get; set; }

		public static void ShowHelpTopic(string topic)
		{
			if (ShowHelpHandler != null) ShowHelpHandler(topic);
			else if (!string.IsNullOrEmpty(HelpFile)) System.Windows.Forms.Help.ShowHelp(null, HelpFile, System.Windows.Forms.HelpNavigator.Topic, topic + ".htm");
		}
	}

	public static class UIServices
	{
		/// <summary>Shows the wait cursor until the application is idle again.</summary>
		public static void SetBusyState()
		{
			if (System.Windows.Application.Current == null || !System.Windows.Application.Current.Dispatcher.CheckAccess()) return;
			Mouse.OverrideCursor = Cursors.Wait;
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = null), DispatcherPriority.ApplicationIdle);
		}
	}

	public enum UserInteractionOptions { OK, OKCancel, YesNo, YesNoCancel }
	public enum UserInteractionImage { None, Information, Warning, Error, Question }

	public interface IUserInteraction
	{
		MessageBoxResult Request(string message, string title, UserInteractionOptions options, UserInteractionImage image, Window owner);
	}
}

namespace BRASATEC.Application
{
	public enum WebUpdateCheckOptions
	{
		None,
		Daily,
		Weekly,
		Monthly
	}

	public interface IApplicationSettings
	{
		CultureInfo CurrentCulture { get; set; }
		WebUpdateCheckOptions UpdateCheckOption { get; set; }
		bool Save();
		bool Load();
	}

	/// <summary>Runs the queued actions one after another on a background thread.</summary>
	public class AsyncActionQueue : IDisposable
	{
		private readonly BlockingCollection<Action> actions = new BlockingCollection<Action>();
		private readonly Thread worker;

		public AsyncActionQueue()
		{
			worker = new Thread(() =>
			{
				foreach (var action in actions.GetConsumingEnumerable())
				{
					try { action(); }
					catch (Exception e) { Trace.WriteLine(e.ToString()); }
				}
			}) { IsBackground = true, Name = "AsyncActionQueue" };
			worker.SetApartmentState(ApartmentState.STA);
			worker.Start();
		}

		public void Enqueue(Action action) { actions.Add(action); }

		public void Dispose() { actions.CompleteAdding(); }
	}
}

namespace BRASATEC.Windows
{
	/// <summary>Shows a number already on the percent scale with a percent sign, for example 12.5 as "12.50 %".</summary>
	public class PercentageConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is double ? string.Format(culture, "{0:F2} %", value) : value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>Hands a sequence on in reverse order.</summary>
	public class ReverseOrderConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var items = value as System.Collections.IEnumerable;
			return items == null ? value : items.Cast<object>().Reverse().ToList();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
