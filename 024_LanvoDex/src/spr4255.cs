using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Web;
using System.Windows.Forms;

/// <summary>
/// Converts images of texture brushes for a page.
/// </summary>
internal class spr4255 : spr761
{
	/// <summary>
	/// Service constructor
	/// </summary>
	public spr4255(spr3856 doc, spr840 page)
		: base(doc, page) {}
	
	/// <summary>
	/// Converts the texture image of the brush using the specified size
	/// </summary>
	protected override LabelStyle CreateCanvas(SizeF pathSize, spr145 textureBrush)
	{
		spr2022 imageConverter = new spr4540(kxq(), kxo);
		return imageConverter.kvw(pathSize, textureBrush.alaw());
	}
}
