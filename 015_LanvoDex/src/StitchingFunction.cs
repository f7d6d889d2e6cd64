/*
 * Builds a function object whose settings live both in cached arrays and in its PDF dictionary.
 * Each setter stores the array it gets in a field and writes a matching entry under a key from
 * PdfNamedAction.b. Each getter returns the cached array without reading the dictionary.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Functions;

/// <summary>
/// Represents the Functions class with Type3 type.
/// </summary>
internal class StitchingFunction : PdfFunction
{
    #region Fields
    private float[] m_boundsAsArray;
    private float[] m_encodeAsArray;
    private PdfArray2 m_functions;
    #endregion
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="StitchingFunction"/> class.
    /// </summary>
    internal StitchingFunction()
        : base(new PdfObjectDictionary())
    {
        float[] domain = new float[] { 0, 1 };
        Domain = new PdfArray2(domain);
        Range = new PdfArray2(new float[] { 0, 1, 0, 1, 0, 1 });
        // After construction, GetRange returns an empty array, GetDomain returns [0, 1] and
        // GetFunctions returns an empty PdfArray2.
        SetRange(new float[] { });
        float[] bounds = new float[] { 0, 1 };
        SetDomain(bounds);
        SetFunctions(new PdfArray2());
        FunctionType = new PdfNumber(3);
    }

    #endregion

    #region Methods

    public float[] GetDomain()
    {
        return m_boundsAsArray;
    }

    /// <summary>
    /// The array is stored by reference, so later edits by the caller show through GetDomain.
    /// </summary>
    public void SetDomain(float[] bounds)
    {

        int id = 14;
        m_boundsAsArray = bounds;
        Dictionary.PutEntry(PdfNamedAction.b("", id), new PdfArray2(bounds));
    }

    public float[] GetRange()
    {
        return m_encodeAsArray;
    }

    public void SetRange(float[] encode)
    {

        int id = 17;
        m_encodeAsArray = encode;
        Dictionary.PutEntry(PdfNamedAction.b("", id), new PdfArray2(m_encodeAsArray));
    }

    public PdfArray2 GetFunctions()
    {
        return m_functions;
    }

    /// <summary>
    /// The same PdfArray2 instance is cached and placed in the dictionary, so GetFunctions returns
    /// the object the dictionary holds.
    /// </summary>
    public void SetFunctions(PdfArray2 functions)
    {

        int id = 8;
        m_functions = functions;
        Dictionary.PutEntry(PdfNamedAction.b("", id), functions);
    }
    
    #endregion


}
