/*
 * Keeps a designer's toolbox as in-memory lists and implements IToolboxService over them. Each
 * added item goes into a flat list, one category list and one host list. Items added without a
 * host go under the shared DefaultKey entry. Queries read these lists, either intersecting a host
 * list with a category list or putting host-specific items before the default ones. Creator
 * callbacks are kept by format, globally or per host. Category and item selection live in fields,
 * and each change raises a Changing event before the assignment and a Changed event after it.
 * SetDesigner registers the instance as the IToolboxService of a FormDesigner's Host.
 */
using System.Drawing.Design;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Spire.Designer
{
    /// <summary>
    /// Selection state does not depend on the item lists: SetSelectedToolboxItem accepts any item,
    /// and the host-aware getters filter the selection through hostItems only when it is read.
    /// </summary>
    internal class ToolboxService : IToolboxService
    {
        /// <summary>
        /// Designer whose Host currently holds this instance as its IToolboxService; it changes
        /// only through SetDesigner.
        /// </summary>
        private FormDesigner designer;
        /// <summary>
        /// Key of the hostItems entry for items added without a host. The static constructor
        /// assigns it, so it is set before any instance constructor uses it.
        /// </summary>
        internal static readonly string DefaultKey;
        private string defaultCategory;
        /// <summary>
        /// Maps a category name to an ArrayList of items. AddItemCore creates these lists on demand
        /// and nothing removes them, so a category emptied by removals still appears in
        /// CategoryNames.
        /// </summary>
        private IDictionary categoryItems;
        /// <summary>
        /// Maps an IDesignerHost, or DefaultKey for host-less items, to the ArrayList of items
        /// added for it; each add puts the item into exactly one of these lists.
        /// </summary>
        private IDictionary hostItems;
        /// <summary>
        /// Every added item in add order; adding the same item twice stores it twice.
        /// </summary>
        private ArrayList allItems;
        /// <summary>
        /// Maps a format to the callback for creators registered without a host.
        /// </summary>
        private IDictionary creators;
        /// <summary>
        /// Maps an IDesignerHost to a HybridDictionary of format to callback; RemoveCreator drops a
        /// host's entry once that dictionary is empty.
        /// </summary>
        private IDictionary hostCreators;
        private string selectedCategory;
        private ToolboxItem selectedItem;
        private EventHandler selectedCategoryChanging;
        private EventHandler selectedCategoryChanged;
        private EventHandler selectedItemChanging;
        private EventHandler selectedItemChanged;
        private EventHandler itemUsed;
        private ComponentEventHandler2 itemAdded;
        private ComponentEventHandler2 itemRemoved;
        /// <summary>
        /// Seeds the default category entry and the DefaultKey entry with empty lists, which later
        /// lookups such as GetToolboxItems() and RemoveToolboxItem cast and use without a null
        /// check.
        /// </summary>
        public ToolboxService()
        {
            IList list;
            // The initial default category name comes from Module.DecryptString, and
            // SetDefaultCategory can replace it later.
            this.defaultCategory = Module.DecryptString("SourceCodeEditor", 4);
            this.categoryItems = new ListDictionary();
            this.hostItems = new ListDictionary();
            this.allItems = new ArrayList();
            this.creators = new HybridDictionary();
            this.hostCreators = new ListDictionary();
            this.selectedCategory = null;
            this.selectedItem = null;
            list = new ArrayList();
            this.categoryItems.Add(this.defaultCategory, list);
            list = new ArrayList();
            this.hostItems.Add(DefaultKey, list);
        }

        public string GetDefaultCategory()
        {
            return this.defaultCategory;
        }
        /// <summary>
        /// Only the name changes: no list is created for the new category, so AddItemCore creates
        /// one on first use.
        /// </summary>
        public void SetDefaultCategory(string category)
        {
            this.defaultCategory = category;
        }

        /// <summary>
        /// Passing the current designer again does nothing. A non-null designer gets this instance
        /// added to its Host's services, while null removes the service from the previously set
        /// designer's Host before the field is cleared.
        /// </summary>
        public void SetDesigner(FormDesigner formDesigner)
        {
            if (this.designer == formDesigner)
            {
                return;
            }
            if (formDesigner != null)
            {
                formDesigner.Host.AddService(typeof(IToolboxService), this);
            }
            else if (this.designer != null)
            {
                this.designer.Host.RemoveService(typeof(IToolboxService));
            }
            this.designer = formDesigner;
        }

        public FormDesigner GetDesigner()
        {
            return this.designer;
        }

        CategoryNameCollection IToolboxService.CategoryNames
        {
            get
            {
                // Returns a snapshot of the current keys, so callers can enumerate it while
                // categories are added or lists change.
                string[] items = new string[this.categoryItems.Count];
                this.categoryItems.Keys.CopyTo(items, 0);
                return new CategoryNameCollection(items);
            }
        }
        string IToolboxService.SelectedCategory
        {
            get
            {
                return this.selectedCategory;
            }
            set
            {
                // String != compares contents, so setting an equal name raises no events; Changing
                // handlers run while the old value is still readable.
                if (value != this.selectedCategory)
                {
                    this.OnSelectedCategoryChanging();
                    this.selectedCategory = value;
                    this.OnSelectedCategoryChanged();
                }
            }
        }
        public void AddCreator(ToolboxItemCreatorCallback creator, string format)
        {
            this.AddCreator(creator, format, null);
        }

        /// <summary>
        /// Global creators use Add, which throws if the format is already registered. Per-host
        /// creators use the indexer, so registering a format again for a host replaces the earlier
        /// callback. A host's dictionary is created on its first registration.
        /// </summary>
        public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
        {
            IDictionary dictionary;
            if (host == null)
            {
                this.creators.Add(format, creator);
                return;
            }
            dictionary = (IDictionary)this.hostCreators[host];
            if (dictionary == null)
            {
                dictionary = new HybridDictionary();
                this.hostCreators.Add(host, dictionary);
            }
            dictionary[format] = creator;
        }

        private void AddItemCore(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            IList list;
            IList list2;
            // A null, empty or whitespace-only category, such as "  ", falls back to the default
            // category name.
            if (category == null || category.Trim().Length == 0)
            {
                category = this.defaultCategory;
            }
            // The item goes into allItems, then a host list, then a category list, and only then
            // is ItemAdded raised, so handlers already see it in every query.
            this.allItems.Add(toolboxItem);
            if (host != null)
            {
                // Host lists are created on demand; ListDictionary.Add cannot hit a duplicate here
                // because the lookup just returned null for this key.
                list2 = (IList)this.hostItems[host];
                if (list2 == null)
                {
                    list2 = new ArrayList();
                    this.hostItems.Add(host, list2);
                }
                list2.Add(toolboxItem);
            }
            else
            {
                list2 = (IList)this.hostItems[DefaultKey];
                list2.Add(toolboxItem);
            }
            if (category != null)
            {
                list = (IList)this.categoryItems[category];
                if (list == null)
                {
                    list = new ArrayList();
                    this.categoryItems.Add(category, list);
                }
                list.Add(toolboxItem);
            }
            else
            {
                list = (IList)this.categoryItems[this.defaultCategory];
                list.Add(toolboxItem);
            }
            // Handlers receive the resolved category, so a null or blank argument arrives as the
            // default category name.
            this.OnItemAdded(toolboxItem, category, host);
        }

        /// <summary>
        /// Linked items are stored the same way as other items; the host decides which list they
        /// join.
        /// </summary>
        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            this.AddItemCore(toolboxItem, category, host);
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host)
        {
            this.AddLinkedToolboxItem(toolboxItem, null, host);
        }

        public void AddToolboxItem(ToolboxItem toolboxItem)
        {
            this.AddItemCore(toolboxItem, null, null);
        }

        public void AddToolboxItem(ToolboxItem toolboxItem, string category)
        {
            this.AddItemCore(toolboxItem, category, null);
        }

        /// <summary>
        /// Reads a ToolboxItem out of an IDataObject, such as a drag-and-drop payload; any other
        /// object, or one without ToolboxItem data, yields null. Unlike the host overload, this one
        /// does not check whether the item is registered.
        /// </summary>
        public ToolboxItem DeserializeToolboxItem(object serializedObject)
        {
            if ((serializedObject is IDataObject) && ((IDataObject)serializedObject).GetDataPresent(typeof(ToolboxItem)))
            {
                return (ToolboxItem)((IDataObject)serializedObject).GetData(typeof(ToolboxItem));
            }
            return null;
        }

        /// <summary>
        /// Returns the item only when host is non-null and the item is in that host's list or in
        /// the DefaultKey list. Membership uses ArrayList.Contains, so it rests on the item's
        /// Equals.
        /// </summary>
        public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
        {
            ArrayList arrayList;
            ToolboxItem result;
            if (!(serializedObject is IDataObject))
            {
                return null;
            }
            if (!((IDataObject)serializedObject).GetDataPresent(typeof(ToolboxItem)))
            {
                return null;
            }
            result = (ToolboxItem)((IDataObject)serializedObject).GetData(typeof(ToolboxItem));
            if (host == null)
            {
                return null;
            }
            arrayList = (ArrayList)this.hostItems[host];
            if (arrayList != null && arrayList.Contains(result))
            {
                return result;
            }
            arrayList = (ArrayList)this.hostItems[DefaultKey];
            if (arrayList != null && arrayList.Contains(result))
            {
                return result;
            }
            return null;
        }

        public ToolboxItem GetSelectedToolboxItem()
        {
            return this.selectedItem;
        }

        public ToolboxItem GetSelectedToolboxItem(IDesignerHost host)
        {
            // Checks the host's own list first, then the DefaultKey list; an item that sits only
            // in another host's list yields null.
            IList list = (IList)this.hostItems[host];
            if (list != null && list.Contains(this.selectedItem))
            {
                return this.selectedItem;
            }
            list = (IList)this.hostItems[DefaultKey];
            if (list.Contains(this.selectedItem))
            {
                return this.selectedItem;
            }
            return null;
        }

        public ToolboxItemCollection GetToolboxItems()
        {
            // Copies allItems, so an item added more than once appears more than once.
            ToolboxItem[] array = new ToolboxItem[this.allItems.Count];
            this.allItems.CopyTo(array);
            return new ToolboxItemCollection(array);
        }

        /// <summary>
        /// A null category reads the default category's list.
        /// </summary>
        public ToolboxItemCollection GetToolboxItems(string category)
        {
            if (category == null)
            {
                category = this.defaultCategory;
            }
            ArrayList arrayList = (ArrayList)this.categoryItems[category];
            ToolboxItem[] items = (ToolboxItem[])arrayList.ToArray(typeof(ToolboxItem));
            return new ToolboxItemCollection(items);
        }

        /// <summary>
        /// Intersects the host's list with the category's list and keeps host-list order: with host
        /// list [A, B, C] and category list [C, A] the result is [A, C]. A null host reads the
        /// DefaultKey list, and when a host is given its DefaultKey items are not included.
        /// </summary>
        public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
        {
            ArrayList arrayList;
            ArrayList arrayList2;
            ArrayList arrayList3;
            if (category == null)
            {
                category = this.defaultCategory;
            }
            if (host != null)
            {
                arrayList = (ArrayList)this.hostItems[host];
            }
            else
            {
                arrayList = (ArrayList)this.hostItems[DefaultKey];
            }
            arrayList2 = (ArrayList)this.categoryItems[category];
            arrayList3 = new ArrayList();
            foreach (ToolboxItem toolboxItem in arrayList)
            {
                if (arrayList2.Contains(toolboxItem))
                {
                    arrayList3.Add(toolboxItem);
                }
            }
            ToolboxItem[] items = new ToolboxItem[arrayList3.Count];
            arrayList3.CopyTo(items);
            return new ToolboxItemCollection(items);
        }

        /// <summary>
        /// Host-specific items come first, followed by every DefaultKey item: with host list [A]
        /// and default list [B, C] the result is [A, B, C]. A null or unknown host yields only the
        /// default items.
        /// </summary>
        public ToolboxItemCollection GetToolboxItemsForHost(IDesignerHost host)
        {
            ArrayList arrayList = new ArrayList();
            if (host != null)
            {
                ArrayList hostList = (ArrayList)this.hostItems[host];
                if (hostList != null)
                {
                    arrayList.AddRange(hostList);
                }
            }
            arrayList.AddRange((ArrayList)this.hostItems[DefaultKey]);
            ToolboxItem[] items = new ToolboxItem[arrayList.Count];
            arrayList.CopyTo(items);
            return new ToolboxItemCollection(items);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to GetToolboxItemsForHost, so interface
        /// callers also get the DefaultKey items.
        /// </summary>
        ToolboxItemCollection IToolboxService.GetToolboxItems(IDesignerHost host)
        {
            return this.GetToolboxItemsForHost(host);
        }
        public bool IsSupported(object serializedObject, ICollection filterAttributes)
        {
            return false;
        }

        public bool IsSupportedForHost(object serializedObject, IDesignerHost host)
        {
            return false;
        }

        bool IToolboxService.IsSupported(object serializedObject, IDesignerHost host)
        {
            return this.IsSupportedForHost(serializedObject, host);
        }

        /// <summary>
        /// True only for an IDataObject that carries ToolboxItem data; registration is not checked.
        /// </summary>
        public bool IsToolboxItem(object serializedObject)
        {
            if (serializedObject is IDataObject)
            {
                if (((IDataObject)serializedObject).GetDataPresent(typeof(ToolboxItem)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the one-argument overload, this one reads the item and requires it to be
        /// registered for host or under DefaultKey; a null host always gives false.
        /// </summary>
        public bool IsToolboxItem(object serializedObject, IDesignerHost host)
        {
            ArrayList arrayList;
            ToolboxItem toolboxItem;
            if (serializedObject is IDataObject)
            {
                if (((IDataObject)serializedObject).GetDataPresent(typeof(ToolboxItem)))
                {
                    toolboxItem = (ToolboxItem)((IDataObject)serializedObject).GetData(typeof(ToolboxItem));
                    if (host != null)
                    {
                        arrayList = (ArrayList)this.hostItems[host];
                        if (arrayList != null && arrayList.Contains(toolboxItem))
                        {
                            return true;
                        }
                        arrayList = (ArrayList)this.hostItems[DefaultKey];
                        if (arrayList != null && arrayList.Contains(toolboxItem))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public void Refresh()
        {
        }

        public void RemoveCreator(string format)
        {
            this.RemoveCreator(format, null);
        }

        /// <summary>
        /// With a host, the format is removed from that host's dictionary, and the entry is dropped
        /// once the dictionary is empty, so AddCreator builds a fresh one next time. Without a
        /// host, the global table is used. Removing an absent format does nothing.
        /// </summary>
        public void RemoveCreator(string format, IDesignerHost host)
        {
            HybridDictionary hybridDictionary;
            if (host != null)
            {
                hybridDictionary = this.hostCreators[host] as HybridDictionary;
                if (hybridDictionary != null)
                {
                    hybridDictionary.Remove(format);
                    if (hybridDictionary.Count == 0)
                    {
                        this.hostCreators.Remove(host);
                        return;
                    }
                }
            }
            else
            {
                this.creators.Remove(format);
            }
        }

        /// <summary>
        /// Removes one occurrence from allItems, from each category list and from the DefaultKey
        /// list; lists kept for specific hosts are left unchanged. ItemRemoved is raised with a
        /// null category and a null host.
        /// </summary>
        public void RemoveToolboxItem(ToolboxItem toolboxItem)
        {
            ArrayList arrayList = null;
            this.allItems.Remove(toolboxItem);
            // CategoryNames returns a copied array, so changes to categoryItems do not disturb the
            // loop. Every category key was added together with a list, so the cast never yields
            // null.
            IEnumerator enumerator = ((IToolboxService)this).CategoryNames.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string text = (string)enumerator.Current;
                    arrayList = (ArrayList)this.categoryItems[text];
                    arrayList.Remove(toolboxItem);
                }
            }
            finally
            {
                IDisposable disposable = (enumerator as IDisposable);
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            arrayList = (ArrayList)this.hostItems[DefaultKey];
            arrayList.Remove(toolboxItem);
            this.OnItemRemoved(toolboxItem, null, null);
        }

        /// <summary>
        /// Removes the item from allItems and from the named category only; other category lists
        /// and all host lists keep it.
        /// </summary>
        public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
        {
            this.allItems.Remove(toolboxItem);
            ArrayList arrayList = (ArrayList)this.categoryItems[category];
            arrayList.Remove(toolboxItem);
            this.OnItemRemoved(toolboxItem, category, null);
        }

        /// <summary>
        /// Only raises ItemUsed; the selection is not cleared.
        /// </summary>
        public void SelectedToolboxItemUsed()
        {
            this.OnItemUsed();
        }

        public object SerializeToolboxItem(ToolboxItem toolboxItem)
        {
            return null;
        }

        /// <summary>
        /// Returns false when nothing is selected or when the selected item's DisplayName equals
        /// the string from Module.DecryptString; otherwise returns true.
        /// </summary>
        public bool SetCursor()
        {
            if (this.selectedItem == null)
            {
                return false;
            }
            if (this.selectedItem.DisplayName == Module.DecryptString("NOT SUPPORTED", 18))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any item can be selected, registered or not; Changing handlers run before the field
        /// changes and Changed handlers run after.
        /// </summary>
        public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            if (toolboxItem != this.selectedItem)
            {
                this.OnSelectedItemChanging();
                this.selectedItem = toolboxItem;
                this.OnSelectedItemChanged();
            }
        }

        /// <summary>
        /// Each On method below invokes its delegate only when at least one handler is attached and
        /// passes this instance as the sender.
        /// </summary>
        private void OnSelectedCategoryChanging()
        {
            if (this.selectedCategoryChanging != null)
            {
                this.selectedCategoryChanging(this, EventArgs.Empty);
            }
        }

        private void OnSelectedItemChanged()
        {
            if (this.selectedItemChanged != null)
            {
                this.selectedItemChanged(this, EventArgs.Empty);
            }
        }

        private void OnSelectedItemChanging()
        {
            if (this.selectedItemChanging != null)
            {
                this.selectedItemChanging(this, EventArgs.Empty);
            }
        }

        private void OnSelectedCategoryChanged()
        {
            if (this.selectedCategoryChanged != null)
            {
                this.selectedCategoryChanged(this, EventArgs.Empty);
            }
        }

        private void OnItemUsed()
        {
            if (this.itemUsed != null)
            {
                this.itemUsed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds a new ToolboxItemEventArgs for each raise from the item, category and host given
        /// by the caller.
        /// </summary>
        private void OnItemAdded(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            if (this.itemAdded != null)
            {
                this.itemAdded(this, new ToolboxItemEventArgs(toolboxItem, category, host));
            }
        }

        private void OnItemRemoved(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            if (this.itemRemoved != null)
            {
                this.itemRemoved(this, new ToolboxItemEventArgs(toolboxItem, category, host));
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so concurrent add and remove calls do not lose
        /// handlers while delegates are combined; the same holds for every accessor below.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddSelectedCategoryChanging(EventHandler handler)
        {
            this.selectedCategoryChanging += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveSelectedCategoryChanging(EventHandler handler)
        {
            this.selectedCategoryChanging -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddSelectedCategoryChanged(EventHandler handler)
        {
            this.selectedCategoryChanged += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveSelectedCategoryChanged(EventHandler handler)
        {
            this.selectedCategoryChanged -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddSelectedItemChanging(EventHandler handler)
        {
            this.selectedItemChanging += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveSelectedItemChanging(EventHandler handler)
        {
            this.selectedItemChanging -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddSelectedItemChanged(EventHandler handler)
        {
            this.selectedItemChanged += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveSelectedItemChanged(EventHandler handler)
        {
            this.selectedItemChanged -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddItemUsed(EventHandler handler)
        {
            this.itemUsed += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveItemUsed(EventHandler handler)
        {
            this.itemUsed -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddItemAdded(ComponentEventHandler2 handler)
        {
            this.itemAdded += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveItemAdded(ComponentEventHandler2 handler)
        {
            this.itemAdded -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddItemRemoved(ComponentEventHandler2 handler)
        {
            this.itemRemoved += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveItemRemoved(ComponentEventHandler2 handler)
        {
            this.itemRemoved -= handler;
        }

        /// <summary>
        /// Runs once before the first instance is created, so the constructor can already use
        /// DefaultKey as a hostItems key.
        /// </summary>
        static ToolboxService()
        {
            DefaultKey = Module.DecryptString("ALL", 7);
        }
    }
}
