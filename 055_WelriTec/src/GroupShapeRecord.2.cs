using System.IO;
using System.Drawing;
using WelriTec.Core.Escher;

internal partial class GroupShapeRecord : spr᫄
{

	internal GroupShapeRecord(WelriTec.Document doc)
		: base(MSOFBT.msofbtSpgr, 1, doc) 
	{
		ᜄ = Point.Empty;
		ᜅ = Size.Empty;
	}

	/// <summary>
	/// Deserializes the shape anchor
	/// </summary>
	/// <param name="stream">The stream</param>
	protected override void ᜁ(Stream stream)
	{
		hif = sprᴘ.ᜁ(stream);
		hig = sprᴘ.ᜁ(stream);
		ᜂ = sprᴘ.ᜁ(stream);
		hih = sprᴘ.ᜁ(stream);
		ᜄ = new Point(hif, hig);
		ᜅ = new Size(ᜂ - hif, hih - hig);
	}

	/// <summary>
	///  Serializes the shape anchor.
	/// </summary>
	/// <param name="stream">The stream</param>
	protected override void ᜀ(Stream stream)
	{
		sprᴘ.ᜁ(stream, hif);
		sprᴘ.ᜁ(stream, hig);
		sprᴘ.ᜁ(stream, ᜂ);
		sprᴘ.ᜁ(stream, hih);
	}

	/// <summary>
	///  Clones the group shape record.
	/// </summary>
	/// <returns>The clone object.</returns>
	internal override spr᫄ ᜁ()
	{
		GroupShapeRecord clone = (GroupShapeRecord)MemberwiseClone();
		clone.bdj = bdj;
		return clone;
	}

	/// <summary>
	///  Gets the shape location.
	/// </summary>
	internal Point GetLocation()
	{
		return ᜄ;
	}

	/// <summary>
	///  Sets the shape location.
	/// </summary>
	/// <param name="value"> The value to set</param>
	internal void SetLocation(Point value)
	{
		ᜄ = value;
	}

	/// <summary>
	///  Gets the shape size;
	/// </summary>
	internal Size GetSize()
	{
		return ᜅ;
	}

	/// <summary>
	///  Sets the shape size.
	/// </summary>
	/// <param name="value">The value to set</param>
	internal void SetSize(Size value)
	{
		ᜅ = value;
	}
}
