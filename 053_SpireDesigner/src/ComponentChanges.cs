using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Spire.Designer
{
	/// <summary>
	/// One recorded change of a designed component. Initialize steps it back (undo),
	/// Uninitialize steps it forward again (redo).
	/// </summary>
	internal abstract class ComponentChange
	{
		protected IDesignerHost host;
		protected object component;

		protected ComponentChange(IDesignerHost host, object component)
		{
			this.host = host;
			this.component = component;
		}

		public abstract void Initialize();

		public abstract void Uninitialize();
	}

	/// <summary>
	/// A component that was added: undo takes it off the host and its parent, redo puts it back.
	/// </summary>
	internal class ComponentAddChange : ComponentChange
	{
		private string name;
		private Control parent;

		public ComponentAddChange(IDesignerHost host, object component) : base(host, component)
		{
			Remember();
		}

		private void Remember()
		{
			IComponent item = (IComponent)component;
			if (item.Site != null) {
				name = item.Site.Name;
			}
			Control control = component as Control;
			if (control != null && control.Parent != null) {
				parent = control.Parent;
			}
		}

		public override void Initialize()
		{
			Remember();
			if (parent != null) {
				parent.Controls.Remove((Control)component);
			}
			host.Container.Remove((IComponent)component);
		}

		public override void Uninitialize()
		{
			host.Container.Add((IComponent)component, name);
			Control control = component as Control;
			if (control != null && parent != null) {
				control.Parent = parent;
			}
		}

		protected void ConstructorImageCollection(Hashtable properties)
		{
			ComponentTracker.RestoreProperties(component, properties);
		}
	}

	/// <summary>
	/// Property values of a component before and after a change.
	/// </summary>
	internal class ComponentPropertyChange : ComponentChange
	{
		private Hashtable before;
		private Hashtable after;

		public ComponentPropertyChange(IDesignerHost host, object component, Hashtable before, Hashtable after) : base(host, component)
		{
			this.before = before;
			this.after = after;
		}

		public override void Initialize()
		{
			ComponentTracker.RestoreProperties(component, before);
		}

		public override void Uninitialize()
		{
			ComponentTracker.RestoreProperties(component, after);
		}
	}
}
