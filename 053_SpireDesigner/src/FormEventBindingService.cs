/*
 * Designer event binding service that builds new handler names from a component's site name and
 * event display name, offers no existing methods to bind, and reports every show-code request as
 * not handled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
	
namespace Spire.Designer
{
	/// <summary>
	/// Event binding service that offers no existing handler methods and never shows code.
	/// </summary>
	public class FormEventBindingService:	EventBindingService
	{
		public FormEventBindingService (IServiceProvider provider) : base (provider)
		{
		}
	
		protected override string CreateUniqueMethodName (IComponent component, EventDescriptor e)
		{
			// Capitalizes only the first character, so site "button1" and event "Click" give
			// "Button1_Click"; an empty site name makes Substring(0,1) throw.
			return component.Site.Name.Substring (0,1).ToUpper () + component.Site.Name.Substring (1) + "_" + e.DisplayName;
		}
	
		protected override ICollection GetCompatibleMethods (EventDescriptor e)
		{
			return new string[0];
		}
		
		protected override bool ShowCode ()
		{
			return false;
		}
	
		protected override bool ShowCode (int lineNumber)
		{
			return false;
		}
	
		protected override bool ShowCode (IComponent component, EventDescriptor edesc, string methodName)
		{
			return false;
		}
	}
}
