/*
 * Wraps a SolidWorks model document and the helper objects reached through it: the document
 * extension, the custom property manager, the sketch manager and the part view of the document.
 * Every accessor builds a new wrapper over the COM object on each read. Helper wrappers used
 * inside a call are disposed with using, while returned wrappers are left to the caller. Custom
 * property access runs from the document through its extension to the property manager. Features
 * walks the feature chain one link at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
  /// <summary>
  /// Also serves as a WinForms window owner through IWin32Window, using the active view's window
  /// handle.
  /// </summary>
  public class SolidModelDoc : SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>, IWin32Window
  {
    public SolidSketchManager SolidSketchManager =>
      SolidSDKObject<SolidWorks.Interop.sldworks.SketchManager>.CreateSolidObj<SolidSketchManager>(UnsafeObject.SketchManager);

    public SolidSketch SolidActiveSketch => SolidSDKObject<SolidWorks.Interop.sldworks.Sketch>.CreateSolidObj<SolidSketch>(UnsafeObject.GetActiveSketch2() as SolidWorks.Interop.sldworks.Sketch);

    public void ClearSelection(bool all)
    {
      UnsafeObject.ClearSelection2(all);
    }

    public void EditSketch()
    {
      UnsafeObject.EditSketch();
    }

    public void EditDelete()
    {
      UnsafeObject.EditDelete();
    }

    public string Title => UnsafeObject.GetTitle();
    public string PathName => UnsafeObject.GetPathName();

    public SolidModelDoc Detach()
    {
      ((IExternalRef)this).IsExtenral = true;
      return this;
    }
    public void Attach()
    {
      ((IExternalRef)this).IsExtenral = false;
    }

    /// <summary>
    /// The cast to IModelDoc2 calls the interop GetType, whose int document-type code is compared
    /// with the part and assembly values, so at most one of IsPart and IsAssembly holds.
    /// </summary>
    public bool IsPart => (int)swDocumentTypes_e.swDocPART == ((SolidWorks.Interop.sldworks.IModelDoc2)UnsafeObject).GetType();
    public bool IsAssembly => (int)swDocumentTypes_e.swDocASSEMBLY == ((SolidWorks.Interop.sldworks.IModelDoc2)UnsafeObject).GetType();

    /// <summary>
    /// The as cast yields null when the document is not of that kind, so IsPart or IsAssembly
    /// should be checked first.
    /// </summary>
    public SolidPartDoc AttachedPart => SolidSDKObject<SolidWorks.Interop.sldworks.PartDoc>.CreateSolidObj<SolidPartDoc>(UnsafeObject as SolidWorks.Interop.sldworks.PartDoc, true);
    public SolidAssemblyDoc AttachedAssembly => SolidSDKObject<SolidWorks.Interop.sldworks.AssemblyDoc>.CreateSolidObj<SolidAssemblyDoc>(UnsafeObject as SolidWorks.Interop.sldworks.AssemblyDoc, true);

    public void Save()
    {
      UnsafeObject.Save();
    }

    /// <summary>
    /// Goes through a temporary extension wrapper that is disposed once the save returns.
    /// </summary>
    public void SaveAs(string path)
    {
      using (var ext = SolidExtension)
      {
        ext.SaveAs(path);
      }
    }

    public void ViewZoomtofit()
    {
      UnsafeObject.ViewZoomtofit2();
    }

    /// <summary>
    /// Each read makes a new wrapper, so a caller holding one should dispose it, as SaveAs and
    /// CustomPropertyManager do with using.
    /// </summary>
    public SolidModelDocExtension SolidExtension => SolidSDKObject<SolidWorks.Interop.sldworks.ModelDocExtension>.CreateSolidObj<SolidModelDocExtension>(UnsafeObject.Extension);
    public SolidFeatureManager SolidFeatureManager => SolidSDKObject<SolidWorks.Interop.sldworks.FeatureManager>.CreateSolidObj<SolidFeatureManager>(UnsafeObject.FeatureManager);
    /// <summary>
    /// The extension wrapper is released when the getter returns, while the property manager
    /// wrapper it produced belongs to the caller.
    /// </summary>
    public SolidPropertyManager CustomPropertyManager
    {
      get
      {
        using (var ext = SolidExtension)
        {
          return SolidSDKObject<SolidWorks.Interop.sldworks.CustomPropertyManager>.CreateSolidObj<SolidPropertyManager>(ext.UnsafeObject.get_CustomPropertyManager(string.Empty));
        }
      }
    }

    /// <summary>
    /// Reads give null when the document returns anything other than a double array.
    /// </summary>
    public double[] MaterialPropertyValues { get => UnsafeObject.MaterialPropertyValues as double[]; set => UnsafeObject.MaterialPropertyValues = value; }

    public SolidModelView FirstModelView => SolidSDKObject<SolidWorks.Interop.sldworks.ModelView>.CreateSolidObj<SolidModelView>(UnsafeObject.GetFirstModelView() as SolidWorks.Interop.sldworks.ModelView);
    /// <summary>
    /// With no active view the null-conditional gives 0, so Handle is zero; otherwise the 64-bit
    /// view window handle is converted to nint.
    /// </summary>
    public nint Handle => (nint)(UnsafeObject.IActiveView?.GetViewHWndx64() ?? 0);

    public string CustomProperty(string name)
    {
      using (var prop = CustomPropertyManager)
        return prop.Get(name);
    }

    /// <summary>
    /// Uses SetOrAdd, so the name need not exist beforehand.
    /// </summary>
    public void SetCustomProperty(string name, string value)
    {
      using (var prop = CustomPropertyManager)
        prop.SetOrAdd(name, value);
    }

    /// <summary>
    /// A null name array gives an empty result, non-string entries are dropped, and names starting
    /// with withoutPrefix in any letter case are left out: with prefix "tmp", the names TMP_A and
    /// Mass give just Mass.
    /// </summary>
    public string[] AllPropertyNames(string withoutPrefix)
    {
      using (var prop = CustomPropertyManager)
        return ((prop.UnsafeObject.GetNames() as object[]) ?? new object[0]).OfType<string>().Where(x => !x.StartsWith(withoutPrefix, System.StringComparison.OrdinalIgnoreCase)).ToArray();
    }

    /// <summary>
    /// The filtered names are copied with ToArray before the loop, so action may add or delete
    /// properties without disturbing the iteration. Each value is read when its name comes up.
    /// </summary>
    public void AllProperties(string withoutPrefix, System.Action<string, string> action)
    {
      using (var prop = CustomPropertyManager)
        foreach (var n in ((prop.UnsafeObject.GetNames() as object[]) ?? new object[0]).OfType<string>().Where(x => !x.StartsWith(withoutPrefix, System.StringComparison.OrdinalIgnoreCase)).ToArray())
        {
          action(n, prop.UnsafeObject.Get(n));
        }
    }

    /// <summary>
    /// Nothing is read until enumeration starts. The next feature is fetched through the current
    /// one before the previous wrapper is disposed, so a yielded feature stays valid only until the
    /// caller asks for the next. The walk ends when no wrapper comes back.
    /// </summary>
    public IEnumerable<SolidFeature> Features()
    {
      var current = SolidSDKObject<SolidWorks.Interop.sldworks.Feature>.CreateSolidObj<SolidFeature>(UnsafeObject.FirstFeature() as SolidWorks.Interop.sldworks.Feature);
      while (current != null)
      {
        yield return current;
        var prev = current;
        current = SolidSDKObject<SolidWorks.Interop.sldworks.Feature>.CreateSolidObj<SolidFeature>((current.UnsafeObject.GetNextFeature() as SolidWorks.Interop.sldworks.Feature));
        SolidSDKDisposer.DisposeObj(prev);
      }
    }
  }


  /// <summary>
  /// The two constants are flag bits that DeleteSelection combines, giving 1 | 2 = 3 by default.
  /// </summary>
  public class SolidModelDocExtension : SolidSDKObject<SolidWorks.Interop.sldworks.ModelDocExtension>
  {
    public const int DeleteChildren = 2;
    public const int DeleteAbsorbed = 1;

    public void SaveAs(string path)
    {
      var e1 = 0; int e2 = 0;
      // Saves silently in the current file version; the error and warning codes written to e1 and
      // e2 and the returned flag are not read here.
      UnsafeObject.SaveAs(path, (int)swSaveAsVersion_e.swSaveAsCurrentVersion, (int)swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref e1, ref e2);
    }

    public void DeleteSelection(int options = DeleteAbsorbed | DeleteChildren)
    {
      UnsafeObject.DeleteSelection2(options);
    }

    public bool SelectByID(string name, string type, double x, double y, double z, bool append, int mark)
    {
      return UnsafeObject.SelectByID2(name, type, x, y, z, append, mark, null,0);
    }
  }

  /// <summary>
  /// CustomInfoText is the type code Add2 receives, so every property added here is stored as text.
  /// </summary>
  public class SolidPropertyManager : SolidSDKObject<SolidWorks.Interop.sldworks.CustomPropertyManager>
  {
    public const int CustomInfoText = 30;

    public string Get(string name)
    {
      return UnsafeObject.Get(name);
    }

    public void Add(string name, string value)
    {
      UnsafeObject.Add2(name, CustomInfoText, value);
    }

    public void Set(string name, string value)
    {
      UnsafeObject.Set2(name, value);
    }

    public void SetOrAdd(string name, string value)
    {
      // A property whose value is empty may be missing, so it is added as text and then set, since
      // adding does not overwrite an existing one.
      if (string.IsNullOrEmpty(Get(name)))
      {
        Add(name, value);
        Set(name, value);
      }
      else
      {
        // A non-empty value shows the property exists, so Set alone replaces it.
        Set(name, value);
      }
    }

    public void Delete(string name)
    {
      UnsafeObject.Delete2(name);
    }

  }

  /// <summary>
  /// Each New or CreateNew method returns a new wrapper over the created object, owned by the
  /// caller. The two constants are the slot creation and length type codes for NewSketchSlot.
  /// </summary>
  public class SolidSketchManager : SolidSDKObject<SolidWorks.Interop.sldworks.SketchManager>
  {
    public const int SketchSlotCreationTypeCenterLine = 1;
    public const int SketchSlotLengthTypeCenterCenter = 0;

    public void InsertSketch(bool UpdateEditRebuild)
    {
      UnsafeObject.InsertSketch(UpdateEditRebuild);
    }

    public SolidSketch SolidActiveSketch => SolidSDKObject<SolidWorks.Interop.sldworks.Sketch>.CreateSolidObj<SolidSketch>(UnsafeObject.ActiveSketch);
    public bool AddToDB
    {
      get
      {
        return UnsafeObject.AddToDB;
      }
      set
      {
        UnsafeObject.AddToDB = value;
      }
    }

    public SolidSketchSlot NewSketchSlot(int SlotCreationType, int SlotLengthType, double Width, double X1, double Y1, double Z1,
        double X2, double Y2, double Z2, double X3, double Y3, double Z3, int CenterArcDirection, bool AddDimension)
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SketchSlot>.CreateSolidObj<SolidSketchSlot>(UnsafeObject.CreateSketchSlot(SlotCreationType, SlotLengthType, Width, X1, Y1, Z1, X2, Y2, Z2, X3, Y3, Z3, CenterArcDirection, AddDimension));
    }

    public void Create3PointCenterRectangle(double X1, double Y1, double Z1, double X2, double Y2, double Z2, double X3, double Y3, double Z3)
    {
      UnsafeObject.Create3PointCenterRectangle(X1, Y1, Z1, X2, Y2, Z2, X3, Y3, Z3);
    }

    public SolidSketchSegment CreateNewLine(double X1, double Y1, double Z1, double X2, double Y2, double Z2)
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SketchSegment>.CreateSolidObj<SolidSketchSegment>(UnsafeObject.CreateLine(X1, Y1, Z1, X2, Y2, Z2));
    }

    public SolidSketchSegment CreateNewArc(double XC, double YC, double Zc, double X1, double Y1, double Z1,
        double X2, double Y2, double Z2, short Direction)
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SketchSegment>.CreateSolidObj<SolidSketchSegment>(UnsafeObject.CreateArc(XC, YC, Zc, X1, Y1, Z1, X2, Y2, Z2, Direction));
    }

    public SolidSketchSegment CreateNewCircle(double XC, double YC, double Zc, double Radius)
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SketchSegment>.CreateSolidObj<SolidSketchSegment>(UnsafeObject.CreateCircleByRadius(XC, YC, Zc, Radius));
    }

    public SolidSketchSegment CreateNewParabola(double XFocus, double YFocus, double ZFocus, double XApex, double YApex, double ZApex,
        double X1, double Y1, double Z1, double X2, double Y2, double Z2)
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SketchSegment>.CreateSolidObj<SolidSketchSegment>(UnsafeObject.CreateParabola(XFocus, YFocus, ZFocus, XApex, YApex, ZApex, X1, Y1, Z1, X2, Y2, Z2));
    }

    public SolidSketchSegment CreateNewEllipse(double XC, double YC, double Zc, double XMajor, double YMajor, double ZMajor,
        double XMinor, double YMinor, double ZMinor)
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SketchSegment>.CreateSolidObj<SolidSketchSegment>(UnsafeObject.CreateEllipse(XC, YC, Zc, XMajor, YMajor, ZMajor, XMinor, YMinor, ZMinor));
    }

    public SolidSketchSegment CreateNewEllipticalArc(double XC, double YC, double Zc, double XMajor, double YMajor, double ZMajor,
        double XMinor, double YMinor, double ZMinor,
        double X1, double Y1, double Z1,
        double X2, double Y2, double Z2, short Direction)
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SketchSegment>.CreateSolidObj<SolidSketchSegment>(UnsafeObject.CreateEllipticalArc(XC, YC, Zc, XMajor, YMajor, ZMajor, XMinor, YMinor, ZMinor,
          X1, Y1, Z1, X2, Y2, Z2, Direction));
    }

    public SolidSplineParamData NewSplineParamData()
    {
      return SolidSDKObject<SolidWorks.Interop.sldworks.SplineParamData>.CreateSolidObj<SolidSplineParamData>(UnsafeObject.CreateSplineParamData());
    }

    /// <summary>
    /// As an iterator, this creates no splines until enumeration starts, so a call that is never
    /// enumerated changes nothing. Each spline wrapper is disposed when the caller moves on.
    /// </summary>
    public IEnumerable<SolidSketchSpline> CreateNewSplines(SolidSplineParamData data)
    {
      var lst = (UnsafeObject.CreateSplinesByEqnParams2(data.UnsafeObject) as object[]);
      foreach (var l in lst)
      {
        using (var spline = SolidSDKObject<SolidWorks.Interop.sldworks.SketchSpline>.CreateSolidObj<SolidSketchSpline>(l as SolidWorks.Interop.sldworks.SketchSpline))
        {
          yield return spline;
        }
      }
    }
  }

  /// <summary>
  /// AttachedModel casts the same part object back to ModelDoc2, the reverse of AttachedPart.
  /// </summary>
  public class SolidPartDoc : SolidSDKObject<SolidWorks.Interop.sldworks.PartDoc>
  {
    public SolidModelDoc AttachedModel => SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject as SolidWorks.Interop.sldworks.ModelDoc2, true);

    /// <summary>
    /// Bodies are disposed as the enumeration advances; a null result from the part yields
    /// nothing.
    /// </summary>
    public IEnumerable<SolidBody> GetBodies(int type, bool visibleOnly)
    {
      var lst = (UnsafeObject.GetBodies2(type, visibleOnly) as object[]) ?? new object[0];
      foreach (var l in lst)
      {
        using (var body = SolidSDKObject<SolidWorks.Interop.sldworks.Body2>.CreateSolidObj<SolidBody>(l as SolidWorks.Interop.sldworks.Body2))
        {
          yield return body;
        }
      }
    }
  }
}
