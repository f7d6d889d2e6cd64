using System;
using System.Runtime.InteropServices;

namespace Spire.Designer
{	
	/// <summary>
	/// A Prototype Hook base class
	/// A Hook, when install, monitor system resource,... and here, our HOOKs mix with customize event and methodes.
	/// </summary>
	internal class LowLevelHook
	{
		#region win api
		[DllImport("user32.dll")]
		protected static extern IntPtr SetWindowsHookEx(CommandCode hookType, HookProcedure pfnhook, IntPtr hInstance, int threadId);

		[DllImport("user32.dll")]
		protected static extern int UnhookWindowsHookEx(IntPtr hookHanlde);

		[DllImport("user32.dll")]
		protected static extern int CallNextHookEx(IntPtr hookHandle, int code, IntPtr wParam, IntPtr lParam);
		#endregion 
		
		/*	Hook Type*/		
		protected CommandCode hookModule;

		/*callback method*/
		protected HookProcedure hookProcedure = null;
		
		/*handle returned from SetWindowHookEx*/
		protected IntPtr hookHandle = IntPtr.Zero;

		#region Add Customied Event

		public delegate void HookEventHandler(object sender, HookEventArgs e);
		public delegate int HookProcedure(int code, IntPtr wParam, IntPtr lParam);
		private event HookEventHandler hookEvent;

		public void AddHandler(HookEventHandler handler)
		{
			hookEvent += handler;
		}

		public void RemoveHandler(HookEventHandler handler)
		{
			hookEvent -= handler;
		}

		protected void RaiseHookEvent(HookEventArgs args)
		{
			if (hookEvent != null)
			{
				hookEvent(this, args);
			}
		}		

		#endregion
		
		public LowLevelHook(CommandCode hookType)
		{
			this.hookModule = hookType;
			hookProcedure = new HookProcedure(this.ProcessHook);
		}

		public LowLevelHook(CommandCode hookType, HookProcedure callBack)
		{
			this.hookModule = hookType;
			this.hookProcedure = callBack;
		}
		
		//This is a most simple callback method, other
		//The hook methods in hook module call it to process their event
		protected int ProcessHook(int code, IntPtr wParam, IntPtr lParam)
		{
			//we don't process any event, only distribute the event
			if (code < 0)
			{
				return CallNextHookEx(this.hookHandle, code, wParam, lParam);
			}
			HookEventArgs e = new HookEventArgs();
			e.Kind = code;
			e.WindowHandle = wParam;
			e.Parameter = lParam;
			
			RaiseHookEvent(e);
			
			return CallNextHookEx(this.hookHandle, code, wParam, lParam);
		}

		/// <summary>
		/// Start HOOK
		/// </summary>
		public void Install()
		{
			this.hookHandle = SetWindowsHookEx(this.hookModule, this.hookProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());		
		}

		//stop the hook
		public void Uninstall()
		{
			UnhookWindowsHookEx(this.hookHandle);
			this.hookHandle = IntPtr.Zero;
		}

		/// <summary>
		/// Is the hook installed?
		/// </summary>
		public bool IsInstalled
		{
			get
			{
				return this.hookHandle == IntPtr.Zero ? false : true;
			}
		}		
	}

	internal class ShellArgs : EventArgs
	{
		public IntPtr WindowHandle;
		public string FileName;
		public string Parameters;
		public bool IsHandled;
	}
}
