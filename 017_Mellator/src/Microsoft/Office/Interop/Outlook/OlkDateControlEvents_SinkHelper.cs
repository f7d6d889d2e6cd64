/*
 * COM event sink for the Outlook date control. It implements OlkDateControlEvents and forwards
 * each incoming callback to the matching public delegate field when one is assigned. When none is
 * assigned it simply returns. m_dwCookie is public and starts at 0, and this class never reads it.
 * Assigning a delegate field replaces any previous handler for that event. Combining delegates
 * into the field chains them. Callbacks that take ref parameters pass them straight through, so a
 * value the handler changes goes back to the caller. With no handler, those values are left as
 * they arrived.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	/// <summary>
	/// Outlook date and time control.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	internal sealed class OlkDateControlEvents_SinkHelper : OlkDateControlEvents
	{
		public int m_dwCookie;
		/// <summary>
		/// Every delegate starts null, so no event is forwarded until a handler is assigned.
		/// </summary>
		internal OlkDateControlEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_ClickDelegate = null;
			m_DoubleClickDelegate = null;
			m_MouseDownDelegate = null;
			m_MouseMoveDelegate = null;
			m_MouseUpDelegate = null;
			m_EnterDelegate = null;
			m_ExitDelegate = null;
			m_KeyDownDelegate = null;
			m_KeyPressDelegate = null;
			m_KeyUpDelegate = null;
			m_ChangeDelegate = null;
			m_DropButtonClickDelegate = null;
			m_AfterUpdateDelegate = null;
			m_BeforeUpdateDelegate = null;
		}

		public OlkDateControlEvents_ClickEventHandler m_ClickDelegate;

		public void Click()
		{
			// The same null check guards each event below; an unhandled event is a no-op.
			if (m_ClickDelegate != null) 
			{
				m_ClickDelegate();
				return;
			}
		}

		public OlkDateControlEvents_DoubleClickEventHandler m_DoubleClickDelegate;

		public void DoubleClick()
		{
			if (m_DoubleClickDelegate != null) 
			{
				m_DoubleClickDelegate();
				return;
			}
		}

		public OlkDateControlEvents_MouseDownEventHandler m_MouseDownDelegate;

		/// <summary>
		/// The four mouse arguments are forwarded unchanged and in the same order.
		/// </summary>
		public void MouseDown(OlMouseButton a, OlShiftState b, float c, float d)
		{
			if (m_MouseDownDelegate != null) 
			{
				m_MouseDownDelegate(a, b, c, d);
				return;
			}
		}

		public OlkDateControlEvents_MouseMoveEventHandler m_MouseMoveDelegate;

		public void MouseMove(OlMouseButton a, OlShiftState b, float c, float d)
		{
			if (m_MouseMoveDelegate != null) 
			{
				m_MouseMoveDelegate(a, b, c, d);
				return;
			}
		}

		public OlkDateControlEvents_MouseUpEventHandler m_MouseUpDelegate;

		public void MouseUp(OlMouseButton a, OlShiftState b, float c, float d)
		{
			if (m_MouseUpDelegate != null) 
			{
				m_MouseUpDelegate(a, b, c, d);
				return;
			}
		}

		public OlkDateControlEvents_EnterEventHandler m_EnterDelegate;

		public void Enter()
		{
			if (m_EnterDelegate != null) 
			{
				m_EnterDelegate();
				return;
			}
		}

		public OlkDateControlEvents_ExitEventHandler m_ExitDelegate;

		/// <summary>
		/// a is by reference, so a value the handler sets is returned to the caller.
		/// </summary>
		public void Exit(ref bool a)
		{
			if (m_ExitDelegate != null) 
			{
				m_ExitDelegate(ref a);
				return;
			}
		}

		public OlkDateControlEvents_KeyDownEventHandler m_KeyDownDelegate;

		/// <summary>
		/// a goes by reference to the handler, which may change it; b is passed by value.
		/// </summary>
		public void KeyDown(ref int a, OlShiftState b)
		{
			if (m_KeyDownDelegate != null) 
			{
				m_KeyDownDelegate(ref a, b);
				return;
			}
		}

		public OlkDateControlEvents_KeyPressEventHandler m_KeyPressDelegate;

		/// <summary>
		/// The handler may change a, and the new value goes back to the caller.
		/// </summary>
		public void KeyPress(ref int a)
		{
			if (m_KeyPressDelegate != null) 
			{
				m_KeyPressDelegate(ref a);
				return;
			}
		}

		public OlkDateControlEvents_KeyUpEventHandler m_KeyUpDelegate;

		public void KeyUp(ref int a, OlShiftState b)
		{
			if (m_KeyUpDelegate != null) 
			{
				m_KeyUpDelegate(ref a, b);
				return;
			}
		}

		public OlkDateControlEvents_ChangeEventHandler m_ChangeDelegate;

		public void Change()
		{
			if (m_ChangeDelegate != null) 
			{
				m_ChangeDelegate();
				return;
			}
		}

		public OlkDateControlEvents_DropButtonClickEventHandler m_DropButtonClickDelegate;

		public void DropButtonClick()
		{
			if (m_DropButtonClickDelegate != null) 
			{
				m_DropButtonClickDelegate();
				return;
			}
		}

		public OlkDateControlEvents_AfterUpdateEventHandler m_AfterUpdateDelegate;

		public void AfterUpdate()
		{
			if (m_AfterUpdateDelegate != null) 
			{
				m_AfterUpdateDelegate();
				return;
			}
		}

		public OlkDateControlEvents_BeforeUpdateEventHandler m_BeforeUpdateDelegate;

		/// <summary>
		/// Like Exit, a is by reference, so the handler's change is returned.
		/// </summary>
		public void BeforeUpdate(ref bool a)
		{
			if (m_BeforeUpdateDelegate != null) 
			{
				m_BeforeUpdateDelegate(ref a);
				return;
			}
		}
	}
}
