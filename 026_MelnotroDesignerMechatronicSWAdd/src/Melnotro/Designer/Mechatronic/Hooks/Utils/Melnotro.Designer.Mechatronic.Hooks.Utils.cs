// Missing part of the program (Melnotro.Designer.Mechatronic.Hooks.Utils), written from the add-in's callers.
using System;

namespace Melnotro.Designer.Mechatronic.Hooks.Utils
{
    /// <summary>What a window hook does with a window being activated.</summary>
    public interface IWindowHook
    {
        void OnActivate(IntPtr window);
    }

    /// <summary>Closes every dialog box (window class #32770) that is activated while the hook is on.</summary>
    public class DialogCloserHook : IWindowHook
    {
        private const uint WM_CLOSE = 0x0010;

        public void OnActivate(IntPtr window)
        {
            var className = new System.Text.StringBuilder(256);
            if (WinHooks.GetClassName(window, className, className.Capacity) > 0 && className.ToString() == "#32770")
                WinHooks.PostMessage(window, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }
    }

    /// <summary>A CBT hook on the current thread for as long as the object lives; off Windows it does nothing.</summary>
    public sealed class WinHooks : IDisposable
    {
        private const int WH_CBT = 5;
        private const int HCBT_ACTIVATE = 5;

        private delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

        private readonly IWindowHook hook;
        private readonly HookProc procedure;
        private IntPtr handle;

        public WinHooks(IWindowHook hook)
        {
            this.hook = hook;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            procedure = Callback;
            handle = SetWindowsHookEx(WH_CBT, procedure, IntPtr.Zero, GetCurrentThreadId());
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
                UnhookWindowsHookEx(handle);
            handle = IntPtr.Zero;
        }

        private IntPtr Callback(int code, IntPtr wParam, IntPtr lParam)
        {
            if (code == HCBT_ACTIVATE)
                hook.OnActivate(wParam);
            return CallNextHookEx(handle, code, wParam, lParam);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        internal static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
