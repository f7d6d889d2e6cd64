using System;

[Flags]
internal enum FeatureFlags2
{
	None = 0,
	Feature1 = 1,
	Feature2 = 2,
	Feature4 = 4,
	Feature8 = 8,
	ShadeDefault = 0x4000000B // the fill shade type (key 412) the VML importer sets and the shape writers test for (ShapeWriter.3: 1073741835)
}
