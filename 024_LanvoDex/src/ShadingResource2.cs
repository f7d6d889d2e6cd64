/*
 * Turns a rectangular gradient descriptor into a Shading resource: the constructor builds its
 * ShadingFunction and a bounds rectangle, and Emit writes the shading body followed by that
 * function. The body refers to the function by IndexKey, and the function is emitted only after
 * WriteEndMarker closes the shading, keeping its output outside the shading.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ShadingResource2 : ResourceObject
{
	private HostAdapterOwner owner;

	private IRectangularGradientDescriptor descriptor;

	private RectangleF bounds;

	internal ShadingFunction shadingFunction;

	internal override PdfResourceType ResourceType()
	{
		return PdfResourceType.Shading;
	}

	public ShadingResource2(HostAdapterOwner owner, IRectangularGradientDescriptor descriptor)
		: base(owner)
	{
		this.descriptor = descriptor;
		shadingFunction = new ShadingFunction(owner, descriptor.apbc(), descriptor.apbb());
		this.owner = owner;
		// apbe gives the origin and apbd the opposite corner; (10,20) and (110,70) give a 100 by
		// 50 rectangle at (10,20), and a corner left of or above the origin yields a negative
		// size.
		bounds = new RectangleF(descriptor.apbe().X, descriptor.apbe().Y, descriptor.apbd().X - descriptor.apbe().X, descriptor.apbd().Y - descriptor.apbe().Y);
	}

	internal void WriteShading(ContentWriter writer)
	{
		int num = 2;
		// Registering first records the stream position before any of this object's bytes are
		// written.
		writer.RegisterObject(this);
		writer.adlq();
		writer.adlm("" + num, 2);
		writer.adlm("" + num, bounds);
		writer.adlp("" + num, "" + num);
		writer.adlp("" + num, shadingFunction.IndexKey());
		writer.adlo();
		writer.WriteEndMarker();
		shadingFunction.Emit(writer);
	}

	public override void Emit(ContentWriter writer)
	{
		WriteShading(writer);
	}

	protected int ShadingType()
	{
		return 2;
	}
}
