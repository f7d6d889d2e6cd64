/*
 * Declares COM interop types that let managed code call into Outlook objects and receive their
 * events. Each ComImport class binds to a coclass by its Guid, and its extern members carry no
 * managed body: the runtime forwards each call to the COM object, using the DispId to select the
 * member and the MarshalAs attributes to convert arguments and results. Event support comes in two
 * parts. ComSourceInterfaces names the outgoing interfaces a class raises, and the delegate types
 * here give the handler signatures matching those callbacks. No state is held on the managed side.
 */
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// ClassInterfaceType.None stops the runtime from generating a class interface, so callers
    /// reach AddSolution only through the interfaces the class lists.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport, Guid("000610FF-0000-0000-C000-000000000046")]
    internal class SolutionsModuleClass : _SolutionsModule, SolutionsModule
    {
        /// <summary>
        /// The folder is passed as a COM interface pointer rather than a copied value, and the
        /// scope enum travels as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xfc3e)]
        virtual public extern void AddSolution([MarshalAs(UnmanagedType.Interface), In] MAPIFolder Solution, [In] OlSolutionScope Scope);
    }
    
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport, Guid("000610CB-0000-0000-C000-000000000046")]
    internal class StorageItemClass : _StorageItem, StorageItem
    {
        /// <summary>
        /// Save here uses the same DispId as Save on TableViewClass, TaskItemClass and
        /// TaskRequestAcceptItemClass, and Delete below likewise matches theirs. Any DispId change
        /// has to stay consistent across these classes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf048)]
        virtual public extern void Save();

        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf04a)]
        virtual public extern void Delete();
    }
    
    /// <summary>
    /// ComVisible(false) keeps this handler type out of what COM sees. Cancel is marked In and Out
    /// and passed by ref, so a handler that sets it has its value copied back to the raising object
    /// after the call.
    /// </summary>
    [ComVisible(false)]
    internal delegate void StoresEvents_12_BeforeStoreRemoveEventHandler([MarshalAs(UnmanagedType.Interface), In] Store Store, [In, Out] ref bool Cancel);

    /// <summary>
    /// Unlike the removal handler, this one has no Cancel argument, so its handler cannot report
    /// anything back.
    /// </summary>
    [ComVisible(false)]
    internal delegate void StoresEvents_12_StoreAddEventHandler([MarshalAs(UnmanagedType.Interface), In] Store Store);
    
    /// <summary>
    /// Each getter returns a fresh interface pointer wrapped by the runtime, so repeated calls
    /// yield runtime wrappers rather than managed copies.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport, Guid("000610C7-0000-0000-C000-000000000046")]
    internal class StoreClass : _Store, Store
    {
        [DispId(0xfadb)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern MAPIFolder GetRootFolder();

        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0xfadc)]
        virtual public extern Folders GetSearchFolders();

        
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0xfb09)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern Rules GetRules();

        
        /// <summary>
        /// GetSpecialFolder and GetDefaultFolder below share one shape: an enum selects the folder
        /// and a MAPIFolder interface comes back. They differ only in the enum type and DispId.
        /// </summary>
        [DispId(0x2108)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern MAPIFolder GetSpecialFolder([In] OlSpecialFolders FolderType);

        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xfc4e)]
        virtual public extern void RefreshQuotaDisplay();

        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xfc6d)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);
    }
    
    /// <summary>
    /// ComSourceInterfaces names SyncObjectEvents as the outgoing interface, and implementing
    /// SyncObjectEvents_Event is what lets managed handlers be attached to those callbacks.
    /// </summary>
    [ComImport, Guid("00063084-0000-0000-C000-000000000046"), ComSourceInterfaces("Microsoft.Office.Interop.Outlook.SyncObjectEvents"), ClassInterface(ClassInterfaceType.None)]
    internal class SyncObjectClass : _SyncObject, SyncObject, SyncObjectEvents_Event
    {
        /// <summary>
        /// Start and Stop take no arguments and return nothing. Progress and completion are
        /// reported only through the SyncObjectEvents callbacks, not through these return values.
        /// </summary>
        [DispId(0x2101)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Start();

        
        [DispId(0x2102)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Stop();
    }
    
    /// <summary>
    /// InterfaceIsIDispatch means the source calls these methods through IDispatch.Invoke, matched
    /// purely by DispId. Renaming a method is harmless, but changing a DispId breaks delivery.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("00063085-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface SyncObjectEvents
    {
        /// <summary>
        /// PreserveSig keeps the raw COM signature, so no HRESULT-to-exception translation is
        /// applied on these callbacks.
        /// </summary>
        [DispId(0xf001)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SyncStart();

        /// <summary>
        /// The description arrives as a BSTR converted to a managed string. State, Value and Max
        /// arrive as plain integer-sized values.
        /// </summary>
        [DispId(0xf002)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Progress([In] OlSyncState State, [MarshalAs(UnmanagedType.BStr), In] string Description, [In] int Value, [In] int Max);

        /// <summary>
        /// Code is a raw int passed through unchanged, alongside a BSTR description.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xf003)]
        void OnError([In] int Code, [MarshalAs(UnmanagedType.BStr), In] string Description);

        [DispId(0xf004)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SyncEnd();
    }

    /// <summary>
    /// There is one delegate for each of the four SyncObjectEvents methods, with identical
    /// parameter lists and marshaling, so a handler of each type can receive the matching
    /// callback's arguments directly.
    /// </summary>
    [ComVisible(false)]
    internal delegate void SyncObjectEvents_OnErrorEventHandler([In] int Code, [MarshalAs(UnmanagedType.BStr), In] string Description);

    [ComVisible(false)]
    internal delegate void SyncObjectEvents_ProgressEventHandler([In] OlSyncState State, [MarshalAs(UnmanagedType.BStr), In] string Description, [In] int Value, [In] int Max);

    [ComVisible(false)]
    internal delegate void SyncObjectEvents_SyncEndEventHandler();

    [ComVisible(false)]
    internal delegate void SyncObjectEvents_SyncStartEventHandler();
    
    /// <summary>
    /// The interface is marked both dispatchable and dual, so members can be called through the
    /// vtable or by DispId. It also extends IEnumerable, so it can be used in foreach.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), Guid("00063086-0000-0000-C000-000000000046")]
    internal interface SyncObjects : IEnumerable
    {
        [DispId(0xf000)]
        Application Application { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0xf000)] get; }
        
        [DispId(0xf00a)]
        OlObjectClass Class { [DispId(0xf00a)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(0xf00b)]
        NameSpace Session { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0xf00b)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0xf001)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0xf001)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Count shares DispId 80 with GetRowCount on TableClass. DispIds only need to be unique
        /// within one interface.
        /// </summary>
        [DispId(80)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(80)] get; }

        /// <summary>
        /// DispId 0 makes this indexer the default member. Index is marshaled as a VARIANT, so
        /// whatever object the caller passes is wrapped as a VARIANT.
        /// </summary>
        [DispId(0)]
        SyncObject this[[MarshalAs(UnmanagedType.Struct), In] object Index] { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0)] get; }

        /// <summary>
        /// AppFolders is a read-only property that returns a single SyncObject rather than a
        /// collection.
        /// </summary>
        [DispId(0xfa4a)]
        SyncObject AppFolders { [DispId(0xfa4a)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    
    /// <summary>
    /// The filter, sort and row-walk members below are all plain forwards to the COM table. The
    /// managed class keeps no cursor or state of its own.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport, Guid("000610D2-0000-0000-C000-000000000046")]
    internal class TableClass : _Table, Table
    {
        /// <summary>
        /// The filter string is marshaled as a BSTR and the matching row comes back as a Row
        /// interface.
        /// </summary>
        [DispId(98)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern Row FindRow([In, MarshalAs(UnmanagedType.BStr)] string Filter);

        
        [DispId(99)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern Row FindNextRow();

        
        /// <summary>
        /// The result is a VARIANT unwrapped into object, so the caller must cast it to the
        /// expected managed type. MaxRows is passed as a plain int.
        /// </summary>
        [DispId(0xfbcf)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        virtual public extern object GetArray([In] int MaxRows);

        
        [DispId(87)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern Row GetNextRow();

        
        [DispId(80)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern int GetRowCount();

        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xfb1e)]
        virtual public extern void MoveToStart();

        
        /// <summary>
        /// Restrict returns a Table interface rather than modifying this one in place through the
        /// managed wrapper.
        /// </summary>
        [DispId(100)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern Table Restrict([In, MarshalAs(UnmanagedType.BStr)] string Filter);

        
        /// <summary>
        /// Descending is optional and marshaled as a VARIANT, so callers may omit it.
        /// </summary>
        [DispId(97)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Sort([In, MarshalAs(UnmanagedType.BStr)] string SortProperty, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Descending);
    }
    
    /// <summary>
    /// DefaultMember("Name") makes Name the member that reflection-based late binding uses when no
    /// member name is given.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("00062000-0000-0000-C000-000000000046"), DefaultMember("Name")]
    [ComImport]
    internal class TableViewClass : _TableView, TableView
    {
        [DispId(407)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Apply();
        
        /// <summary>
        /// The new name is sent as a BSTR, and SaveOption is an optional enum argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf032)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern View Copy([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional] OlViewSaveOption SaveOption);

        [DispId(0xf04a)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Delete();

        [DispId(0xfa44)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Reset();

        [DispId(0xf048)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Save();

        /// <summary>
        /// A managed DateTime passed to a COM method is marshaled by default as an OLE Automation
        /// DATE.
        /// </summary>
        [DispId(0xfa36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void GoToDate([In] DateTime Date);

        [DispId(0xfb1d)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern Table GetTable();
    }
    
    /// <summary>
    /// The ComSourceInterfaces string separates two source interface names with a null character.
    /// The class implements the matching ItemEvents_10_Event and ItemEvents_Event interfaces, so
    /// both event sets can be subscribed.
    /// </summary>
    [ComImport, ComSourceInterfaces("Microsoft.Office.Interop.Outlook.ItemEvents_10\0Microsoft.Office.Interop.Outlook.ItemEvents"), Guid("00061032-0000-0000-C000-000000000046"), ClassInterface(ClassInterfaceType.None)]
    internal class TaskItemClass : _TaskItem, TaskItem, ItemEvents_10_Event, ItemEvents_Event
    {
        [DispId(0xf023)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Close([In] OlInspectorClose SaveMode);

        /// <summary>
        /// Copy is returned as a raw IDispatch wrapped in object, and callers cast it to the item
        /// type they expect. Move below works the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf032)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        virtual public extern object Copy();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf04a)]
        virtual public extern void Delete();

        /// <summary>
        /// Modal is an optional VARIANT, so Display can be called with no argument.
        /// </summary>
        [DispId(0xf0a6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Display([In, Optional, MarshalAs(UnmanagedType.Struct)] object Modal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0xf034)]
        virtual public extern object Move([In, MarshalAs(UnmanagedType.Interface)] MAPIFolder DestFldr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf033)]
        virtual public extern void PrintOut();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf048)]
        virtual public extern void Save();

        /// <summary>
        /// Path is a BSTR, and Type is an optional VARIANT that can be left out.
        /// </summary>
        [DispId(0xf051)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string Path, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type);

        [DispId(0xf620)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern TaskItem Assign();

        [DispId(0xf622)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void CancelResponseState();

        [DispId(0xf0a5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void ClearRecurrencePattern();

        [DispId(0xf0a4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern RecurrencePattern GetRecurrencePattern();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf60d)]
        virtual public extern void MarkComplete();

        /// <summary>
        /// Unlike Display's Modal, fNoUI and fAdditionalTextDialog are not marked Optional, so both
        /// VARIANT arguments must be supplied on every call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf621)]
        virtual public extern TaskItem Respond([In] OlTaskResponse Response, [In, MarshalAs(UnmanagedType.Struct)] object fNoUI, [In, MarshalAs(UnmanagedType.Struct)] object fAdditionalTextDialog);

        [DispId(0xf075)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Send();

        /// <summary>
        /// For a COM interop signature, a bool return is marshaled by default as VARIANT_BOOL and
        /// converted to a managed bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf624)]
        virtual public extern bool SkipRecurrence();

        /// <summary>
        /// The result comes back as an IDispatch-based object, not a typed interface.
        /// </summary>
        [DispId(0xf612)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        virtual public extern object StatusReport();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xfa0b)]
        virtual public extern void ShowCategoriesDialog();

        /// <summary>
        /// This member, like Close, Copy, Delete, Display, Move, PrintOut, Save, SaveAs and
        /// ShowCategoriesDialog, has the same DispId in TaskRequestAcceptItemClass.
        /// </summary>
        [DispId(0xfc54)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        virtual public extern Conversation GetConversation();
    }
    
    /// <summary>
    /// This class declares the same two event source interfaces as TaskItemClass and reuses its
    /// DispIds for the shared item members. It adds GetAssociatedTask, which returns a TaskItem
    /// interface.
    /// </summary>
    [ComImport, ComSourceInterfaces("Microsoft.Office.Interop.Outlook.ItemEvents_10\0Microsoft.Office.Interop.Outlook.ItemEvents"), Guid("00061052-0000-0000-C000-000000000046"), ClassInterface(ClassInterfaceType.None)]
    internal class TaskRequestAcceptItemClass : _TaskRequestAcceptItem, TaskRequestAcceptItem, ItemEvents_10_Event, ItemEvents_Event
    {
        [DispId(0xf023)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Close([In] OlInspectorClose SaveMode);

        [DispId(0xf032)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        virtual public extern object Copy();

        [DispId(0xf04a)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Delete();

        [DispId(0xf0a6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Display([In, Optional, MarshalAs(UnmanagedType.Struct)] object Modal);

        [DispId(0xf034)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern object Move([In, MarshalAs(UnmanagedType.Interface)] MAPIFolder DestFldr);

        [DispId(0xf033)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void PrintOut();

        [DispId(0xf048)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void Save();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0xf051)]
        virtual public extern void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string Path, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type);

        /// <summary>
        /// AddToTaskList is a bool, marshaled by default as VARIANT_BOOL in this COM signature. The
        /// result is a TaskItem interface pointer.
        /// </summary>
        [DispId(0xf014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern TaskItem GetAssociatedTask([In] bool AddToTaskList);

        [DispId(0xfa0b)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        virtual public extern void ShowCategoriesDialog();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0xfc54)]
        virtual public extern Conversation GetConversation();
    }
}
