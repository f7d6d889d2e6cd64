/*
 * Holds one value of any type and tells subscribers when it changes. Setting CellBoundValue goes
 * through a registered dependency property, whose change callback passes the new value to
 * RaiseValueChanged. RaiseValueChanged invokes the delegate list that AddValueChanged and
 * RemoveValueChanged maintain without locks by compare-and-swap. Style is stored separately and
 * raises nothing.
 */
using System;
using System.Threading;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellBoundWrapper : DependencyObject
	{
		public static readonly DependencyProperty CellBoundValueProperty;

		private EventHandler<SpreadDataValueEventArgs<object>> m_valueChanged;

		private GridStyleInfo m_style;

		public object CellBoundValue
		{
			get
			{
				return base.GetValue(CellBoundValueProperty);
			}
			set
			{
				base.SetValue(CellBoundValueProperty, value);
			}
		}

		public GridStyleInfo Style
		{
			get
			{
				return m_style;
			}
			internal set
			{
				m_style = value;
			}
		}

		/// <summary>
		/// Static callback shared by all instances; objects that are not wrappers are ignored.
		/// </summary>
		private static void OnCellBoundValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			SpreadCellBoundWrapper spreadCellBoundWrapper = dependencyObject as SpreadCellBoundWrapper;
			if (spreadCellBoundWrapper != null)
			{
				spreadCellBoundWrapper.RaiseValueChanged(args.NewValue);
			}
		}

		/// <summary>
		/// Does nothing when no handler is subscribed; the event args carry only the new value, not
		/// the old one.
		/// </summary>
		private void RaiseValueChanged(object value)
		{
			if (m_valueChanged != null)
			{
				m_valueChanged(this, new SpreadDataValueEventArgs<object>(value));
			}
		}

		/// <summary>
		/// CompareExchange returns the delegate it found, so a mismatch means another add or remove
		/// replaced it first, and the loop recombines from that newer list until the swap succeeds.
		/// </summary>
		public void AddValueChanged(EventHandler<SpreadDataValueEventArgs<object>> handler)
		{
			EventHandler<SpreadDataValueEventArgs<object>> current = m_valueChanged;
			EventHandler<SpreadDataValueEventArgs<object>> expected;
			do
			{
				expected = current;
				EventHandler<SpreadDataValueEventArgs<object>> combined = (EventHandler<SpreadDataValueEventArgs<object>>)Delegate.Combine(expected, handler);
				current = Interlocked.CompareExchange(ref m_valueChanged, combined, expected);
			}
			while (current != expected);
		}

		/// <summary>
		/// Same retry loop as AddValueChanged. Delegate.Remove matches by target and method, so a
		/// fresh delegate for the same method removes the earlier subscription, and an absent
		/// handler leaves the list unchanged.
		/// </summary>
		public void RemoveValueChanged(EventHandler<SpreadDataValueEventArgs<object>> handler)
		{
			EventHandler<SpreadDataValueEventArgs<object>> current = m_valueChanged;
			EventHandler<SpreadDataValueEventArgs<object>> expected;
			do
			{
				expected = current;
				EventHandler<SpreadDataValueEventArgs<object>> remaining = (EventHandler<SpreadDataValueEventArgs<object>>)Delegate.Remove(expected, handler);
				current = Interlocked.CompareExchange(ref m_valueChanged, remaining, expected);
			}
			while (current != expected);
		}

		/// <summary>
		/// WPF invokes the registered callback only when the property's effective value changes.
		/// </summary>
		static SpreadCellBoundWrapper()
		{
			CellBoundValueProperty = DependencyProperty.Register(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 19), typeof(object), typeof(SpreadCellBoundWrapper), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCellBoundValueChanged)));
		}
	}
}
