using System;
using System.Windows.Forms;

namespace Spire.Designer
{
	/// <summary>
	/// Provides data for the mouse events of the designer: the mouse data and the control under the mouse.
	/// </summary>
	public class MouseDesignEventArgs : MouseEventArgs
	{
		public MouseDesignEventArgs(Control control, MouseButtons button, int clicks, int x, int y)
			: base(button, clicks, x, y, 0)
		{
			Control = control;
		}

		/// <summary>
		/// Gets the control under the mouse.
		/// </summary>
		public Control Control { get; private set; }
	}

	internal class HookEventArgs : EventArgs
	{
		public int Kind;
		public IntPtr WindowHandle;
		public IntPtr Parameter;
	}

	/// <summary>
	/// Hands the key events of the designer's view on to the registered handlers.
	/// </summary>
	internal class KeyboardController : IDisposable
	{
		private Control target;
		private KeyEventHandler keyDown;
		private KeyEventHandler keyUp;

		public void SetTargetControl(Control control)
		{
			Unhook();
			target = control;
			if (target != null) {
				target.KeyDown += OnKeyDown;
				target.KeyUp += OnKeyUp;
			}
		}

		public void AddKeyDown(KeyEventHandler handler) { keyDown += handler; }

		public void RemoveKeyDown(KeyEventHandler handler) { keyDown -= handler; }

		public void AddKeyUp(KeyEventHandler handler) { keyUp += handler; }

		public void RemoveKeyUp(KeyEventHandler handler) { keyUp -= handler; }

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (keyDown != null) {
				keyDown(sender, e);
			}
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (keyUp != null) {
				keyUp(sender, e);
			}
		}

		private void Unhook()
		{
			if (target != null) {
				target.KeyDown -= OnKeyDown;
				target.KeyUp -= OnKeyUp;
				target = null;
			}
		}

		public void Dispose()
		{
			Unhook();
			keyDown = null;
			keyUp = null;
		}
	}

	/// <summary>
	/// Watches the mouse messages of the application while attached and reports them with the
	/// control under the mouse. It only looks; every message goes on as before.
	/// </summary>
	internal class MouseDesignMonitor : IMessageFilter, IDisposable
	{
		private const int WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, WM_LBUTTONDBLCLK = 0x203;
		private const int WM_RBUTTONDOWN = 0x204, WM_RBUTTONUP = 0x205, WM_RBUTTONDBLCLK = 0x206;

		private bool attached;
		private MouseComponentEventHandler mouseMove;
		private MouseComponentEventHandler mouseDown;
		private MouseComponentEventHandler mouseUp;
		private MouseComponentEventHandler mouseDoubleClick;

		public void AddMouseMove(MouseComponentEventHandler handler) { mouseMove += handler; }

		public void AddMouseDown(MouseComponentEventHandler handler) { mouseDown += handler; }

		public void AddMouseUp(MouseComponentEventHandler handler) { mouseUp += handler; }

		public void AddMouseDoubleClick(MouseComponentEventHandler handler) { mouseDoubleClick += handler; }

		public void Attach()
		{
			if (!attached) {
				Application.AddMessageFilter(this);
				attached = true;
			}
		}

		public void Detach()
		{
			if (attached) {
				Application.RemoveMessageFilter(this);
				attached = false;
			}
		}

		public bool PreFilterMessage(ref Message m)
		{
			MouseComponentEventHandler handler;
			MouseButtons button = MouseButtons.None;
			int clicks = 0;
			switch (m.Msg) {
				case WM_MOUSEMOVE:
					handler = mouseMove;
					break;
				case WM_LBUTTONDOWN:
				case WM_RBUTTONDOWN:
					handler = mouseDown;
					clicks = 1;
					break;
				case WM_LBUTTONUP:
				case WM_RBUTTONUP:
					handler = mouseUp;
					clicks = 1;
					break;
				case WM_LBUTTONDBLCLK:
				case WM_RBUTTONDBLCLK:
					handler = mouseDoubleClick;
					clicks = 2;
					break;
				default:
					return false;
			}
			if (clicks > 0) {
				button = m.Msg < WM_RBUTTONDOWN ? MouseButtons.Left : MouseButtons.Right;
			}
			if (handler != null) {
				int position = unchecked((int)(long)m.LParam);
				handler(this, new MouseDesignEventArgs(Control.FromChildHandle(m.HWnd), button, clicks, (short)(position & 0xFFFF), (short)(position >> 16)));
			}
			return false;
		}

		public void Dispose()
		{
			Detach();
			mouseMove = mouseDown = mouseUp = mouseDoubleClick = null;
		}
	}

	/// <summary>
	/// Walks sibling controls in tab order.
	/// </summary>
	internal static class ControlHelper
	{
		private static Control[] Sorted(Control.ControlCollection controls)
		{
			Control[] result = new Control[controls.Count];
			controls.CopyTo(result, 0);
			int[] keys = Array.ConvertAll(result, c => c.TabIndex);
			Array.Sort(keys, result);
			return result;
		}

		public static Control GetFirstControl(Control.ControlCollection controls)
		{
			Control[] sorted = Sorted(controls);
			return sorted.Length == 0 ? null : sorted[0];
		}

		public static Control GetLastControl(Control.ControlCollection controls)
		{
			Control[] sorted = Sorted(controls);
			return sorted.Length == 0 ? null : sorted[sorted.Length - 1];
		}

		public static Control GetNextControl(Control control, Control.ControlCollection controls)
		{
			Control[] sorted = Sorted(controls);
			int index = Array.IndexOf(sorted, control);
			return sorted.Length == 0 ? null : sorted[(index + 1) % sorted.Length];
		}

		public static Control GetPreviousControl(Control control, Control.ControlCollection controls)
		{
			Control[] sorted = Sorted(controls);
			int index = Array.IndexOf(sorted, control);
			return index <= 0 ? null : sorted[index - 1];
		}
	}
}
