/*
 * Holds eleven Solidworks attribute definitions, which the code that creates them fills through
 * the public setters. Whoever disposes an instance releases all of them, so no reference taken
 * from these properties should be used afterwards.
 */
using System;

using SW = Melnotro.Designer.Mechatronic.SolidSDK;

namespace Melnotro.Designer.Mechatronic.SWAddIn 
{
    internal class SwRegisteredAttributes :IDisposable
    {
        public SW.SolidAttributeDef BoardExtrusionFeatureAttributeDef { get; set; }
        public SW.SolidAttributeDef BoardTopSideFaceAttributeDef { get; set; }
        public SW.SolidAttributeDef BoardBottomSideFaceAttributeDef { get; set; }
        public SW.SolidAttributeDef HoleExtrudedCutFeatureAttributeDef { get; set; }
        public SW.SolidAttributeDef CutoutExtrudedCutFeatureAttributeDef { get; set; }
        public SW.SolidAttributeDef ComponentFeatureAttributeDef { get; set; }
        public SW.SolidAttributeDef MultiRegionBoardOutlineSketchFeatureAttributeDef { get; set; }
        public SW.SolidAttributeDef MultiRegionBoardCutoutSketchFeatureAttributeDef { get; set; }
        public SW.SolidAttributeDef MultiRegionBoardRegionAttributeDef { get; set; }
        public SW.SolidAttributeDef MultiRegionBoardSheetMetalBendAttributeDef { get; set; }
        public SW.SolidAttributeDef BoardAreaAttributeDef { get; set; }

        /// <summary>
        /// Each definition is released through SolidSDKDisposer in declaration order, and only then
        /// are all properties nulled. After Dispose, every getter returns null.
        /// </summary>
        public void Dispose()
        {
            SW.SolidSDKDisposer.DisposeObj(BoardExtrusionFeatureAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(BoardTopSideFaceAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(BoardBottomSideFaceAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(HoleExtrudedCutFeatureAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(CutoutExtrudedCutFeatureAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(ComponentFeatureAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(MultiRegionBoardOutlineSketchFeatureAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(MultiRegionBoardCutoutSketchFeatureAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(MultiRegionBoardRegionAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(MultiRegionBoardSheetMetalBendAttributeDef, true);
            SW.SolidSDKDisposer.DisposeObj(BoardAreaAttributeDef, true);
			
			// Clearing the properties drops this object's references to the released SDK objects.
			BoardExtrusionFeatureAttributeDef = null;
			BoardTopSideFaceAttributeDef = null;
            BoardBottomSideFaceAttributeDef = null;
            HoleExtrudedCutFeatureAttributeDef = null;
            CutoutExtrudedCutFeatureAttributeDef = null;
            ComponentFeatureAttributeDef = null;
            MultiRegionBoardOutlineSketchFeatureAttributeDef = null;
            MultiRegionBoardCutoutSketchFeatureAttributeDef = null;
            MultiRegionBoardRegionAttributeDef = null;
            MultiRegionBoardSheetMetalBendAttributeDef = null;
            BoardAreaAttributeDef = null;
        }
    }
}
