// Written from its callers (the RTF reader RtfDocumentReader.ApplyProperty and the path builder
// PathElementFactoryContext): whether the shape is extruded (3D on), the drawing property the VML writer
// VmlShapeWriter.2 reads as key 700 before it writes the extrusion; and whether it casts a shadow, key 574 as the VML style
// writer ShapeStyleBuilder reads it.
internal partial class ShapeObject
{
	internal bool ExtrusionOn
	{
		get { return (bool)__n4fc82b26aecb47d2868c4efb(700); }
		set { eph(700, value); }
	}

	internal bool ShadowOn
	{
		get { return (bool)__n4fc82b26aecb47d2868c4efb(574); }
	}
}
