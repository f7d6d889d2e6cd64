using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace Microsoft.Office.Interop.Outlook
{
    // Defines delegates for Explorer events
    // Summary:
    //     Represents the Activate event, which occurs when the Explorer window activates.
    public delegate void ExplorerEvents_ActivateEventHandler();
    //
    // Summary:
    //     Represents the Close event, which occurs when the Explorer window is about
    //     to close.
    public delegate void ExplorerEvents_CloseEventHandler();
    //
    // Summary:
    //     Represents the Deactivate, which occurs when the Explorer window deactivates.
    public delegate void ExplorerEvents_DeactivateEventHandler();
    //
    // Summary:
    //     Represents the SelectionChange event, which occurs when a different item,
    //     or set of items, is selected in the explorer window.
    public delegate void ExplorerEvents_SelectionChangeEventHandler();
    //
    // Summary:
    //     Represents the FolderSwitch event, which occurs when the explorer switches
    //     to display a different folder.
    public delegate void ExplorerEvents_FolderSwitchEventHandler();
    //
    // Summary:
    //     Represents the BeforeFolderSwitch event, which occurs before the explorer
    //     switches to a different folder.
    //
    // Parameters:
    //   NewFolder:
    //     The new folder.
    //
    //   Cancel:
    //     If set to the default value of false, Outlook shows the user interface, and
    //     if the user chooses a different folder, Outlook switches to it. If set to
    //     true, Outlook doesn't switch folders and doesn't show any user interface.
    public delegate void ExplorerEvents_BeforeFolderSwitchEventHandler([In] [MarshalAs(UnmanagedType.IDispatch)] object NewFolder, [In] [Out] [MarshalAs(UnmanagedType.Bool)] ref bool Cancel);
    //
    // Summary:
    //     Represents the ViewSwitch event, which occurs when the explorer window switches
    //     from one view to another.
    public delegate void ExplorerEvents_ViewSwitchEventHandler();
    //
    // Summary:
    //     Represents the BeforeViewSwitch event, which occurs before the explorer switches
    //     to another view.
    //
    // Parameters:
    //   NewView:
    //     The new view.
    //
    //   Cancel:
    //     If set to the default value of false, Outlook uses the user interface, and
    //     if the user chooses a different view, Outlook switches to it. If set to true,
    //     Outlook doesn't switch views and doesn't show any user interface.
    public delegate void ExplorerEvents_BeforeViewSwitchEventHandler([In] [MarshalAs(UnmanagedType.IDispatch)] object NewView, [In] [Out] [MarshalAs(UnmanagedType.Bool)] ref bool Cancel);

    // This is the internal class that implements the ExplorerEvents interface, which
    // exposes Outlook events to outside clients. 
    // Hide it from the type library.
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    internal sealed class ExplorerEvents_SinkHelper : ExplorerEvents
    {
        // Public non-interface members
        public int m_dwCookie;
        /// <summary>
        /// Each handler field is read by the matching interface method below and invoked only when
        /// non-null, so an event arriving while its field is null is ignored. Assigning null stops
        /// relaying that event.
        /// </summary>
        public ExplorerEvents_ActivateEventHandler m_ActivateDelegate;
        public ExplorerEvents_FolderSwitchEventHandler m_FolderSwitchDelegate;
        /// <summary>
        /// Handlers stored here receive Cancel by reference; setting it to true before returning
        /// passes the choice back to Outlook through the marshaled in/out Bool parameter, and the
        /// folder switch does not happen.
        /// </summary>
        public ExplorerEvents_BeforeFolderSwitchEventHandler
            m_BeforeFolderSwitchDelegate;
        public ExplorerEvents_ViewSwitchEventHandler m_ViewSwitchDelegate;
        /// <summary>
        /// Same contract as the folder handler: a true Cancel written by the handler is marshaled
        /// back and the view switch does not happen.
        /// </summary>
        public ExplorerEvents_BeforeViewSwitchEventHandler
            m_BeforeViewSwitchDelegate;
        public ExplorerEvents_DeactivateEventHandler m_DeactivateDelegate;
        /// <summary>
        /// Only one delegate object is held per event, though a multicast delegate can hold several
        /// handlers; it is called on whatever thread Outlook raises the event on.
        /// </summary>
        public ExplorerEvents_SelectionChangeEventHandler
            m_SelectionChangeDelegate;
        public ExplorerEvents_CloseEventHandler m_CloseDelegate;

        /// <summary>
        /// The constructor is internal, so only this assembly can create the sink, and every
        /// handler starts unset.
        /// </summary>
        internal ExplorerEvents_SinkHelper ()
        {
            // Zero means the sink holds no connection cookie yet; m_dwCookie is public so the code
            // that connects and disconnects the sink can store and read it.
            m_dwCookie = 0;
            m_ActivateDelegate = null;
            m_FolderSwitchDelegate = null;
            m_BeforeFolderSwitchDelegate = null;
            m_ViewSwitchDelegate = null;
            m_BeforeViewSwitchDelegate = null;
            m_DeactivateDelegate = null;
            m_SelectionChangeDelegate = null;
            m_CloseDelegate = null;
        }

        // Implementation of the ExplorerEvents interface.
        public void Activate ()
        {
            // The null check lets an event fire before its handler is assigned without throwing
            // back into Outlook.
            if (m_ActivateDelegate != null)
            {
                m_ActivateDelegate ();
            }
        }
        public void FolderSwitch ()
        {
            if (m_FolderSwitchDelegate != null)
            {
                m_FolderSwitchDelegate ();
            }
        }
        /// <summary>
        /// The parameter attributes must match the interface, so that the folder arrives as an
        /// IDispatch object and b is marshaled both ways.
        /// </summary>
        public void BeforeFolderSwitch ([In] [MarshalAs(UnmanagedType.IDispatch)] object a, [In] [Out] [MarshalAs(UnmanagedType.Bool)] ref bool b)
        {
            if (m_BeforeFolderSwitchDelegate != null)
            {
                // b is passed by reference so the value the handler leaves is the value Outlook
                // receives; with no handler, b is returned unchanged.
                m_BeforeFolderSwitchDelegate (a, ref b);
            }
        }
        public void ViewSwitch ()
        {
            if (m_ViewSwitchDelegate != null)
            {
                m_ViewSwitchDelegate ();
            }
        }
        /// <summary>
        /// Marshaling matches BeforeFolderSwitch: a is the new view as IDispatch, and b is in/out.
        /// </summary>
        public void BeforeViewSwitch ([In] [MarshalAs(UnmanagedType.IDispatch)] object a, [In] [Out] [MarshalAs(UnmanagedType.Bool)] ref bool b)
        {
            if (m_BeforeViewSwitchDelegate != null)
            {
                m_BeforeViewSwitchDelegate (a, ref b);
            }
        }
        public void Deactivate ()
        {
            if (m_DeactivateDelegate != null)
            {
                m_DeactivateDelegate ();
            }
        }
        public void SelectionChange ()
        {
            if (m_SelectionChangeDelegate != null)
            {
                m_SelectionChangeDelegate ();
            }
        }
        /// <summary>
        /// Close is relayed like the other events, only when m_CloseDelegate is set.
        /// </summary>
        public void Close ()
        {
            if (m_CloseDelegate != null)
            {
                m_CloseDelegate ();
            }
        }
    }
}
