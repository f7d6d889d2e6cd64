// Stand-in for the Blend SDK's System.Windows.Interactivity: a behaviour attached to one element,
// with Attach/Detach calling the OnAttached/OnDetaching overrides.
namespace System.Windows.Interactivity
{
	public abstract class Behavior<T> : DependencyObject where T : DependencyObject
	{
		protected T AssociatedObject { get; private set; }

		public void Attach(DependencyObject obj)
		{
			AssociatedObject = (T)obj;
			OnAttached();
		}

		public void Detach()
		{
			OnDetaching();
			AssociatedObject = null;
		}

		protected virtual void OnAttached() { }
		protected virtual void OnDetaching() { }
	}
}
