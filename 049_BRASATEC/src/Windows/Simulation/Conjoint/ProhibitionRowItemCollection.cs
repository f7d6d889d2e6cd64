/*
 * Keeps a list of prohibition rows that share one set of attribute keys, and gives subscribers a
 * single event for value edits in any row. ItemTemplate, when set, is the authority for the key
 * set, and AddKey, RemoveKey and ChangeKey edit it alongside every row. Each row's ValueChanged is
 * hooked to OnValueChanged, which forwards to the collection's DictionaryValueChanged subscribers.
 * Rows are hooked when they arrive or a subscriber is added, and unhooked when they leave or the
 * list is cleared.
 */
using BRASATEC.Windows.Application;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Collections.Specialized;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class ProhibitionRowItemCollection : ObservableCollection<ProhibitionRowItem>
    {
        public ProhibitionRowItemCollection(ProhibitionRowItem template = null)
        {
            if (template != null)
                this.ItemTemplate = template;
        }

        public ProhibitionRowItemCollection(IEnumerable<ProhibitionRowItem> collection, ProhibitionRowItem template = null)
            :base(collection)
        {
            // An explicit template wins; otherwise EmptyCopy of the first row becomes the
            // template, so the key set outlives the rows. With neither, ItemTemplate stays null
            // and key queries fall back to the first row.
            if (template != null)
                this.ItemTemplate = template;
            else if (collection != null && collection.Count() > 0)
                this.ItemTemplate = collection.First().EmptyCopy();
        }

        #region ItemTemplate

        public BindableDynamicDictionary ItemTemplate { get; set; }

        /// <summary>
        /// Returns null when there is no template and the collection is empty or starts with a null
        /// row, so callers must handle null.
        /// </summary>
        public IEnumerable<string> GetDynamicMemberNames()
        {
            if (this.ItemTemplate != null)
                return this.ItemTemplate.GetDynamicMemberNames();

            if (this.Count() > 0 && this.First() != null)
                return this.First().GetDynamicMemberNames();

            return null;
        }

        public bool ContainsKey(string key)
        {
            if (this.ItemTemplate != null)
                return this.ItemTemplate.ContainsKey(key);

            return this.Count() > 0 && this.First() != null && this.First().ContainsKey(key);
        }

        /// <summary>
        /// Applies to the template too, so the key set it reports stays in step with the rows.
        /// </summary>
        public void AddKey(string key, object defaultvalue = null)
        {
            if (this.ItemTemplate != null)
                this.ItemTemplate[key] = defaultvalue;

            foreach (var item in this.Items)
                item[key] = defaultvalue;
        }

        public void RemoveKey(string key)
        {
            if (this.ItemTemplate != null)
                this.ItemTemplate.RemoveKey(key);

            foreach (var item in this.Items)
                item.RemoveKey(key);
        }

        public void ChangeKey(string oldkey, string newkey)
        {
            if (this.ItemTemplate != null)
                this.ItemTemplate.ChangeKey(oldkey, newkey);

            foreach (var item in this.Items)
                item.ChangeKey(oldkey, newkey);
        }

        #endregion

        private event DictionaryValueChangedEventHandler valuechanged;

        #region flattening
        /// <summary>
        /// A subscriber is hooked on the collection once; each current row forwards through OnValueChanged.
        /// </summary>
        public event DictionaryValueChangedEventHandler DictionaryValueChanged
        {
            add
            {
                // Skips a handler already present, so adding the same handler twice still calls it
                // once per change.
                if (valuechanged == null || !valuechanged.GetInvocationList().Contains(value))
                    this.valuechanged += value;

                // Rows passed to the constructor are copied in without a CollectionChanged event,
                // so they are hooked here. Removing first stops a row that was already hooked on
                // insertion from forwarding twice.
                foreach (var item in this.Items)
                {
                    item.ValueChanged -= OnValueChanged;
                    item.ValueChanged += OnValueChanged;
                }
            }
            remove
            {
                this.valuechanged -= value;
                foreach (var item in this.Items)
                    item.ValueChanged -= value;
            }
        }

        /// <summary>
        /// Rows forward through OnValueChanged while they are in the collection.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Replace carries both lists, so outgoing rows are unhooked and incoming rows hooked.
            if ((e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace) && e.OldItems != null)
                foreach (var item in e.OldItems.Cast<ProhibitionRowItem>())
                    item.ValueChanged -= OnValueChanged;

            if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) && e.NewItems != null)
                foreach (var item in e.NewItems.Cast<ProhibitionRowItem>())
                    item.ValueChanged += new DictionaryValueChangedEventHandler(OnValueChanged);

            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            // Clearing raises a Reset event with no OldItems, so rows would stay hooked unless
            // they are unhooked here first.
            foreach (var item in this.Items)
                item.ValueChanged -= OnValueChanged;
            base.ClearItems();
        }

        private void OnValueChanged(object sender, DictionaryValueChangedEventArgs e)
        {
            // Passes the row as sender, so subscribers can tell which row changed.
            if (valuechanged != null)
                valuechanged(sender, e);
        }
        #endregion
    }
}
