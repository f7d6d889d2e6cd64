using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

#region DgContainer

/// <summary>
/// Drawing container that directly contains all of the shapes to be
/// displayed in a single picture.  This includes top-level shapes and
/// group shapes.
/// </summary>
internal class DrawingGroupRecord : spr᫄
{
	private int	shapeIdMax = 1;
	private int	shapesSaved;

	internal int ClusterCount
	{
		get { return ᜠ().ᜃ; }
		set { ᜠ().ᜁ = value; }
	}

	internal int ShapeIdMax
	{
		get { return shapeIdMax; }
		set { shapeIdMax = value; }
	}

	internal int ShapesSaved
	{
		get { return shapesSaved; }
		set { shapesSaved = value; }
	}

	/// <summary>
	/// Creates DgContainer.
	/// </summary>
	internal DrawingGroupRecord(Document doc) : base(MSOFBT.msofbtDg, 0, doc) 
	{
		shapeIdMax = 1;
	}

	/// <summary>
	/// In subclasses it creates container data.
	/// </summary>
	/// <param name="stream">Stream with container data.</param>
	protected override void ReadData(Stream stream)
	{
		shapeIdMax = sprᴘ.ᜁ(stream);
        shapesSaved = sprᴘ.ᜁ(stream);
	}

	/// <summary>
	/// In subclasses it serializes container to the stream.
	/// </summary>
	/// <param name="stream">Stream to write container to.</param>
	protected override void WriteData(Stream stream)
	{
		sprᴘ.ᜁ(stream, shapeIdMax);
		sprᴘ.ᜁ(stream, shapesSaved);
	}

	internal override spr᫄ Clone()
	{
		DrawingGroupRecord container = (DrawingGroupRecord)MemberwiseClone();

		container.bdj = bdj;

		return container;
	}
}

#endregion
