/*
 * Finds, creates and mates coordinate systems that tie the board-region components of a rigid-flex
 * assembly to the board outline part. A region's coordinate system is looked up first by a parent
 * region-extrusion feature that carries the region's name. If that fails, it is looked up through
 * a named coordinate mate in the assembly's first group feature. Creation edits the outline
 * component in context, selects three split-line vertices with marks 1, 4 and 8 (swapped end for
 * end when the snapped-point test asks for it) and inserts the system. CreateCoordSystemMate then
 * joins two systems with a coordinate mate named from the region, which is the same name the mate
 * lookup searches for.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{

    #region Class CoordinateSystemHelper
	/// <summary> Помощник для работы с системами координат</summary>
    public static class CoordinateSystemHelper
    {
        #region Methods

		#region GetCoordinateSystemForRegion
		/// <summary>Получить систему координат для региона платы</summary>
		public static Feature GetCoordinateSystemForRegion(AssemblyDoc baseAssembly, ModelDoc2 modelDoc, string regionName)
        {
                    // A null model gives null; baseAssembly is only needed by the mate fallback.
                    if (modelDoc == null)
                        return null;

					// берем все системы координат в модели
                    var coordSystems = RigidFlexDocFeatures.GetCoordinateSystemFeatures(modelDoc);

                    foreach (var coordSystem in coordSystems)
                    {
                        // A null parents array is skipped, so a coordinate system without parents
                        // simply does not match.
                        var parents = coordSystem.GetParents();
						if (parents != null)
						{
							foreach(var p in parents)
							{
								// The first coordinate system with a region-extrusion parent named
								// regionName is returned, and later matches are never checked.
								var parentFeature = p as Feature;
						
								// Если имя совпадает - вернуем эту систему
								if (
									RigidFlexDocFeatures.IsRegionExtrusionFeature(parentFeature) 
									&& parentFeature.Name == regionName)
									return coordSystem;
							}
						}
                    }
                    
                    // не нашли совпадения, попробуем найти сопряжение 
                    return GetCoordinateSystemByMate(baseAssembly, modelDoc, regionName, coordSystems);
        }
		#endregion
		
		#region GetCoordinateSystemByMate
        /// <summary>
        /// The mate is found by the name GetComponentAssemblyMateName builds for the region, the
        /// same name CreateCoordSystemMate assigns to new mates. A precomputed coordinate-system
        /// list can be passed in to avoid collecting it again.
        /// </summary>
        private static Feature GetCoordinateSystemByMate(AssemblyDoc baseAssembly,
                    ModelDoc2 modelDoc
            , string regionName, IEnumerable<Feature> coordinateSystems = null)
        {
            var baseModel = (ModelDoc2)baseAssembly;
            if (baseModel == null || modelDoc == null)
                return null;

			// Берем все системы координат
            if (coordinateSystems == null)
                coordinateSystems = RigidFlexDocFeatures.GetCoordinateSystemFeatures(modelDoc); 

            // Only the first group feature of the assembly is searched for the mate; if there is
            // none, the lookup ends with null.
            var mateGroup = RigidFlexDocFeatures.GetGroupFeatures(baseModel).FirstOrDefault();
            if (mateGroup == null)
                return null;
            
            var mateName = RigidFlexDocFeatures.GetComponentAssemblyMateName(regionName);
            // A missing sub-feature gives null through the null-conditional operator, and the cast
            // of null leaves mate null.
            Mate2 mate = (Mate2)(SwDocFeatures.GetSubFeaturesByName(mateGroup, mateName).FirstOrDefault()?.GetSpecificFeature2());
            if (mate != null)
            {
                // перебираем все сущности сопряжения
                for (int i = 0; i < mate.GetMateEntityCount(); i++)
                {
                    var me = mate.MateEntity(i);
                    // Mate entities whose reference is not a Feature are skipped.
                    var feature = me.Reference as Feature;
                    
					// Найдем в этом сопряжении систему координат 
					if (feature != null)
                    {
						// Вернем её для данного компонента платы
                        var coordSys = feature;

                        // The method returns at the first Feature entity, with the model's
                        // coordinate system whose ID equals that reference's ID, or null if none
                        // matches. Later mate entities are not tried.
                        return coordinateSystems.FirstOrDefault(x => coordSys.GetID() == x.GetID());
                    }
                }
            }

            return null;
        }
		#endregion

		#region IsCSystemMustBeOnSecondSplitLinePoint
        /// <summary>Если СК не создалась на первой точке стыковочного контура, то требуется перевернуть точки для создания СК</summary>
        public static bool IsCSystemMustBeOnSecondSplitLinePoint(SwBoardContext boardContext,
                                                                        Vertex[] vertices, double[] snappedPoint1, double[] snappedPoint2)
        {
            // With fewer than four vertices the answer is no flip.
            if (vertices == null || vertices.Count() < 4) return false;

            var point0 = vertices[0];
            var point1 = vertices[1];
            var point2 = vertices[2];
            var point3 = vertices[3];

            double[] vertexPointStart1 = (double[])point0?.GetPoint();
            double[] vertexPointStart2 = (double[])point1?.GetPoint();
            double[] vertexPointEnd1 = (double[])point2?.GetPoint();
            double[] vertexPointEnd2 = (double[])point3?.GetPoint();

            // The second start and end vertices are preferred; the first ones are used only when
            // GetPoint on the second gives null.
            return IsCSystemMustBeOnSecondSplitLinePoint(vertexPointStart2 ?? vertexPointStart1, vertexPointEnd2 ?? vertexPointEnd1,
                snappedPoint1, snappedPoint2);
        }

        /// <summary>Если СК не создалась на первой точке стыковочного контура, то требуется перевернуть точки для создания СК</summary>
        public static bool IsCSystemMustBeOnSecondSplitLinePoint(
            double[] point11, double[] point12,
            double[] point21, double[] point22)
        {
            // A null point on either side means no flip.
            if (point11 == null || point12 == null
                || point21 == null || point22 == null) 
                return false;

            // Only X and Y are compared, because Z is set to zero, so points that differ only in
            // height count as the same.
            double[] point11xy = new[] { point11[0], point11[1], 0 };
            double[] point12xy = new[] { point12[0], point12[1], 0 };
            double[] point21xy = new[] { point21[0], point21[1], 0 };
            double[] point22xy = new[] { point22[0], point22[1], 0 };

            // The result is a flip only when the start points differ but the end points coincide.
            // Example: a split line from (0,0) to (5,0) against snapped points (3,0) and (5,0)
            // gives true. When both pairs are close, or both differ, the result is false.
            if (!SwMathExtenstions.SwPointsAreClose(point11xy, point21xy)
                && SwMathExtenstions.SwPointsAreClose(point12xy, point22xy))
            {
                return true;
            }
            return false;
        }
		#endregion
        
		#region CreateCoordSystemForOutlinePart
		/// <summary>Создать СК для контура регионов</summary>
        public static Feature CreateCoordSystemForOutlinePart(SwBoardContext boardContext, SplitLine splitLine, string regionName)
        {
            var assembly = boardContext.Assembly;
            var assemblyModel = (ModelDoc2)assembly;

			// Получим все вершины сплитлайна
			ModelDoc2 partModel;
			bool notFirstTime;
            // GetSplitLineVertices also returns the part model to edit and notFirstTime, which
            // chooses how the vertices are selected below.
            var vertices = SplitLineVerticesHelper.GetSplitLineVertices(boardContext, splitLine, regionName, out partModel, out notFirstTime);

            if (vertices == null || vertices.Count() < 4) return null; // не смогли взять все вершины

			// Точки на вершинах
            var point0 = vertices[0]; 	// SniffCreateCoordinateSystemCornerPoints
            var point1 = vertices[1]; 	// SniffCreateCoordinateSystemCornerPoints
            var point2 = vertices[2]; 	// SniffCreateCoordinateSystemCornerPoints
            var point3 = vertices[3]; 	// SniffCreateCoordinateSystemCornerPoints

			// Для текущего сплитлайна 
            var snappedPoints = boardContext.MultiRegionContext.SnappedSplitLines[splitLine];

			// Перевернуть сплитлайн, если надо
            if (IsCSystemMustBeOnSecondSplitLinePoint(boardContext, vertices, snappedPoints.Item1, snappedPoints.Item2))
            {
                // Swapping 1 with 3 and 0 with 2 exchanges the split line's start and end
                // vertices, so the selection below builds the system from the opposite end.
                MathUtilities.Swap(ref point1, ref point3);
                MathUtilities.Swap(ref point0, ref point2);
            }

            // Создаем СК для данной области
            // редактируем компонент
            assemblyModel.ClearSelection2(true);
            // The outline component must be selected so that EditPart2 knows which part to open in
            // context. A failed selection throws before any edit starts.
            if (!assemblyModel.Extension.SelectByID2(boardContext.BoardOutlineComponent.GetSelectByIDString(), "COMPONENT", 0, 0, 0,
                false, 0, null, 0))
            {
                throw new InformationMessageException("Could not edit part " + boardContext.BoardOutlineComponent.Name2);
            }

            int errors = 0;
            // The errors value is shown in the exception message as a swEditPartCommandStatus_e.
            var res = assembly.EditPart2(true, true, ref errors);

            if (res != (int)swEditPartCommandStatus_e.swEditPartSuccessful)
            {
                throw new InformationMessageException($"Could not edit part {boardContext.BoardOutlineComponent.Name2} ({(swEditPartCommandStatus_e)errors})");
            }

            // The component selection is cleared in both documents so that only the vertices
            // picked next feed InsertCoordinateSystem.
            assemblyModel.ClearSelection2(true);
            partModel.ClearSelection2(true);

            SelectionMgr selectionMgrPart = (SelectionMgr)partModel.SelectionManager;

            // каждый вызов AddSelectionListObject добавляет точку в список выбранных объектов
            // оставляем такую последовательность вершин 1->3->0 (2->...->1)
            bool res1;
            bool res2;
            bool res3;

            // AddSelectionListObject returns true on success, so each negated res flag is true on
            // failure. The vertex objects go straight into the part's selection list.
            if (!notFirstTime)
            {
                SelectData selData = selectionMgrPart.CreateSelectData();
                selData.Mark = 1;    // отметка точки начала координат
                res1 = !selectionMgrPart.AddSelectionListObject(point1, selData);

                selData = selectionMgrPart.CreateSelectData();
                selData.Mark = 4;    // отметка конечной точки
                res2 = !selectionMgrPart.AddSelectionListObject(point3, selData);

                selData = selectionMgrPart.CreateSelectData();
                selData.Mark = 8;    // отметка точки начала координат СК
                res3 = !selectionMgrPart.AddSelectionListObject(point0, selData);

            }
            else
            {

                // При повторном создании вершины выбираются 
                // по координатам с помощью метода SelectByID2

                var point1el = (double[])point1.GetPoint();
                var point3el = (double[])point3.GetPoint();
                var point0el = (double[])point0.GetPoint();

                // выбираем вершины
                res1 = !assemblyModel.Extension.SelectByID2("", "VERTEX", point1el[0], point1el[1],
                    point1el[2], false, 1, null, (int)swSelectOption_e.swSelectOptionDefault);

                // The first SelectByID2 call replaces the selection (append false) and the next
                // two append. Each uses the same mark as the first-time path, with coordinates
                // taken from the vertices' own points and selected through the assembly model.
                res2 = !assemblyModel.Extension.SelectByID2("", "VERTEX", point3el[0], point3el[1],
                    point3el[2], true, 4, null, (int)swSelectOption_e.swSelectOptionDefault);

                res3 = !assemblyModel.Extension.SelectByID2("", "VERTEX", point0el[0], point0el[1],
                    point0el[2], true, 8, null, (int)swSelectOption_e.swSelectOptionDefault);

                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Using new selection mode for vertices for split line between region'{splitLine.RightRegionName}' and '{splitLine.LeftRegionName}' to create coordinate system");
            }

            Feature coordSysFeat = null;
            // Any failed selection skips insertion: each failed vertex is logged, then a localized
            // warning is logged and coordSysFeat stays null.
            if (res1 || res2 || res3)
            {
                // проверяем только на ошибку!
                if (res1)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cannot select start bottom vertex for split line between region'{splitLine.RightRegionName}' and '{splitLine.LeftRegionName}' to create coordinate system");
                }
                if (res2)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cannot select end bottom vertex for split line between region'{splitLine.RightRegionName}' and '{splitLine.LeftRegionName}' to create coordinate system");
                }
                if (res3)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cannot select start top vertex for split line between region'{splitLine.RightRegionName}' and '{splitLine.LeftRegionName}' to create coordinate system");
                }
                
                MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageUnableCreateCoordSystem, regionName));
            }
            else
            {
                // вставляем систему координат
                try
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Trace($"Inserting cooredinate system for region'{regionName}'");
                    // The system is built from the current marked selection. An exception is
                    // logged and leaves coordSysFeat null.
                    coordSysFeat = partModel.FeatureManager.InsertCoordinateSystem(false, false, false);
                }
                catch
                {
                    MechatronicAddin.ErrorHandlingService.LogError($"Failed to insert coordinate system cause for region '{regionName}'");
                }
            }



            // закрываем редактирование компонента
            partModel.ClearSelection2(true);
            // Selections are cleared and in-context editing is closed whether or not insertion
            // succeeded.
            assemblyModel.ClearSelection2(true);

            // перестаем редактировать
            assembly.EditAssembly();

            // The result is null when selection or insertion failed.
            return coordSysFeat;
        }
		#endregion

		#region CreateCoordSystemMate
		/// <summary>Создать мейт между двумя СК</summary>
		public static Mate2 CreateCoordSystemMate(SwBoardContext boardContext, BoardRegion boardRegion,
                                                  Feature coordSystem1,
                                                  Component2 component1, Feature coordSystem2, Component2 component2)
        {
            // Both systems are required; a missing one throws instead of returning null.
            if (coordSystem1 == null || coordSystem2 == null) throw new InformationMessageException("Coordinate system is not defined");

            var assembly = boardContext.Assembly;
            var swModel = (ModelDoc2)assembly;

            // цепляем мейт к двум СК
            string coordSysSelectName1, coordSysSelectTypeName1;
            // Selection strings take the form name@component so that SelectByID2 on the assembly
            // can reach a feature inside a component. The type name comes from
            // GetNameForSelection.
            coordSysSelectName1 = coordSystem1.GetNameForSelection(out coordSysSelectTypeName1) + "@" +
                                  component1.GetSelectByIDString();

            string coordSysSelectName2, coordSysSelectTypeName2;

            coordSysSelectName2 = coordSystem2.GetNameForSelection(out coordSysSelectTypeName2) + "@" +
                                  component2.GetSelectByIDString();

            swModel.ClearSelection2(true);
            if (!swModel.Extension.SelectByID2(coordSysSelectName1, coordSysSelectTypeName1, 0, 0, 0, false, 0, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cannot select component '{component1.Name}' to create coordinate system mate");
                return null;
            }

            // The second selection appends, so both systems are selected when AddMate5 runs. A
            // failure at either step logs a warning and returns null without a mate.
            if (!swModel.Extension.SelectByID2(coordSysSelectName2, coordSysSelectTypeName2, 0, 0, 0, true, 0, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cannot select component '{component2.Name}' to create coordinate system mate");
                return null;
            }

            int errors;
            // A coordinate mate takes no distances or angles, so the numeric arguments are zero.
            // errors is not inspected; a mate that is not created comes back as null.
            var componentAssemblyMate = assembly.AddMate5(
                (int)swMateType_e.swMateCOORDINATE,
                -1,
                false,
                0, 0, 0, 0, 0, 0,
                0, 0, false, false, 0, out errors) as Mate2;
            
            // Naming the mate from the region name is what lets GetCoordinateSystemByMate find it
            // later.
            if (componentAssemblyMate!=null)
                ((Feature)componentAssemblyMate).Name = RigidFlexDocFeatures.GetComponentAssemblyMateName(boardRegion.Name);

            return componentAssemblyMate;
        }
        #endregion
        #endregion
    }
    #endregion
}
