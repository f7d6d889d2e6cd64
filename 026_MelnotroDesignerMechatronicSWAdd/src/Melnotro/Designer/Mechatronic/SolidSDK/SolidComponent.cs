/*
 * Wraps a SolidWorks assembly component, handing out fresh wrappers for its model document, bodies
 * and transform, and passing name, reference and selection straight through to the COM object.
 * Each getter builds a new wrapper on every call, so repeated reads give separate objects that the
 * caller disposes. EnsureModelDoc differs from Model only in resolving the component when no
 * document comes back.
 */
using System.Collections.Generic;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
  public class SolidComponent : SolidSDKObject<SolidWorks.Interop.sldworks.Component2>
  {
    public SolidModelDoc EnsureModelDoc
    {
      get
      {
        var modelDoc = SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.GetModelDoc2() as SolidWorks.Interop.sldworks.ModelDoc2);
        if (null == modelDoc)
        {
          // When no document wrapper comes back, the component is set to the fully resolved
          // suppression state and the document is requested once more; that second result is
          // returned without another check.
          UnsafeObject.SetSuppression2((int)swComponentSuppressionState_e.swComponentFullyResolved);
          modelDoc = SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.GetModelDoc2() as SolidWorks.Interop.sldworks.ModelDoc2);
          // make document, resolving component
        }
        return modelDoc;
      }
    }

    /// <summary>
    /// Detach and Attach only flip the IsExtenral flag; Detach returns the same instance so it can
    /// be chained onto a call that creates the wrapper.
    /// </summary>
    public SolidComponent Detach()
    {
      ((IExternalRef)this).IsExtenral = true;
      return this;
    }
    public void Attach()
    {
      ((IExternalRef)this).IsExtenral = false;
    }

    public SolidModelDoc Model => SolidSDKObject<SolidWorks.Interop.sldworks.ModelDoc2>.CreateSolidObj<SolidModelDoc>(UnsafeObject.GetModelDoc2() as SolidWorks.Interop.sldworks.ModelDoc2);

    public string ComponentReference { get => UnsafeObject.ComponentReference; set => UnsafeObject.ComponentReference = value; }

    public IEnumerable<SolidBody> GetBodies(int type)
    {
      object other;
      var lst = (UnsafeObject.GetBodies3(type, out other) as object[]);
      // The body list is fetched only once enumeration starts, and a null array yields no bodies.
      // Each wrapper is disposed as soon as the caller moves on, so a body must not be kept past
      // its iteration step.
      foreach (var l in lst ?? new object[0])
      {
        using (var body = SolidSDKObject<SolidWorks.Interop.sldworks.Body2>.CreateSolidObj<SolidBody>(l as SolidWorks.Interop.sldworks.Body2))
        {
          yield return body;
        }
      }
    }

    public string Name => UnsafeObject.Name2;

    public bool Select(bool append)
    {
      return this.UnsafeObject.Select4(append, null, false);
    }

    public SolidMathTransform CompTransform
    {
      get
      {
        return SolidSDKObject<SolidWorks.Interop.sldworks.MathTransform>.CreateSolidObj<SolidMathTransform>(UnsafeObject.Transform2);
      }
      set
      {
        UnsafeObject.Transform2 = value.UnsafeObject;
      }
    }
  }
}
