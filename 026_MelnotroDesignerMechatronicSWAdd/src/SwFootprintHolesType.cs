/*
 * Keeps a component's "Footprint" sketch matched to a set of board holes given in assembly
 * coordinates. The constructor resolves the component's model, looks for a feature named
 * "Footprint", and moves every hole into the component's own frame. If no such sketch exists, one
 * is created on the component's front reference plane. If the sketch's holes differ from the new
 * set, its contours are deleted and the holes are drawn again. Creating and updating both edit the
 * part in place inside the assembly, return to the assembly, and then save the component model.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwFootprintHolesType
    {
        private const int EpsilonInt = 10;
        private const double EpsilonAngle = 0.01;
        /// <summary>
        /// Resolved document of the component. Its features are searched for the sketch, and it is
        /// saved after each edit.
        /// </summary>
        private ModelDoc2 componentModel;

        /// <summary>
        /// Set to true only when the constructor creates or rebuilds the sketch. It stays false
        /// when the existing sketch already matches.
        /// </summary>
        public bool FootprintSketchChanged { get; private set; }

        public SwFootprintHolesType(AssemblyDoc assembly, ISwComponentProxy swcomponent, IEnumerable<BoardHole> holesSet)
        {
            componentModel = SwComponents.EnsureComponentResolved(swcomponent.Instance, true);

            // The name "Footprint" is exact and is the one CreateFootprintSketch assigns. A sketch
            // under any other name is not found, so a new one is created.
            var footprintSketch = SwDocFeatures.GetDocumentFeatures(componentModel).FirstOrDefault(f => f.Name == "Footprint");
            var componentTransform = new SwComponent2DTransform(((double[])swcomponent.Instance.Transform.ArrayData));
            // Built once as a list so that the comparison and the insertion see the same local
            // holes.
            var localholes = holesSet.Select(h => TransformToLocal(h, componentTransform)).ToList();
            SwHostingService.ExecuteWithoutSwGraphicsUpdate(() =>
            {
                if (footprintSketch == null)
                {
                    CreateFootprintSketch(localholes, swcomponent.Instance, assembly);
                    FootprintSketchChanged = true;
                }
                else if (!IsFootprintEqual(footprintSketch, localholes))
                {
                    UpdateFootprintSketch(footprintSketch, localholes, swcomponent.Instance, assembly);
                    FootprintSketchChanged = true;
                }
            }, assembly as ModelDoc2);
        }

        /// <summary>
        /// Returns false when the counts differ or when any sketch hole finds no hole in the list
        /// with equal placement and shape. Matching is not one-to-one, so one list hole may satisfy
        /// several sketch holes.
        /// </summary>
        private static bool IsFootprintEqual(Feature footprintSketch, List<BoardHole> holes)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var sketchHoles = SwShapeFactory.GetReferencedSketchHoles((Sketch)footprintSketch.GetSpecificFeature());
                if (sketchHoles.Count != holes.Count)
                    return false;

                foreach (var hole in sketchHoles)
                {
                    if (holes.FirstOrDefault(h => AreHolesGeometryEqual(hole, h)) == null)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Both placement and shape must agree. A hole moved to the same spot with a new shape
        /// still counts as a change.
        /// </summary>
        private static bool AreHolesGeometryEqual(BoardHole hole1, BoardHole hole2)
        {
            return ChangeDetectionHelper.AreHolesPlacementEqual(hole1, hole2) &&
                   ChangeDetectionHelper.AreHolesShapeEqual(hole1, hole2);
        }

        private void UpdateFootprintSketch(Feature footprintSketch, List<BoardHole> holes, Component2 swcomponent, AssemblyDoc assembly)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var assemblyModelDoc = assembly as ModelDoc2;
                // Selection names use the assembly title without its extension. For example,
                // component "U1-1" in "Board.SLDASM" is selected as "U1-1@Board".
                var assemblyName = Path.GetFileNameWithoutExtension(assemblyModelDoc.GetTitle());
                var componentName = swcomponent.Name2 + "@" + assemblyName;

                assemblyModelDoc.Extension.SelectByID2(componentName, "COMPONENT", 0, 0, 0, false, 0, null, 0);

                var result = 0;
                // Puts the assembly into in-context editing of the selected component, so the
                // following sketch selection and edit act on the part.
                assembly.EditPart2(true, true, ref result);
                assemblyModelDoc.ClearSelection2(true);


                // The sketch is addressed through the component path, for example
                // "Footprint@U1-1@Board".
                var footprintSketchName = footprintSketch.Name + "@" + componentName;
                assemblyModelDoc.Extension.SelectByID2(footprintSketchName, "SKETCH", 0, 0, 0, false, 0, null, 0);
                assemblyModelDoc.EditSketch();
                SwSketchFactory.ExecuteSketchAction(() =>
                {
                    var sketchManager = assemblyModelDoc.SketchManager;
                    var sketch = sketchManager.ActiveSketch;
                    var contours = (object[])sketch.GetSketchContours();
                    // A sketch with no contours has no old geometry to delete, so the holes are
                    // inserted directly.
                    if (contours != null)
                    {
                        // Each contour is added to the selection with append set to true, so one
                        // EditDelete removes all the old geometry before the new holes are
                        // inserted.
                        foreach (ISketchContour c in contours)
                            c.Select(true, 1);

                        assemblyModelDoc.EditDelete();
                        assemblyModelDoc.ClearSelection2(true);
                    }
                    foreach (var hole in holes)
                        SwSketchFactory.InsertHole(hole, sketchManager);
                }, string.Empty, assemblyModelDoc, false, true);
                // Leaves part editing before the component model is saved. The save writes the
                // changed sketch into the part document.
                assembly.EditAssembly();
                this.componentModel.Save2(true);
            }
        }

        /// <summary>
        /// Walks the component's feature tree in order and returns the name of the first reference
        /// plane whose name contains "Front", with case counting. Returns null when there is none,
        /// which makes CreateFootprintSketch throw.
        /// </summary>
        private string SearchFrontRefPlaneName(Component2 swcomponent)
        {
            var feature = (Feature)swcomponent.FirstFeature();
            while (feature != null)
            {
                if (feature.GetTypeName2() == "RefPlane")
                {
                    var refPlane = feature.GetSpecificFeature2() as IRefPlane;
                    if (refPlane != null)
                    {
                        var name = feature.Name;
                        if (name.Contains("Front"))
                        {
                            return name;
                        }
                    }
                }
                feature = (Feature)feature.GetNextFeature();
            }
            return null;
        }

        private void CreateFootprintSketch(List<BoardHole> holes, Component2 swcomponent, AssemblyDoc assembly)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var frontRefPlaneName = SearchFrontRefPlaneName(swcomponent);
                if (frontRefPlaneName == null)
                {
                    throw new InformationMessageException("Front reference plane not found - can't create footprint sketch");
                }
                var assemblyModelDoc = assembly as ModelDoc2;
                var assemblyName = Path.GetFileNameWithoutExtension(assemblyModelDoc.GetTitle());
                var componentName = swcomponent.Name2 + "@" + assemblyName;
                assemblyModelDoc.Extension.SelectByID2(componentName, "COMPONENT", 0, 0, 0, false, 0, null, 0);
                var result = 0;
                assembly.EditPart2(true, true, ref result);
                assemblyModelDoc.ClearSelection2(true);
                var planeName = frontRefPlaneName + "@" + componentName;
                assemblyModelDoc.ClearSelection2(true);
                // The selection was just cleared, so only the plane is selected, and InsertSketch
                // opens the new sketch on it.
                assemblyModelDoc.Extension.SelectByID2(planeName, "PLANE", 0, 0, 0, true, 0, null, 0);
                var sketchManager = assemblyModelDoc.SketchManager;
                sketchManager.InsertSketch(true);
                var sketch = sketchManager.ActiveSketch;
                SwSketchFactory.ExecuteSketchAction(() =>
                {
                    foreach (var hole in holes)
                        SwSketchFactory.InsertHole(hole, sketchManager);
                }, sketch, assemblyModelDoc, false, true);

                ((Feature)sketch).Name = "Footprint";
                // The second InsertSketch call closes the sketch after it has been renamed
                // "Footprint", so later runs find it. BlankSketch then hides it in the view.
                sketchManager.InsertSketch(true);
                assemblyModelDoc.BlankSketch();
                assembly.EditAssembly();
                componentModel.Save2(true);
            }
        }

        /// <summary>
        /// Works on a clone of the source hole. The position is converted to SolidWorks units for
        /// the transform and back to PCB units, and Z is set to 0. The component's rotation is
        /// subtracted in degrees: a hole at 90° on a component turned 30° ends at 60°.
        /// </summary>
        private BoardHole TransformToLocal(BoardHole sourceHole, SwComponent2DTransform transform2d)
        {
            var hole = (BoardHole)sourceHole.Clone();
            var x = SwUnitConverter.PcbToSw(hole.Location.X);
            var y = SwUnitConverter.PcbToSw(hole.Location.Y);
            var pt = transform2d.WorldToLocal(new[] { x, y });
            hole.Location = new BoardPoint(SwUnitConverter.SwToPcb(pt[0]), SwUnitConverter.SwToPcb(pt[1]), 0);
            hole.Rotation -= MathUtilities.RadiansToDegrees(transform2d.Rotation);
            return hole;
        }
    }

}
