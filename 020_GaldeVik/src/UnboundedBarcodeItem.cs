using System.Resources;
using System.Xml.Serialization;

using GaldeVik.WebUI;

using GaldeVik;		

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

internal class UnboundedBarcodeItem : BarcodeItem
{
	
	#region Constructors

	internal UnboundedBarcodeItem(char[] minusValueChars, EncodingMode codeSet) : base(minusValueChars, codeSet){ }

	#endregion
	#region Overridden Methods
	/// <summary>
	/// Because we don't know how large we're going to be, any code where we're
	/// in the middle of building will have an empty bounding box.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    internal new Rectangle GetBounds()
	{
		return Rectangle.Empty;
	}
	#endregion
}
