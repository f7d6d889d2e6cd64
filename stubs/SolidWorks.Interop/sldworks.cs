// Stand-in for the SolidWorks interop namespace SolidWorks.Interop.sldworks: plain types written from the add-in's calls; the CAD host cannot be had.
using System;
using System.Collections.Generic;

namespace SolidWorks.Interop.sldworks
{
    public interface AssemblyDoc
    {
        /// <summary>Raised after the user changes the selection in the assembly.</summary>
        event SldWorksNotifyHandler UserSelectionPostNotify;

        /// <summary>Raised after components are moved; components holds the moved Component2 objects.</summary>
        event ComponentMoveNotifyHandler ComponentMoveNotify;

        bool ReorganizeComponents(object p0, object p1);

        bool TryFindBoardOutlinePart(out object p0, out object p1);

        object GetComponents(bool toplevelOnly);

        Component2 AddComponent5(string compName, int configOption, string newConfigName, bool useConfigForPartReferences, string existingConfigName, double x, double y, double z);

        object[] AddComponents3(object names, object transforms, object coordinateSystemNames);

        object AddMate5(int mateTypeFromEnum, int alignFromEnum, bool flip, double distance, double distanceAbsUpperLimit, double distanceAbsLowerLimit, double gearRatioNumerator, double gearRatioDenominator, double angle, double angleAbsUpperLimit, double angleAbsLowerLimit, bool forPositioningOnly, bool lockRotation, int widthMateOption, out int errorStatus);

        bool CompConfigProperties4(int suppression, int solving, bool visibility, bool featureDetails, string configName, bool excludeFromBOM);

        object CreateMate(object mateData);

        object CreateMateData(int type);

        int DeleteSelections(int options);

        void EditAssembly();

        void EditPart();

        int EditPart2(bool silent, bool allowReadOnly, ref int information);

        void EditRebuild();

        void FixComponent();

        void UnfixComponent();

        void ForceRebuild();

        bool ForceRebuild2(bool topOnly);

        Component2 GetEditTargetComponent();

        SolidWorks.Interop.SWRoutingLib.IRouteManager GetRouteManager();

        int InsertNewVirtualAssembly(out Component2 component);

        int InsertNewVirtualPart(object plane, out Component2 component);

        bool ReplaceComponents2(string fileName, string configName, bool replaceAllInstance, int useConfigChoice, bool reattachMates);
    }

    public interface AttributeDef
    {
        bool AddParameter(string name, int type, double defaultValue, int options);

        bool Register();

        Attribute CreateInstance5(object ownerDoc, object ownerEntity, string name, int options, int configurationOption);
    }

    public interface Body2
    {
        string Name { get; set; }

        double[] MaterialPropertyValues { get; set; }

        object MaterialPropertyValues2 { get; set; }

        bool ApplyTransform(MathTransform transform);

        Body2 Copy();

        int Display3(object part, int color, int option);

        bool Hide(object part);

        object GetBodyBox();

        object[] GetEdges();

        object[] GetFaces();

        object[] GetFeatures();

        dynamic GetVertices();

        bool Select2(bool append, object data);

        int SetMaterialProperty(string configName, string database, string materialName);
    }

    public interface Component2
    {
        bool Select(bool append);

        ModelDoc2 EnsureComponentResolved(bool p0);

        object GetBodies2(int bodyType);

        MathTransform Transform { get; }

        string Name { get; set; }

        string Name2 { get; set; }

        string ComponentReference { get; set; }

        string ReferencedConfiguration { get; set; }

        MathTransform Transform2 { get; set; }

        Feature FirstFeature();

        object GetBodies3(int bodyType, out object bodiesInfo);

        object GetChildren();

        int GetID();

        object GetMates();

        object GetModelDoc();

        object GetModelDoc2();

        ModelDoc2 IGetModelDoc();

        Component2 GetParent();

        string GetPathName();

        string GetSelectByIDString();

        int GetSuppression();

        int GetSuppression2();

        int SetSuppression(int state);

        int SetSuppression2(int state);

        bool IsEnvelope();

        bool IsFixed();

        bool IsSuppressed();

        bool SaveVirtualComponent(string newName);

        bool Select3(bool append, object data);

        bool Select4(bool append, object data, bool showPopup);
    }

    public interface Curve
    {
        object CircleParams { get; }

        Curve CreateTrimmedCurve2(double x1, double y1, double z1, double x2, double y2, double z2);

        object Evaluate2(double parameter, int numberOfDerivatives);

        SplineParamData GetBCurveParams5(bool wantCubic, bool wantNRational, bool forceNonPeriodic, bool isClosed);

        double[] GetClosestPointOn(double x, double y, double z);

        object GetEllipseParams();

        PCurveParamData GetPCurveParams2();

        bool IsBcurve();

        bool IsCircle();

        bool IsLine();
    }

    public interface CurveParamData
    {
        int CurveType { get; }

        bool Sense { get; }

        object CurveTag { get; }

        object EndPoint { get; }

        object StartPoint { get; }
    }

    public interface Edge : Entity
    {
        bool EdgeInFaceSense(Face2 face);

        object Evaluate2(double parameter, int numberOfDerivatives);

        Curve GetCurve();

        Curve IGetCurve();

        object GetCurveParams2();

        CurveParamData GetCurveParams3();

        Vertex GetStartVertex();

        Vertex GetEndVertex();

        Vertex IGetStartVertex();

        Vertex IGetEndVertex();
    }

    public interface Entity
    {
        bool Select(bool append);

        object FindAttribute(object attributeDef, int whichOne);

        object GetComponent();

        bool Select2(bool append, int mark);

        bool Select4(bool append, object data);
    }

    public interface Face2 : Entity
    {
        System.Collections.ICollection Check { get; }

        double[] MaterialPropertyValues { get; set; }

        double[] Normal { get; }

        double GetArea();

        double[] GetBox();

        object[] GetEdges();

        int GetShellType();
    }

    public interface Feature : Entity
    {
        Body2 GetBody();

        dynamic GetMaterialPropertyValues();

        void DeleteTopBottomFaceAttributesFromFeature();

        string Name { get; set; }

        string Description { get; set; }

        object GetChildren();

        dynamic GetDefinition();

        int GetErrorCode();

        int GetErrorCode2(out bool isWarning);

        object GetFaces();

        Feature GetFirstSubFeature();

        Feature IGetFirstSubFeature();

        int GetID();

        double[] GetMaterialPropertyValues2(int configOption, object configNames);

        string GetNameForSelection(out string featureTypeName);

        Feature GetNextFeature();

        Feature GetNextSubFeature();

        Feature GetOwnerFeature();

        object[] GetParents();

        object GetSpecificFeature();

        Sketch GetSpecificFeature2();

        string GetTypeName();

        string GetTypeName2();

        bool IsRolledBack();

        bool IsSuppressed();

        bool ModifyDefinition(object definition, object topDoc, object component);

        bool Select(bool append);

        bool SetMaterialPropertyValues(object materialPropertyValues);

        int SetSuppression(int suppressState);

        bool SetSuppression2(int suppressState, int config, object configNames);
    }

    public interface ICommandGroup
    {
        /// <summary>The host's command ID for each item index returned by AddCommandItem2.</summary>
        int[] CommandID { get; }

        bool HasToolbar { get; set; }

        bool HasMenu { get; set; }

        int AddCommandItem2(string name, int position, string hintString, string toolTip, int imageListIndex, string callbackFunction, string enableMethod, int userId, int menuTbOption);

        bool Activate();
    }

    public interface ICommandManager
    {
        bool GetGroupDataFromRegistry(int userId, out object idList);

        ICommandGroup CreateCommandGroup2(int userId, string title, string toolTip, string hint, int position, bool ignorePreviousVersion, ref int errors);

        bool RemoveCommandGroup(int userId);

        ICommandTab GetCommandTab(int documentType, string title);

        ICommandTab AddCommandTab(int documentType, string title);

        bool RemoveCommandTab(ICommandTab tab);
    }

    public interface ICommandTab
    {
        ICommandTabBox AddCommandTabBox();
    }

    public interface ICommandTabBox
    {
        bool AddCommands(int[] commandIds, int[] textTypes);
    }

    public interface IMathPoint
    {
        double[] ArrayData { get; set; }

        double Get2dLineLength(IMathPoint other);

        IMathPoint MultiplyTransform(MathTransform transform);
    }

    public interface IModelDoc2
    {
        bool ForceRebuild3(bool topOnly);

        ModelDocExtension Extension { get; }

        /// <summary>The document type (swDocumentTypes_e).</summary>
        new int GetType();
    }

    public interface ISketch
    {
        bool Select(bool append);

        MathTransform ModelToSketchTransform { get; set; }

        object[] GetSketchSegments();
    }

    public interface ISketchContour
    {
        bool Select(bool append, int mark);

        bool Select(bool append);

        object[] GetEdges();

        object[] GetSketchSegments();

        int GetSketchSegmentsCount();

        bool Select2(bool append, object data);
    }

    public interface ISketchLine
    {
        double Angle { get; }

        SketchPoint GetStartPoint2();

        SketchPoint GetEndPoint2();

        SketchPoint IGetStartPoint2();

        SketchPoint IGetEndPoint2();
    }

    public interface ISketchPoint
    {
        bool Select(bool append);

        double X { get; set; }

        double Y { get; set; }

        double Z { get; set; }
    }

    public interface ISketchSegment
    {
        bool Select(bool append);

        /// <summary>The segment kind (swSketchSegments_e).</summary>
        new int GetType();

        SketchSlot GetSketchSlot();

        Curve IGetCurve();

        int IGetID();
    }

    public interface Loop2
    {
        EnumEdges EnumEdges();

        object[] GetEdges();

        Face2 GetFace();

        object GetNext();

        bool IsOuter();
    }

    public interface Mate2
    {
        int Type { get; }

        int GetMateEntityCount();

        MateEntity2 MateEntity(int index);
    }

    public interface MateEntity2
    {
        Component2 ReferenceComponent { get; }

        object Reference { get; }
    }

    /// <summary>An open document: part or assembly.</summary>
    public interface ModelDoc2 : IModelDoc2
    {
        bool IsRegionEntity();

        bool SelectByRay(object p0, int p1);

        object SetDocumentCustomProperty(object p0, object p1);

        ModelDocExtension Extension { get; }

        SketchManager SketchManager { get; }

        FeatureManager FeatureManager { get; }

        ConfigurationManager ConfigurationManager { get; }

        SelectionMgr ISelectionManager { get; }

        SelectionMgr SelectionManager { get; }

        ModelView IActiveView { get; }

        double[] MaterialPropertyValues { get; set; }

        bool Visible { get; set; }

        string GetTitle();

        string GetPathName();

        int GetType();

        bool IsOpenedReadOnly();

        bool SetReadOnlyState(bool setReadOnly);

        Feature FirstFeature();

        object GetActiveSketch2();

        ModelView GetFirstModelView();

        int GetConfigurationCount();

        object GetConfigurationNames();

        object IGetConfigurationByName(string name);

        bool ShowConfiguration(string name);

        bool ShowConfiguration2(string name);

        object GetUserUnit(int unitType);

        void ClearSelection();

        void ClearSelection2(bool bAlwaysDeselectBeforeSelect);

        bool DeleteSelection(bool confirm);

        void EditDelete();

        bool EditRebuild3();

        bool ForceRebuild3(bool topOnly);

        bool Rebuild(int options);

        void EditSketch();

        bool EditSuppress2();

        bool EditUnsuppress2();

        void BlankRefGeom();

        void BlankSketch();

        int DeriveSketch();

        int UnderiveSketch();

        void GraphicsRedraw();

        void ViewZoomtofit2();

        void ViewZoomToSelection();

        bool InsertSheetMetalUnfold();

        bool InsertSplitLineProject(bool reverse, bool singleDirection);

        bool SkToolsAutoConstr();

        void SketchAddConstraints(string idStr);

        int Save();

        int Save2(bool silent);

        bool Save3(int options, ref int errors, ref int warnings);

        bool SaveAs(string newName);
    }

    public interface ConfigurationManager
    {
        Configuration ActiveConfiguration { get; }
    }

    public interface Configuration
    {
        string Name { get; set; }
    }

    public interface SelectionMgr
    {
        SelectData CreateSelectData();

        bool AddSelectionListObject(object p0, object p1);

        int GetSelectedObjectCount();

        int GetSelectedObjectCount2(int p0);

        object GetSelectedObjectType3(object p0, int p1);

        void ResumeSelectionList();

        void SuspendSelectionList();

        dynamic GetSelectedObject6(int index, int mark);
    }

    public interface OneBendFeatureData
    {
        object FlatPatternSketchSegments2 { get; }
    }

    public interface PartDoc
    {
        double[] MaterialPropertyValues { get; set; }

        object[] GetBodies2(int bodyType, bool visibleOnly);

        object GetPartBox(bool asRawData);

        void SetMaterialPropertyName2(string configName, string database, string name);
    }

    public interface RefPlane
    {
        double[] GetRefPlaneParams();
    }

    public interface RefPlaneFeatureData
    {
        double Distance { get; set; }

        bool ReverseDirection { get; }

        void AccessSelections(object p0, object p1);
    }

    public interface Sketch : ISketch
    {
        string Name { get; set; }

        SketchRelationManager RelationManager { get; }

        object GetReferenceEntity(ref int entityType);

        object[] GetSketchContours();

        object GetSketchPoints2();

        object GetSketchReferencePlane();

        dynamic GetSketchRegions();

        bool IsDerived();
    }

    public interface SketchRelationManager
    {
        void DeleteAllRelations();
    }

    public interface SketchContour : ISketchContour
    {
        bool IsClosed();
    }

    public interface SketchLine : ISketchLine, SketchSegment
    {
    }

    public interface SketchPoint : ISketchPoint
    {
        int Status { get; }

        int Type { get; }

        double Get2dLineLength(SketchPoint other);

        object GetID();

        object GetRelations();

        int GetRelationsCount();

        int IGetID();
    }

    public interface SketchRegion
    {
        Sketch Sketch { get; }

        bool Select(bool append, object data);

        Loop2 GetFirstLoop();
    }

    public interface SketchSegment : ISketchSegment
    {
        bool ConstructionGeometry { get; set; }

        Curve GetCurve();

        double GetLength();

        object GetSketch();

        bool IsBendLine();

        bool Select2(bool append, int mark);
    }

    public interface SketchSlot
    {
        SketchPoint GetCenterPointHandle();

        double Length { get; }

        double Width { get; }
    }

    public interface SketchSpline
    {
        int GetPointCount();

        object[] GetPoints2();

        object GetSplineHandles();
    }

    public interface Vertex : Entity
    {
        object[] GetEdges();

        double[] GetPoint();
    }

    public interface WizardHoleFeatureData2
    {
        object GetSketchPoints();

        /// <summary>The hole's diameter in meters.</summary>
        double HoleDiameter { get; set; }
    }

    public interface Attribute
    {
        string GetName();

        bool Delete(bool recordAttribute);

        dynamic GetDefinition();

        bool GetEntityState(int whichState);

        Parameter GetParameter(string name);

        Parameter IGetParameter(string name);
    }

    public interface Parameter
    {
        double GetDoubleValue();

        bool SetDoubleValue(double value);

        bool SetStringValue(string value);

        string GetStringValue();
    }

    public delegate int CommandCloseNotifyHandler(int command, int reason);

    public delegate int SldWorksNotifyHandler();

    public delegate int FileOpenPostNotifyHandler(string fileName);

    public delegate int ComponentMoveNotifyHandler(ref object components);

    /// <summary>The host application.</summary>
    public interface SldWorks
    {
        event CommandCloseNotifyHandler CommandCloseNotify;

        event SldWorksNotifyHandler DestroyNotify;

        event SldWorksNotifyHandler OnIdleNotify;

        event SldWorksNotifyHandler ActiveDocChangeNotify;

        event FileOpenPostNotifyHandler FileOpenPostNotify;

        object ActiveDoc { get; }

        bool Visible { get; set; }

        bool UserControlBackground { get; set; }

        ICommandManager GetCommandManager(int cookie);

        bool SetAddinCallbackInfo2(long moduleHandle, object addinCallbacks, int cookie);

        string RevisionNumber();

        void GetBuildNumbers2(out string majorVersion, out string subVersion, out string buildNumber);

        string GetExecutablePath();

        int LoadAddIn(string fileName);

        IFrame Frame();

        TaskpaneView CreateTaskpaneView3(object bitmaps, string toolTip);

        bool RunCommand(int command, string newTitle);

        int GetDocumentCount();

        object GetDocuments();

        object GetOpenDocumentByName(string documentName);

        object ActivateDoc3(string name, bool useUserPreferences, int option, ref int errors);

        void DocumentVisible(bool visible, int type);

        ModelDoc2 OpenDoc6(string fileName, int type, int options, string configuration, ref int errors, ref int warnings);

        ModelDoc2 LoadFile4(string fileName, string argString, object importData, ref int errors);

        void CloseDoc(string name);

        void QuitDoc(string name);

        object NewAssembly();

        object NewPart();

        object NewDocument(string templateName, int paperSize, double width, double height);

        object GetMathUtility();

        object GetModeler();

        object DefineAttribute(string name);

        bool GetUserPreferenceToggle(int userPreferenceToggle);

        void SetUserPreferenceToggle(int userPreferenceToggle, bool onFlag);

        double GetUserPreferenceDoubleValue(int userPreferenceValue);

        bool SetUserPreferenceDoubleValue(int userPreferenceValue, double value);

        string GetUserPreferenceStringValue(int userPreference);

        int GetUserPreferenceIntegerValue(int userPreferenceValue);

        bool SetUserPreferenceIntegerValue(int userPreferenceValue, int value);
    }

    public interface IFrame
    {
        long GetHWndx64();
    }

    public interface TaskpaneView
    {
        object AddControl(string progId, string licenseKey);

        bool DeleteView();
    }

    public interface MathUtility
    {
        MathTransform CreateTransform(object arrayData);

        object CreateVector(object arrayData);

        IMathPoint CreatePoint(object arrayData);
    }

    public interface MathTransform
    {
        double[] ArrayData { get; set; }

        MathTransform Inverse();

        MathTransform Multiply(MathTransform other);
    }

    public interface Modeler
    {
        Surface CreatePlanarSurface2(object rootPoint, object normal, object vRef);

        Body2 CreateExtrudedBody(Body2 sheetBody, MathVector direction, double depth);

        object CreateLine(object rootPoint, object direction);

        object CreateArc(object center, object axis, double radius, object startPoint, object endPoint);

        Curve CreateEllipse(object center, double majorRadius, double minorRadius, object majorAxis, object minorAxis);

        object CreateBsplineCurve(object props, object knots, object ctrlPtCoords);
    }

    public interface ModelView
    {
        bool EnableGraphicsUpdate { get; set; }

        long GetViewHWndx64();
    }

    /// <summary>Reads the custom property manager of a configuration: ext.CustomPropertyManager[configName].</summary>
    public interface CustomPropertyManagerIndexer
    {
        CustomPropertyManager this[string configName] { get; }
    }

    public interface CustomPropertyManager
    {
        void Set(object p0, object p1);

        int GetAll3(ref object names, ref object types, ref object values, ref object resolved, ref object linkToProperty);

        int Count { get; }

        void Delete(object p0);

        object[] GetNames();

        string Get(string fieldName);

        int Add2(string fieldName, int fieldType, string fieldValue);

        int Set2(string fieldName, string fieldValue);

        int Delete2(string fieldName);
    }

    public interface ModelDocExtension
    {
        /// <summary>The custom properties of the named configuration ("" for the document's own).</summary>
        CustomPropertyManager this[string configName] { get; }

        bool AddDecal(object p0, out int p1);

        bool SelectByID(object p0, string p1, int p2, int p3, int p4, bool p5, int p6, object p7);

        Decal CreateDecal();

        CustomPropertyManagerIndexer CustomPropertyManager { get; }

        IAdvancedSaveAsOptions GetAdvancedSaveAsOptions(int p0);

        object GetDecals();

        object GetLastFeatureAdded();

        object GetObjectByPersistReference3(object persistId, out int errorCode);

        byte[] GetPersistReference3(object p0);

        bool SaveAs3(object p0, int p1, int p2, object p3, object p4, ref int p5, ref int p6);

        object SetUserPreferenceToggle(int p0, int p1, bool p2);

        void DeleteAllDecals();

        void DeleteDecal(object p0, bool p1);

        void HideDecal(object p0, bool p1);

        void MoveOrCopy(bool p0, int p1, bool p2, object p3, object p4, int p5, object p6, object p7, int p8);

        void Rebuild(int p0);

        void ReorderFeature(object p0, object p1, int p2);

        void RotateOrCopy(bool p0, int p1, bool p2, object p3, object p4, int p5, int p6, int p7, int p8, object p9);

        bool SaveAs(string name, int version, int options, object exportData, ref int errors, ref int warnings);

        bool DeleteSelection2(int deleteOptions);

        bool SelectByID2(string name, string type, double x, double y, double z, bool append, int mark, object callout, int selectOption);

        bool SelectByRay(double pointX, double pointY, double pointZ, double vectorX, double vectorY, double vectorZ, double radius, int typeWanted, bool append, int mark, int option);

        CustomPropertyManager get_CustomPropertyManager(string configName);
    }

    /// <summary>The parameters of a parametric curve: GetSegments hands out the segment data as one double array.</summary>
    public interface PCurveParamData
    {
        bool GetSegments(out object segments);
    }

    /// <summary>Walks the edges of a loop: Next hands out up to celt edges and sets how many it fetched (0 at the end).</summary>
    public interface EnumEdges
    {
        void Next(int celt, out Edge rgelt, ref int pceltFetched);
    }

    public interface SketchManager
    {
        SketchPoint CreatePoint(object p0, object p1, object p2);

        SketchSegment CreateChamfer(int p0, double p1, double p2);

        SketchSegment CreateFillet(double p0, int p1);

        bool AutoInference { get; set; }

        bool AutoSolve { get; set; }

        bool DisplayWhenAdded { get; set; }

        object[] Create3PointCornerRectangle(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3);

        void CreateCenterLine(object p0, object p1, int p2, object p3, object p4, int p5);

        void SketchUseEdge2(bool p0);

        void InsertSketch(bool updateEditRebuild);

        Sketch ActiveSketch { get; }

        bool AddToDB { get; set; }

        SketchSlot CreateSketchSlot(int slotCreationType, int slotLengthType, double width, double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3, int centerArcDirection, bool addDimension);

        object Create3PointCenterRectangle(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3);

        SketchSegment CreateLine(double x1, double y1, double z1, double x2, double y2, double z2);

        SketchSegment CreateArc(double xc, double yc, double zc, double x1, double y1, double z1, double x2, double y2, double z2, short direction);

        SketchSegment CreateCircleByRadius(double xc, double yc, double zc, double radius);

        SketchSegment CreateParabola(double xFocus, double yFocus, double zFocus, double xApex, double yApex, double zApex, double x1, double y1, double z1, double x2, double y2, double z2);

        SketchSegment CreateEllipse(double xc, double yc, double zc, double xMajor, double yMajor, double zMajor, double xMinor, double yMinor, double zMinor);

        SketchSegment CreateEllipticalArc(double xc, double yc, double zc, double xMajor, double yMajor, double zMajor, double xMinor, double yMinor, double zMinor, double x1, double y1, double z1, double x2, double y2, double z2, short direction);

        SplineParamData CreateSplineParamData();

        object CreateSplinesByEqnParams2(SplineParamData paramData);
    }

    public interface ISldWorks
    {
    }

    public interface MathVector
    {
    }

    public interface FeatureManager
    {
        CustomBendAllowance CreateCustomBendAllowance();

        Feature InsertSheetMetal3dBend(double p0, bool p1, object p2, object p3, int p4, object p5);

        bool EnableFeatureTreeWindow { get; set; }

        bool EditRollback(int p0, object p1);

        Feature FeatureCut3(bool p0, bool p1, object p2, int p3, int p4, object p5, object p6, bool p7, bool p8, bool p9, bool p10, int p11, int p12, bool p13, bool p14, bool p15, bool p16, bool p17, bool p18, bool p19, bool p20, bool p21, bool p22, int p23, object p24, bool p25);

        object FeatureExtrusion2(bool p0, object p1, bool p2, int p3, int p4, double p5, double p6, bool p7, bool p8, bool p9, bool p10, double p11, double p12, bool p13, bool p14, bool p15, bool p16, bool p17, bool p18, bool p19, int p20, object p21, bool p22);

        Feature FeatureExtrusion3(bool p0, bool p1, bool p2, int p3, int p4, object p5, int p6, bool p7, bool p8, bool p9, bool p10, int p11, int p12, bool p13, bool p14, bool p15, bool p16, object p17, bool p18, bool p19, int p20, double p21, object p22);

        object FeatureRevolve2(bool p0, bool p1, bool p2, bool p3, bool p4, bool p5, int p6, int p7, object p8, int p9, bool p10, bool p11, int p12, int p13, int p14, int p15, int p16, bool p17, bool p18, bool p19);

        object GetFlatPatternFolder();

        bool InsertConvertToSheetMetal2(double p0, bool p1, bool p2, double p3, double p4, int p5, double p6, double p7, double p8, bool p9);

        Feature InsertCoordinateSystem(bool p0, object p1, object p2);

        object InsertRefPlane(int p0, double p1, int p2, int p3, int p4, int p5);

        object InsertReferencePoint(int p0, int p1, int p2, int p3);

        void FeatureExtruRefSurface3(bool p0, bool p1, int p2, int p3, int p4, int p5, object p6, object p7, bool p8, bool p9, bool p10, bool p11, int p12, int p13, bool p14, bool p15, bool p16, bool p17, object p18, object p19, bool p20, bool p21);

        void HideBodies();

        void InsertConnectionPoint(int p0, int p1, bool p2, double p3, double p4, int p5, int p6, double p7, object p8, int p9, int p10, bool p11, string p12, string p13);

        bool EnableFeatureTree { get; set; }

        /// <summary>A hole wizard feature on the selected face or plane, at the selected point; null when it can not be made.</summary>
        Feature HoleWizard5(int genericHoleType, int standardIndex, int fastenerTypeIndex, string size, short endType, double diameter, double depth, double length,
            double value1, double value2, double value3, double value4, double value5, double value6, double value7, double value8, double value9, double value10,
            double value11, double value12, object threadClass, bool revDir, bool featureScope, bool autoSelect, bool assemblyFeatureScope, bool autoSelectComponents,
            bool propagateFeatureToParts);
    }

    public interface SplineParamData
    {
        bool GetControlPoints(out object p0);

        bool GetKnotPoints(out object p0);

        int Dimension { get; set; }

        object ControlPointsCount { get; set; }

        int Order { get; set; }

        object Periodic { get; set; }

        void SetControlPoints(object p0);

        void SetKnotPoints(object p0);
    }

    public interface Surface
    {
        Body2 CreateTrimmedSheet4(object p0, bool p1);
    }

}

namespace SolidWorks.Interop.sldworks
{
    public interface AngleMateFeatureData
    {
        bool FlipDimension { get; set; }

        bool IsAdvancedMate { get; set; }

        object Angle { get; set; }

        object EntitiesToMate { get; set; }

        object MateAlignment { get; set; }

        object ReferenceEntity { get; set; }
    }

    public interface Callout
    {
    }

    public interface CustomBendAllowance
    {
        double KFactor { get; set; }

        int Type { get; set; }
    }

    public interface DistanceMateFeatureData
    {
        bool FlipDimension { get; set; }

        double Distance { get; set; }

        int MateAlignment { get; set; }

        object EntitiesToMate { get; set; }
    }

    public interface ExtrudeFeatureData2
    {
        object[] Contours { get; }

        double FromOffsetDistance { get; set; }

        bool FromOffsetReverse { get; }

        double GetDepth(bool p0);

        void AccessSelections(object p0, object p1);

        void ReleaseSelectionAccess();

        void SetDepth(bool p0, object p1);
    }

    public interface Face
    {
        double[] Normal { get; }
    }

    public interface IAdvancedSaveAsOptions
    {
        object ConfigurationsToSave { get; set; }
    }

    public interface IChamferFeatureData2
    {
        object Edges { get; }

        double GetEdgeChamferDistance(int p0);

        void AccessSelections(object p0, object p1);

        void ReleaseSelectionAccess();
    }

    public interface IConnectionPointFeatureData
    {
        object Direction { get; }

        string ElectricalPinID { get; }

        object Location { get; }

        string Name2 { get; }

        string PortID { get; }

        double StubLength { get; }
    }

    public interface IFlatPatternFolder
    {
        object GetFlatPatterns();
    }

    public interface IRefPlane
    {
        double[] GetRefPlaneParams();
    }

    public interface ISimpleFilletFeatureData2
    {
        bool AsymmetricFillet { get; }

        int ConicTypeForCrossSectionProfile { get; }

        bool CurvatureContinuous { get; }

        bool EnablePartialEdgeParameters { get; }

        bool IsMultipleRadius { get; }

        int Type { get; }

        double DefaultRadius { get; }

        object Edges { get; }

        void AccessSelections(object p0, object p1);

        void ReleaseSelectionAccess();
    }

    public interface ISketchArc
    {
        SketchPoint IGetCenterPoint2();

        SketchPoint IGetEndPoint2();

        SketchPoint IGetStartPoint2();

        SketchPoint GetEndPoint2();

        SketchPoint GetStartPoint2();
    }

    public interface ISketchSpline
    {
        object[] GetPoints2();
    }

    public interface ISurfExtrudeFeatureData
    {
        bool BothDirections { get; }

        bool ReverseDirection { get; }
    }

    public interface ModelDoc
    {
        string GetTitle();
    }

    public interface Decal
    {
        int DecalID { get; }

        bool Hidden { get; set; }

        int MaskType { get; set; }
    }

    public interface SplineHandle
    {
        bool Editable { get; set; }
    }

    public interface RenderMaterial
    {
        bool AddEntity(object p0);

        bool FitHeight { get; set; }

        bool FitWidth { get; set; }

        bool FixedAspectRatio { get; set; }

        bool HeightMirror { get; set; }

        bool WidthMirror { get; set; }

        double Height { get; set; }

        double Width { get; set; }

        double XPosition { get; set; }

        double YPosition { get; set; }

        int MappingType { get; set; }

        int ProjectionReference { get; set; }

        string TextureFilename { get; set; }
    }

    public interface SelectData
    {
        int Mark { get; set; }
    }

    public interface SketchArc
    {
        int IsCircle();

        SketchPoint GetCenterPoint2();

        SketchPoint GetEndPoint2();

        double GetRadius();

        int GetRotationDir();

        SketchPoint GetStartPoint2();
    }

    public interface SketchRelation
    {
        object GetDefinitionEntities2();

        int GetEntitiesCount();

        object GetEntitiesType();

        int GetRelationType();
    }

    public interface SketchedBendFeatureData
    {
        bool ReverseDirection { get; set; }

        double BendAngle { get; set; }

        double BendRadius { get; set; }
    }

    public interface UserUnit
    {
        double GetConversionFactor();

        string GetUnitsString(bool p0);
    }

}
