/*
 * Subclasses a native window by replacing its window procedure with a managed delegate through
 * SetWindowLong. After Attach, each message reaches IOnPaint, which wraps it in a Message, hands
 * it to the overridable ProcessMessage and returns its Result. The default ProcessMessage forwards
 * the message to the saved procedure, so derived classes can handle some messages and call
 * CallOriginalWndProc for the rest. Detach restores the saved procedure and clears the stored
 * state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Spire.Designer
{
	/// <summary>
	/// Windows 操作系统句柄回调类
	/// </summary>
	internal class WindowSubclass
	{
        /// <summary>
        /// 更改当前进程获取窗口句柄实例的窗口过程
        /// </summary>
        /// <remarks>
        /// http://www.pinvoke.net/default.aspx/user32/SetWindowLong.html
        /// </remarks>
        [DllImport("User32.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowLong(
            IntPtr hWndNewParent,
            int GWL_WNDPROC,
            WndProcDelegate newProc
            );

        // A Delegate of this type is used to point to the new Window Procedure.
        // typedef LRESULT (CALLBACK* WNDPROC)(HWND, UINT, WPARAM, LPARAM);
        public delegate IntPtr WndProcDelegate(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 更改当前进程获取窗口句柄实例的窗口过程
        /// </summary>
        /// <remarks>
        /// http://www.pinvoke.net/default.aspx/user32/SetWindowLong.html
        /// </remarks>
        [DllImport("User32.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowLong(
            IntPtr hWndNewParent,
            int GWL_WNDPROC,
            IntPtr wndProcPtr
            );

        /// <summary>
        /// 窗口调用
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr CallWindowProc(
            IntPtr lpPrevWndFunc,
            IntPtr hWnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam
            );

        private const int GWL_WNDPROC = -4;        
        private IntPtr ButtonHandle;
        /// <summary>
        /// Held in a field so the delegate stays alive while native code holds a pointer to it.
        /// </summary>
        private WndProcDelegate wndProcDelegate;
        private IntPtr originalWndProc = IntPtr.Zero;

        public WindowSubclass()
        {
            this.wndProcDelegate = new WndProcDelegate(this.IOnPaint);
        }

        public void Attach(IntPtr handle)
        {
            this.ButtonHandle = handle;
            // SetWindowLong returns the previous procedure, which is kept so messages can be
            // forwarded and the window restored later.
            this.originalWndProc = SetWindowLong(handle, GWL_WNDPROC, this.wndProcDelegate);
        }

        public virtual void Detach()
        {
            // Reinstalls the saved procedure, then clears both fields so the instance can be
            // attached again.
            SetWindowLong(this.ButtonHandle, GWL_WNDPROC, this.originalWndProc);
            this.ButtonHandle = IntPtr.Zero;
            this.originalWndProc = IntPtr.Zero;
        }

        protected virtual void ProcessMessage(ref Message message)
        {
            this.CallOriginalWndProc(ref message);
        }

        public void CallOriginalWndProc(ref Message message)
        {
            message.Result = CallWindowProc(this.originalWndProc, message.HWnd, message.Msg, message.WParam, message.LParam);
        }

        /// <summary>
        /// Despite its name, this receives every message for the attached window, not only paint
        /// messages.
        /// </summary>
        private IntPtr IOnPaint(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Message message = Message.Create(hWnd, msg, wParam, lParam);
            this.ProcessMessage(ref message);
            return message.Result;
        }
    }   
}
