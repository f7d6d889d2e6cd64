// Missing part of the program (Melnotro.Designer.Mechatronic.SolidSDK): the wrapper base over the host's COM objects
// and the thin wrappers the SDK files create, written from their callers.
using System.Linq;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swdocumentmgr;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
    /// <summary>Marks a wrapper whose host object belongs to someone else, so disposing it releases nothing.</summary>
    public interface IExternalRef
    {
        bool IsExtenral { get; set; }
    }

    /// <summary>
    /// Holds one host object. CreateSolidObj returns null for a null object, so callers chain with ?. ;
    /// Dispose releases a COM object once, unless the wrapper is external.
    /// </summary>
    public class SolidSDKObject<T> : IDisposable, IExternalRef where T : class
    {
        public T UnsafeObject { get; private set; }

        public bool IsExtenral { get; set; }

        public static TWrapper CreateSolidObj<TWrapper>(T obj) where TWrapper : SolidSDKObject<T>, new()
        {
            return CreateSolidObj<TWrapper>(obj, false);
        }

        public static TWrapper CreateSolidObj<TWrapper>(T obj, bool isExternal) where TWrapper : SolidSDKObject<T>, new()
        {
            if (obj == null)
                return null;
            return new TWrapper { UnsafeObject = obj, IsExtenral = isExternal };
        }

        /// <summary>True once Dispose has started, so event handlers can leave the host alone.</summary>
        public bool IsDisposing { get; private set; }

        public virtual void Dispose()
        {
            IsDisposing = true;
            if (!IsExtenral && UnsafeObject != null && Marshal.IsComObject(UnsafeObject))
                Marshal.ReleaseComObject(UnsafeObject);
            UnsafeObject = null;
        }
    }

    public static class SolidSDKDisposer
    {
        /// <summary>Disposes a wrapper or a disposable; with releaseCom a bare COM object is released as well.</summary>
        public static void DisposeObj(object obj, bool releaseCom = false)
        {
            if (obj is IDisposable disposable)
                disposable.Dispose();
            else if (releaseCom && obj != null && Marshal.IsComObject(obj))
                Marshal.ReleaseComObject(obj);
        }
    }

    public interface ISolidDMDocument : IDisposable
    {
        Tuple<string, string>[] GetProperties(bool componentTypeOnly);

        string GetProperty(string name);

        void SetProperty(string name, string value);
    }

    /// <summary>An attribute definition: its parameters are added, then it is registered with the host.</summary>
    public class SolidAttributeDef : SolidSDKObject<AttributeDef>
    {
        public bool AddParameter(string name, int type, double defaultValue, int options)
        {
            return UnsafeObject.AddParameter(name, type, defaultValue, options);
        }

        public bool Register()
        {
            return UnsafeObject.Register();
        }
    }

    public class SolidBody : SolidSDKObject<Body2> { }

    public class SolidSurface : SolidSDKObject<Surface> { }

    public class SolidCurve : SolidSDKObject<Curve> { }

    public class SolidFeature : SolidSDKObject<Feature> { }

    public class SolidSketch : SolidSDKObject<Sketch> { }

    public class SolidFeatureManager : SolidSDKObject<FeatureManager> { }

    public class SolidSketchSlot : SolidSDKObject<SketchSlot> { }

    public class SolidSketchSegment : SolidSDKObject<SketchSegment> { }

    public class SolidSplineParamData : SolidSDKObject<SplineParamData> { }

    public class SolidSketchSpline : SolidSDKObject<SketchSpline> { }
}

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
    public partial class SolidWorksApp
    {
        /// <summary>Relays the host application's notifications to this wrapper's events (the Obj_ handlers).</summary>
        public void AttachHostEvents()
        {
            UnsafeObject.DestroyNotify += Obj_DestroyNotify;
            UnsafeObject.FileOpenPostNotify += Obj_FileOpenPostNotify;
            UnsafeObject.OnIdleNotify += Obj_OnIdleNotify;
            UnsafeObject.ActiveDocChangeNotify += Obj_ActiveDocChangeNotify;
        }
    }
}
