/*
 * Wraps the SolidWorks application and several related COM objects in typed classes derived from
 * SolidSDKObject. Nearly every member forwards to UnsafeObject, the underlying COM interface, and
 * passes any returned COM object through CreateSolidObj, so callers work with SolidModelDoc,
 * SolidComponent and similar types. The Obj_ methods turn application notifications into this
 * class's C# events and return 0. Creating a new part or assembly can use a template path taken
 * from user preferences, and closes the new document again if its planes fail an orientation
 * check.
 */
using System.Collections.Generic;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using static Melnotro.Designer.Mechatronic.SWAddIn.SwHostingService;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using static Melnotro.Designer.Mechatronic.SWAddIn.MechatronicAddin;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
	public partial class SolidWorksApp : SolidSDKObject<SolidWorks.Interop.sldworks.SldWorks>
	{
        public const int SketchInference = 249;
        public const int LockRecentDocumentsList = 455;
        public const int SaveAssemblyAsPartOptions = 201;
        public const int ViewAnimationSpeed = 38;
        public const int SaveAsmAsPartExteriorComponents = 2;
        
        /// <summary>
        /// These repeat swconst enum values as int constants, which lets them serve as default
        /// parameter values in DocumentVisible and OpenDoc, where only compile-time constants are
        /// allowed.
        /// </summary>
        public const int DocPART = (int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART;
        public const int DocASM = (int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY;

        public const int OpenDocOptionsLoadLightweight = (int)SolidWorks.Interop.swconst.swOpenDocOptions_e.swOpenDocOptions_LoadLightweight;
        public const int OpenDocOptionsReadOnly = (int)SolidWorks.Interop.swconst.swOpenDocOptions_e.swOpenDocOptions_ReadOnly;
        public const int OpenDocOptionsSilent = (int)SolidWorks.Interop.swconst.swOpenDocOptions_e.swOpenDocOptions_Silent;
        public const int OpenDocOptionsLoadModel = (int)SolidWorks.Interop.swconst.swOpenDocOptions_e.swOpenDocOptions_LoadModel;

		public event SolidWorksAppEvents_FileOpenPostNotifyEventHandler FileOpenPostNotify;
		/// <summary>
		/// Handlers return int to match the notification signatures, but the Obj_ methods ignore
		/// what they return.
		/// </summary>
		public delegate int SolidWorksAppEvents_FileOpenPostNotifyEventHandler (string fileName);

		public event SolidWorksAppEvents_DestroyNotifyEventHandler DestroyNotify;
		public delegate int SolidWorksAppEvents_DestroyNotifyEventHandler ();

        public event SolidWorksAppEvents_OnIdleNotifyEventHandler OnIdleNotify;
		public delegate int SolidWorksAppEvents_OnIdleNotifyEventHandler ();

		public event SolidWorksAppEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
		public delegate int SolidWorksAppEvents_ActiveDocChangeNotifyEventHandler ();

        /// <summary>
        /// Each Obj_ method raises its event only when a handler is attached, and always reports 0.
        /// </summary>
        int Obj_DestroyNotify ()
		{
            DestroyNotify?.Invoke();
			return 0;
		}

		int Obj_FileOpenPostNotify (string fileName)
		{
            FileOpenPostNotify?.Invoke(fileName);
			return 0;
		}

		int Obj_OnIdleNotify ()
		{
            OnIdleNotify?.Invoke();
			return 0;
		}

		int Obj_ActiveDocChangeNotify ()
		{
            ActiveDocChangeNotify?.Invoke();
			return 0;
		}

		/// <summary>
		/// ConnectToSW calls this with moduleHandle 0, the add-in object and the cookie SolidWorks
		/// passed at connect time.
		/// </summary>
		public void SetAddinCallbackInfo (long moduleHandle, object addinCallbacks, int cookie)
		{
			UnsafeObject.SetAddinCallbackInfo2(moduleHandle, addinCallbacks, cookie);
		}

		/// <summary>
		/// The image list and tooltip go straight to CreateTaskpaneView3, and the returned wrapper
		/// deletes the pane when it is disposed.
		/// </summary>
		public SolidTaskpaneView CreateTaskpaneView(string[] imageList, string toolTip)
		{
			return SolidSDKObject<SolidWorks.Interop.sldworks.TaskpaneView>.CreateSolidObj<SolidTaskpaneView>(UnsafeObject.CreateTaskpaneView3(imageList, toolTip));
		}

		/// <summary>
		/// Each read wraps whatever document is active at that moment; an ActiveDoc that is not a
		/// ModelDoc2 becomes null through the cast before wrapping.
		/// </summary>
		public SolidModelDoc SolidActiveDoc { get { return SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.ActiveDoc as SolidWorks.Interop.sldworks.ModelDoc2); } }

		public int DocumentCount { get { return UnsafeObject.GetDocumentCount(); } }

        /// <summary>
        /// Activates the document by name; the error code written by ActivateDoc3 is not passed
        /// back to the caller.
        /// </summary>
        public void ActivateDoc(string name, bool rebuild = false)
        {
            int err = 0;
            UnsafeObject.ActivateDoc3(name, true, rebuild ? 2 : 0, ref err);
        }

        /// <summary>
        /// Works like ActivateDoc, but always tells SolidWorks not to rebuild the document on
        /// activation.
        /// </summary>
        public void ActivateDocSilent(string name)
        {
            int err = 0;
            UnsafeObject.ActivateDoc3(name, true, (int)SolidWorks.Interop.swconst.swRebuildOnActivation_e.swDontRebuildActiveDoc, ref err);
        }

        public void ActivateDoc(SolidModelDoc doc, bool rebuild = false)
        {
            ActivateDoc(doc.PathName, rebuild);
        }

        public void ActivateDoc(SolidPartDoc doc, bool rebuild = false)
        {
            ActivateDoc(doc.AttachedModel.PathName, rebuild);
        }

        /// <summary>
        /// The path comes through AttachedModel, which builds a ModelDoc2 wrapper over the same
        /// assembly COM object.
        /// </summary>
        public void ActivateDoc(SolidAssemblyDoc doc, bool rebuild = false)
        {
            ActivateDoc(doc.AttachedModel.PathName, rebuild);
        }

		public void DocumentVisible (bool visible, int type = SolidWorksApp.DocPART)
		{
			UnsafeObject.DocumentVisible(visible, (int) type);
		}

		/// <summary>
		/// By default this opens a part with the silent option. The error and warning codes from
		/// OpenDoc6 are dropped, so the caller sees only the wrapped result.
		/// </summary>
		public SolidModelDoc OpenDoc (string fileName, int type = SolidWorksApp.DocPART, int options = SolidWorksApp.OpenDocOptionsSilent, string configuration = @"")
		{
			int errorCode, warnings;
			errorCode = 0;
			warnings = 0;
			return SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.OpenDoc6(fileName, type, options, configuration, ref errorCode, ref warnings));
		}

		/// <summary>
		/// Passes "r" as LoadFile4's argument string, and returns null whenever the reported error
		/// code is nonzero, even if a document object came back.
		/// </summary>
		public SolidModelDoc LoadDoc (string path, object importData = null)
		{
			int errorCode = 0;
			SolidModelDoc result = SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.LoadFile4(path, "r", importData, ref errorCode));
			if (errorCode != 0)
				return null;
			else
				return result;
		}

		public SolidModelDoc DocumentByName (string docName)
		{
            return SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.GetOpenDocumentByName(docName) as SolidWorks.Interop.sldworks.ModelDoc2);
		}

		public void CloseDoc (string title)
		{
			UnsafeObject.CloseDoc(title);
		}

		public void QuitDoc (string title)
		{
			UnsafeObject.QuitDoc(title);
		}

		/// <summary>
		/// Creates the assembly with NewAssembly, or with NewDocument when string preference 9
		/// holds a path, which is then used as the template. The result must pass
		/// SwParts.ValidatePlanesOrientation; if it fails, the document is closed by title through
		/// SwHostApp, the error is logged with that path and null is returned. When there is no
		/// underlying document, the check is skipped and assembly is returned unchanged.
		/// </summary>
		public SolidModelDoc AddNewAssembly()
		{
			SolidModelDoc assembly = null;

            string noPlaneDocPath = GetUserPreferenceStringValue(9);
         
            if (string.IsNullOrEmpty(noPlaneDocPath))
                assembly = SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.NewAssembly() as SolidWorks.Interop.sldworks.ModelDoc2);
            else
                assembly = SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.NewDocument(noPlaneDocPath, 0, 0, 0) as SolidWorks.Interop.sldworks.ModelDoc2);

            var asm = assembly?.UnsafeObject;
            if (asm != null && !(SwParts.ValidatePlanesOrientation(asm)))
            {
                SwHostApp.CloseDoc(asm.GetTitle());
                var message = string.Format(LocalizedStrings.MessagePlaneHasWrongOrientation, noPlaneDocPath);
                ErrorHandlingService.LogError(message);
                return null;
            }
            
            return assembly;
		}

		/// <summary>
		/// Mirrors AddNewAssembly for parts, reading string preference 8 instead and falling back
		/// to NewPart.
		/// </summary>
		public SolidModelDoc AddNewPart()
		{
			SolidModelDoc part = null;

            string noPlaneDocPath = GetUserPreferenceStringValue(8);
            
            if (string.IsNullOrEmpty(noPlaneDocPath))
				part = SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.NewPart() as SolidWorks.Interop.sldworks.ModelDoc2);
            else
                part = SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.NewDocument(noPlaneDocPath, 0, 0, 0) as SolidWorks.Interop.sldworks.ModelDoc2);

            var doc = part?.UnsafeObject;
            if (doc != null && !(SwParts.ValidatePlanesOrientation(doc)))
            {
                SwHostApp.CloseDoc(doc.GetTitle());
                var message = string.Format(LocalizedStrings.MessagePlaneHasWrongOrientation, noPlaneDocPath);
                ErrorHandlingService.LogError(message);
                return null;
            }

            return part;
		}

		/// <summary>
		/// Each access creates a new wrapper over the application's MathUtility; Modeler below
		/// works the same way.
		/// </summary>
		public SolidMathUtility MathUtility { get { return SolidSDKObject<SolidWorks.Interop.sldworks.MathUtility>.CreateSolidObj<SolidMathUtility>(UnsafeObject.GetMathUtility() as SolidWorks.Interop.sldworks.MathUtility); } }

        public SolidModeler Modeler { get { return SolidSDKObject<SolidWorks.Interop.sldworks.Modeler>.CreateSolidObj<SolidModeler>(UnsafeObject.GetModeler() as SolidWorks.Interop.sldworks.Modeler); } }

        public SolidAttributeDef DefineNewAttribute(string name)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.AttributeDef>.CreateSolidObj<SolidAttributeDef>(UnsafeObject.DefineAttribute(name) as SolidWorks.Interop.sldworks.AttributeDef);
        }

        public bool GetUserPreferenceToggle(int param)
        {
            return UnsafeObject.GetUserPreferenceToggle(param) == true;
        }

        public void SetUserPreferenceToggle(int param, bool value)
        {
            UnsafeObject.SetUserPreferenceToggle(param, value);
        }

        public double GetUserPreferenceDoubleValue(int userPreferenceValue)
        {
            return UnsafeObject.GetUserPreferenceDoubleValue(userPreferenceValue);
        }

        public string GetUserPreferenceStringValue(int userPreferenceValue)
        {
            return UnsafeObject.GetUserPreferenceStringValue(userPreferenceValue);
        }

        public void SetUserPreferenceDoubleValue(int userPreferenceValue, double value)
        {
            UnsafeObject.SetUserPreferenceDoubleValue(userPreferenceValue, value);
        }

        public void SetUserPreferenceIntegerValue(int param, int value)
        {
            UnsafeObject.SetUserPreferenceIntegerValue(param, value);
        }

        public int GetUserPreferenceIntegerValue(int param)
        {
            return UnsafeObject.GetUserPreferenceIntegerValue(param);
        }

        /// <summary>
        /// Returns four strings in a fixed order: revision number, major version, sub-version and
        /// build number. ConnectToSW reads index 1, the major version, to find the year.
        /// </summary>
        public string[] GetVersionAndRevision()
        {
            var revision = UnsafeObject.RevisionNumber();
            string majorVersion, subVersion, buildNumber;
            UnsafeObject.GetBuildNumbers2(out majorVersion, out subVersion, out buildNumber);
            return new[] { revision, majorVersion, subVersion, buildNumber };
        }
    }

    public class SolidMathUtility : SolidSDKObject<SolidWorks.Interop.sldworks.MathUtility>
	{
        public SolidMathTransform NewTransform(double[] data)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.MathTransform>.CreateSolidObj<SolidMathTransform>(UnsafeObject.CreateTransform(data) as SolidWorks.Interop.sldworks.MathTransform);
        }

        public SolidMathVector CreateVector(double[] vector)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.MathVector>.CreateSolidObj<SolidMathVector>(UnsafeObject.CreateVector(vector) as SolidWorks.Interop.sldworks.MathVector);
        }
	}

    public class SolidMathTransform : SolidSDKObject<SolidWorks.Interop.sldworks.MathTransform>
    {
        /// <summary>
        /// Each read asks SolidWorks for the inverse and wraps it in a new object.
        /// </summary>
        public SolidMathTransform Inversed { get { return SolidSDKObject<SolidWorks.Interop.sldworks.MathTransform>.CreateSolidObj<SolidMathTransform>(UnsafeObject.Inverse() as SolidWorks.Interop.sldworks.MathTransform); } }

        /// <summary>
        /// ArrayData comes back as an object, so anything that is not a double array yields null.
        /// </summary>
        public double[] ArrayData { get { return UnsafeObject.ArrayData as double[]; } }
    }

    /// <summary>
    /// Carries a MathVector into calls such as CreateExtrudedBody, which unwraps it through
    /// UnsafeObject.
    /// </summary>
    public class SolidMathVector : SolidSDKObject<SolidWorks.Interop.sldworks.MathVector>
    {
        

    }

    public class SolidModeler : SolidSDKObject<SolidWorks.Interop.sldworks.Modeler>
    {
        public SolidSurface CreatePlanarSurface(object rootPoint, object normal, object vref)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.Surface>.CreateSolidObj<SolidSurface>(UnsafeObject.CreatePlanarSurface2(rootPoint, normal, vref) as SolidWorks.Interop.sldworks.Surface);
        }

        /// <summary>
        /// sheetBody and direction must not be null, because their UnsafeObject is read directly.
        /// </summary>
        public SolidBody CreateExtrudedBody(SolidBody sheetBody, SolidMathVector direction, double length)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.Body2>.CreateSolidObj<SolidBody>(UnsafeObject.CreateExtrudedBody(sheetBody.UnsafeObject, direction.UnsafeObject, length));
        }

        public SolidCurve CreateLine(double[] rootPoint, double[] direction)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.Curve>.CreateSolidObj<SolidCurve>(UnsafeObject.CreateLine(rootPoint, direction) as SolidWorks.Interop.sldworks.Curve);
        }

        public SolidCurve CreateArc(double[] center, double[] axis, double radius, double[] startPoint, double[] endPoint)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.Curve>.CreateSolidObj<SolidCurve>(UnsafeObject.CreateArc(center, axis, radius, startPoint, endPoint) as SolidWorks.Interop.sldworks.Curve);
        }

        public SolidCurve CreateEllipse(double[] center, double majorRadius, double minorRadius, double[] majorAxis, double[] minorAxis)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.Curve>.CreateSolidObj<SolidCurve>(UnsafeObject.CreateEllipse(center, majorRadius, minorRadius, majorAxis, minorAxis) as SolidWorks.Interop.sldworks.Curve);
        }

        public SolidCurve CreateBsplineCurve(double[] props, double[] knots, double[] ctrlPtCoords)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.Curve>.CreateSolidObj<SolidCurve>(UnsafeObject.CreateBsplineCurve(props, knots, ctrlPtCoords) as SolidWorks.Interop.sldworks.Curve);
        }
    }

    public class SolidTaskpaneView : SolidSDKObject<SolidWorks.Interop.sldworks.TaskpaneView>
    {
        public object AddControl(string className, string licKey)
        {
            return UnsafeObject.AddControl(className, licKey);
        }

        /// <summary>
        /// Deletes the pane in SolidWorks before the base class disposes the wrapper itself.
        /// </summary>
        public override void Dispose()
        {
            UnsafeObject.DeleteView();
            base.Dispose();
        }
    }

    public class SolidAssemblyDoc : SolidSDKObject<SolidWorks.Interop.sldworks.AssemblyDoc>
    {
        public const int AddComponentConfigOptionsCurrentSelectedConfig = 0;

        public string PathName
        {
            get { return AttachedModel.PathName; }
        }

        public string Title
        {
            get { return AttachedModel.Title; }
        }

        /// <summary>
        /// Casts the same COM object to ModelDoc2 and wraps it with true as the second argument; a
        /// new wrapper is built on every access, including each read of PathName and Title.
        /// </summary>
        public SolidModelDoc AttachedModel 
        { 
            get { return SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject as SolidWorks.Interop.sldworks.ModelDoc2, true); }
        }

        /// <summary>
        /// Yields a wrapper for each component from GetComponents(true), one at a time. Each
        /// wrapper is disposed as soon as the caller moves to the next item or stops iterating, so
        /// it must not be kept or used after that step.
        /// </summary>
        public IEnumerable<SolidComponent> Components
        {
            get
            {
                var components = UnsafeObject.GetComponents(true) as object[];
                for (int i = 0; i < components.Length; i++)
                {
                    using (SolidComponent solidComp = SolidSDKObject<SolidWorks.Interop.sldworks.Component2>.CreateSolidObj<SolidComponent>(components[i] as SolidWorks.Interop.sldworks.Component2))
                        yield return solidComp;
                }
            }
        }
        /// <summary>
        /// The defaults pass configOption 0 and -1 for each coordinate straight to AddComponent5,
        /// and the new component comes back wrapped.
        /// </summary>
        public SolidComponent AddComponent(string compName, int configOption = AddComponentConfigOptionsCurrentSelectedConfig, string newConfigName = "", bool useConfigForPartReferences = false, string existingConfigName="", double x=-1d, double y=-1d, double z=-1d)
        {
            return SolidSDKObject<SolidWorks.Interop.sldworks.Component2>.CreateSolidObj<SolidComponent>(UnsafeObject.AddComponent5(compName, configOption, newConfigName, useConfigForPartReferences, existingConfigName, x, y, z));
        }

        /// <summary>
        /// Because this is an iterator, AddComponents3 is not called until enumeration starts, and
        /// each new enumeration calls it again, adding the components once more. Yielded wrappers
        /// are disposed on the next step, just as in Components.
        /// </summary>
        public IEnumerable<SolidComponent> AddComponents(object names, object transforms, object coordinateSystemNames)
        {
            var components = UnsafeObject.AddComponents3(names, transforms, coordinateSystemNames) as object[];
            for (int i = 0; i < components.Length; i++)
                using (Melnotro.Designer.Mechatronic.SolidSDK.SolidComponent obj = SolidSDKObject<SolidWorks.Interop.sldworks.Component2>.CreateSolidObj<SolidComponent>(components[i] as SolidWorks.Interop.sldworks.Component2))
                    yield return obj;
        }

        public void ForceRebuild()
        {
            UnsafeObject.ForceRebuild();
        }

        public void EditRebuild()
        {
            UnsafeObject.EditRebuild();
        }

        public void FixComponent()
        {
            UnsafeObject.FixComponent();
        }
    }
}
