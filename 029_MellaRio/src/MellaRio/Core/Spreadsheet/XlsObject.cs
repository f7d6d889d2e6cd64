// Class held by no folder: the base of the spreadsheet object model (workbook, sheets, ranges, formats),
// written from its subclasses: the application handle and parent they are made with, the search up the
// parent chain, and disposal.
using System;

namespace MellaRio.Core.Spreadsheet
{
    public abstract class XlsObject : IDisposable
    {
        private readonly IApplicationContext m_application;
        private object m_parent;
        protected bool m_bIsDisposed;

        // Objects made without an application or parent (PivotCacheFieldCollection(), the package sheet reader
        // WorksheetReader4(RecordIndex)).
        internal XlsObject()
        {
        }

        internal XlsObject(IApplicationContext application, object parent)
        {
            m_application = application;
            m_parent = parent;
        }

        internal IApplicationContext ReservedHandle => m_application;

        internal IApplicationContext AppImplementation => m_application;

        internal IApplicationContext Application => m_application;

        public object Parent => m_parent;

        protected void SetParent(object parent)
        {
            m_parent = parent;
        }

        public object FindParent(Type parentType) => FindParent(m_parent, parentType, false);

        public object FindParent(Type parentType, bool checkSubclasses) => FindParent(m_parent, parentType, checkSubclasses);

        public static object FindParent(object parent, Type parentType) => FindParent(parent, parentType, false);

        // Walks up the parents until one is of the type asked (or, with checkSubclasses, derives from it).
        public static object FindParent(object parent, Type parentType, bool checkSubclasses)
        {
            while (parent != null)
            {
                Type type = parent.GetType();
                if (type == parentType || (checkSubclasses && parentType.IsAssignableFrom(type)))
                {
                    return parent;
                }
                parent = (parent as XlsObject)?.Parent;
            }
            return null;
        }

        public void Dispose()
        {
            if (!m_bIsDisposed)
            {
                OnDispose();
                m_bIsDisposed = true;
            }
        }

        protected virtual void OnDispose()
        {
        }
    }
}
