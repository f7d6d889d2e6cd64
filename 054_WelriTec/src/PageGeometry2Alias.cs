// Alias, as NumberFormatter: one WelriTec class under the name its callers use.
// PageGeometry2 = PageBounds (PageBounds.cs): the bounds and resolution of a picture (ImageExtent.cs and Dimensions.2.cs, both out,
// are other renderings), as ImageHelper's metafile header readers/writer and MetafileBlip name it.
global using PageGeometry2 = PageBounds;
