/*
 * Declares a COM-imported interface, identified by its fixed GUID and laid out as an
 * IUnknown-based vtable, with OLE-style calls for client site, host names, closing, monikers, data
 * initialization, clipboard data, verbs, updates, user type, advise and status.
 */
using System;

[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.Guid("00000112-0000-0000-C000-000000000046")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface IOleObjectHost
{
	/// <summary>
	/// With ComImport and InterfaceIsIUnknown, each method maps to a vtable slot in declaration
	/// order, so reordering, inserting or removing members changes which native method gets called.
	/// </summary>
	void SetClientSite(spr2971 pClientSite);

	void Unadvise(spr2971 ppClientSite);

	void SetHostNames(object szContainerApp, object szContainerObj);

	void Close(uint dwSaveOption);

	void SetMoniker(uint dwWhichMoniker, object pmk);

	void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk);

	void InitFromData(System.Windows.Forms.IDataObject pDataObject, bool fCreation, uint dwReserved);

	void GetClipboardData(uint dwReserved, System.Windows.Forms.IDataObject ppDataObject);

	void DoVerb(uint iVerb, uint lpmsg, object pActiveSite, uint lindex, uint hwndParent, uint lprcPosRect);

	void EnumVerbs(object ppEnumOleVerb);

	void Update();

	void Activate();

	/// <summary>
	/// This second Update overload still takes its own vtable slot in declaration order, as do the
	/// second GetMoniker and InitFromData overloads.
	/// </summary>
	void Update(uint value);

	void GetUserType(uint dwFormOfType, uint pszUserType);

	void Revoke(uint dwDrawAspect, uint lpSizel);

	void Rename(uint dwDrawAspect, uint lpSizel);
	
	void Advise(object pAdvSink, uint pdwConnection);

	void GetMoniker(uint dwConnection);

	void InitFromData(object ppEnumAdvise);

	void GetMiscStatus(uint dwAspect, uint pdwStatus);

	void IsUpToDate(object pLogpal);
}
