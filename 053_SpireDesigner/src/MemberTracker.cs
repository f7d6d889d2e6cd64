/*
 * Records designer edits as a list of change objects and replays them as a batch. Attach
 * subscribes to the host's IComponentChangeService: adds and removes each produce a record at
 * once. A property edit is recorded in two steps: ComponentChanging snapshots the component's
 * properties, and ComponentChanged snapshots them again and stores both. Detach unsubscribes and
 * discards unfinished snapshots. DesignSite is a minimal ISite whose only working member forwards
 * service requests.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace Spire.Designer
{
	/// <summary>
	/// Reports no component, container or name, and design mode false; setting Name has no effect.
	/// </summary>
	internal class DesignSite : ISite
	{
		private IServiceProvider provider;

		public DesignSite(IServiceProvider provider)
		{
			this.provider = provider;
		}

		IComponent ISite.Component
		{
			get
			{
				return null;
			}
		}

		IContainer ISite.Container
		{
			get
			{
				return null;
			}
		}

		bool ISite.DesignMode
		{
			get
			{
				return false;
			}
		}

		string ISite.Name
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public object GetService(Type serviceType)
		{
			if (provider != null)
			{
				return provider.GetService(serviceType);
			}
			return null;
		}
	}
	internal class ComponentTracker
	{
		private DesignerHost designer;

		/// <summary>
		/// Change records in the order their events arrived; UndoAll walks them backwards and
		/// RedoAll forwards.
		/// </summary>
		private ArrayList units;

		/// <summary>
		/// Maps a component to the snapshot taken at ComponentChanging, held until the matching
		/// ComponentChanged.
		/// </summary>
		private Hashtable memberList;

		public ComponentTracker(DesignerHost designer)
		{
			this.designer = designer;
			units = new ArrayList();
			memberList = new Hashtable();
		}

		public void Attach()
		{
			IComponentChangeService componentChangeService = (IComponentChangeService)designer.GetService(typeof(IComponentChangeService));
			componentChangeService.ComponentAdded += OnComponentAdded;
			componentChangeService.ComponentChanged += OnComponentChanged;
			componentChangeService.ComponentChanging += OnComponentChanging;
			componentChangeService.ComponentRemoved += OnComponentRemoved;
		}

		public void Detach()
		{
			IComponentChangeService componentChangeService = (IComponentChangeService)designer.GetService(typeof(IComponentChangeService));
			componentChangeService.ComponentAdded -= OnComponentAdded;
			componentChangeService.ComponentChanging -= OnComponentChanging;
			componentChangeService.ComponentChanged -= OnComponentChanged;
			componentChangeService.ComponentRemoved -= OnComponentRemoved;
			// Drops snapshots whose Changed event never came, so a later Attach cannot pair them
			// with an unrelated edit.
			memberList.Clear();
		}

		public void UndoAll()
		{
			// Latest first: with units [add A, change A], the change record's Initialize runs
			// before the add record's.
			for (int num = units.Count - 1; num >= 0; num--)
			{
				ComponentChange undoUnit = (ComponentChange)units[num];
				undoUnit.Initialize();
			}
		}

		public void RedoAll()
		{
			for (int i = 0; i < units.Count; i++)
			{
				ComponentChange undoUnit = (ComponentChange)units[i];
				undoUnit.Uninitialize();
			}
		}

		private void OnComponentAdded(object sender, ComponentEventArgs e)
		{
			ComponentChange undoUnit = new ComponentAddChange(designer, e.Component);
			units.Add(undoUnit);
		}

		/// <summary>
		/// Names are matched case-sensitively; names with no matching property are skipped, and a
		/// setter that throws is ignored so the remaining values still apply.
		/// </summary>
		public static void RestoreProperties(object target, Hashtable memberList)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(target);
			foreach (DictionaryEntry member in memberList)
			{
				PropertyDescriptor propertyDescriptor = properties.Find((string)member.Key, ignoreCase: false);
				if (propertyDescriptor != null)
				{
					try
					{
						propertyDescriptor.SetValue(target, member.Value);
					}
					catch
					{
					}
				}
			}
		}

		public static Hashtable CaptureProperties(object target)
		{
			Hashtable hashtable = new Hashtable();
			IEnumerator enumerator = TypeDescriptor.GetProperties(target).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					PropertyDescriptor propertyDescriptor = (PropertyDescriptor)enumerator.Current;
					try
					{
						object value = propertyDescriptor.GetValue(target);
						// Keeps only non-null, writable, browsable values; a getter that throws
						// leaves that property out.
						if (value != null && !propertyDescriptor.IsReadOnly && propertyDescriptor.IsBrowsable)
						{
							hashtable.Add(propertyDescriptor.Name, value);
						}
					}
					catch
					{
					}
				}
				return hashtable;
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		private void OnComponentChanging(object sender, ComponentChangingEventArgs e)
		{
			// Arrays are ignored, and a pending snapshot is never replaced, so repeated Changing
			// events keep the state from before the first one.
			if (e.Component is Array || memberList.ContainsKey(e.Component))
			{
				return;
			}
			memberList.Add(e.Component, CaptureProperties(e.Component));
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			ComponentChange undoUnit;
			// A Changed event with no earlier snapshot records nothing.
			if (!(e.Component is Array) && memberList.ContainsKey(e.Component))
			{
				undoUnit = new ComponentPropertyChange(designer, e.Component, (Hashtable)memberList[e.Component], CaptureProperties(e.Component));
				units.Add(undoUnit);
				// Clearing the entry lets the next edit take a fresh snapshot.
				memberList.Remove(e.Component);
			}
		}

		private void OnComponentRemoved(object sender, ComponentEventArgs e)
		{
			ComponentChange undoUnit = new CachedDesigner(designer, e.Component);
			units.Add(undoUnit);
		}
	}
}
