/*
 * Groups the SolidWorks part, sketch region, contour, body and features built for one board
 * region, and derives that region's thickness.
 */
using System;
using ClipperLib;
using SolidWorks.Interop.sldworks;
using swconst = SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
	public class RegionObjectInfo
	{
		public Body2 Body { get; set; }
		public ModelDoc2 RegionPart { get; set; }
		public BoardRegion BoardRegion { get; set; }
		public SketchRegion SketchRegion { get; set; }
		public Feature Extrusion { get; set; }
		public Feature SheetMetalConversion { get; set; }
		public Contour RegionContour { get; set; }

		public int Thickness
		{
			// Abs keeps the thickness positive whichever layer Z is larger.
			get { return Math.Abs(BoardRegion.RegionLayerZTop - BoardRegion.RegionLayerZBottom); }
		}
	}
}
