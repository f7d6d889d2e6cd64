/*
 * Design-time behaviour for a Windows Forms control: after the base designer gathers properties,
 * it removes entries under decoded names from the property list and lets the control move but not
 * resize.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;
using GaldeVik.WebUI;


/// <summary>
/// Summary description for BarCodeControlDesigner.
/// </summary>
internal class BarCodeControlDesigner : ControlDesigner 
{
	protected override void PostFilterProperties(IDictionary properties) 
	{
		int key = 0xe;
		properties.Remove(BarCodeHtmlHelper.DecodeString("", key));
		properties.Remove(BarCodeHtmlHelper.DecodeString("", key));
		properties.Remove(BarCodeHtmlHelper.DecodeString("", key));
		properties.Remove(BarCodeHtmlHelper.DecodeString("", key));
	}
	public override SelectionRules SelectionRules 
	{
		get 
		{
			// Without sizing flags, the designer shows no resize handles.
			return SelectionRules.Visible | SelectionRules.Moveable;
		}
	}
}
