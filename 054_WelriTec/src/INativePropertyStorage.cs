#nullable disable
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

[CLSCompliant(false)]
[ComImport]
[Guid("00000138-0000-0000-c000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComConversionLoss]
internal interface INativePropertyStorage
{
    /// <summary>
    /// <para>Retrieves the property IDs (PROPIDs) and VARTYPE of the specified properties in the current property set. This method is used by the IDictionary APIs, and it can be used to ascertain the VARTYPE of the value of any existing property. This information can help the client determine which IPropertyStorage method to use when setting that property's value.</para>
    /// </summary>
    void LookupProperties(
        uint cpropid, 
        [In, MarshalAs(UnmanagedType.LPArray)]NativePropVariant[] rgpropspec,
        [In, Out, MarshalAs(UnmanagedType.LPArray)]ExplicitUnionValue[] rgpropid);

    /// <summary>
    /// <para>Retrieves the property IDs (PROPIDs) and VARTYPE of the specified properties in the current property set. This method is used by the IDictionary APIs, and it can be used to ascertain the VARTYPE of the value of any existing property. This information can help the client determine which IPropertyStorage method to use when setting that property's value.</para>
    /// </summary>
    void LookupProperties(
        uint cpropid, 
        [In, MarshalAs(UnmanagedType.LPArray)]NativePropVariant[] rgpropspec,
        [In, MarshalAs(UnmanagedType.LPArray)]ExplicitUnionValue[] rgpropid,
        int AppCodepage);

    /// <summary>
    /// <para>Retrieves the name of the specified property in the property set or the Codepage name for the file.</para>
    /// </summary>
    void GetName(
        uint propid, 
        ref NativePropVariant pbstrName);

    /// <summary>
    /// <para>Defines a name for a property, or changes an existing name. This can also be used to destroy a name.</para>
    /// </summary>
    void ReadName(
        uint propid, 
        ref uint pcpropid,
        [MarshalAs(UnmanagedType.LPWStr)] out string ppszName);

    /// <summary>
    /// <para>Defines a name for a property, or changes an existing name. This can also be used to destroy a name.</para>
    /// </summary>
    void WriteName(
        uint propid, 
        ref uint pcpropid,
        [MarshalAs(UnmanagedType.LPWStr)] ref string pszName);

    /// <summary>
    /// <para>Set the type for a property</para>
    /// </summary>
    void SetType(
        uint propid, 
        ref uint pvt);

    void Delete(
        uint propid);

    /// <summary>
    /// <para>Deletes all the properties in this property set</para>
    /// </summary>
    void DeleteAll();

    /// <summary>
    /// <para>Retrieves the date and time stamps for the current property set</para>
    /// </summary>
    void GetTimes(
        out ComStreamHandle ppspstatpsstg);

    /// <summary>
    /// <para>Sets the date and time stamps for the current property set to the specified time</para>
    /// </summary>
    void SetTimes(
        ref System.Runtime.InteropServices.ComTypes.FILETIME pctime, 
        ref System.Runtime.InteropServices.ComTypes.FILETIME patime, 
        ref System.Runtime.InteropServices.ComTypes.FILETIME pmtime);

    /// <summary>
    /// <para>Sets the property-set CLSID for the current property set</para>
    /// </summary>
    void SetClass(
        ref System.Guid pclsid);

    /// <summary>
    /// <para>Retrieves information about the current property set</para>
    /// </summary>
    void GetInfo(
        ref VersionInfo ppspstat);

    /// <summary>
    /// <para>Read a property along with being told its id and designated type</para>
    /// </summary>
    void ReadProperty(
        uint propid, 
        ref NativePropVariant rgpropspec,
        IntPtr rgvar);

    /// <summary>
    /// <para>Read a property with a 'magic' control field (used if you have lots of variance on how you read this property)</para>
    /// </summary>
    void ReadProperty(
        uint propid, 
        ref NativePropVariant rgpropspec,
        IntPtr pvar,
        PID propidoata);

    /// <summary>
    /// <para>Commits the property set</para>
    /// </summary>
    void Commit(
        STGC grfCommitFlags);
}
