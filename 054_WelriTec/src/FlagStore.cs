/// <summary>
/// Holds eight boolean flags on top of AttributeStore. Each property maps to its own numeric
/// attribute key, from 15050 to 15120, and reads or writes it through the inherited GetAttr and
/// SetAttr. The class always reports the BrightGreen color index.
/// </summary>
internal class FlagStore : AttributeStore {

        internal override ColorIndex ColorIndex
        {
            get { return ColorIndex.BrightGreen; }
        }

        internal bool IsVisible
        {
            // The getter unboxes with a cast, so a key holding null or a non-bool value throws
            // rather than reading as false; every flag here behaves this way.
            get { return (bool)GetAttr(15050); }
            set { SetAttr(15050, value, value); }
        }

        internal bool IsEnabled
        {
            get { return (bool)GetAttr(15060); }
            set { SetAttr(15060, value, value); }
        }

        internal bool IsLocked
        {
            get { return (bool)GetAttr(15070); }
            set { SetAttr(15070, value, value); }
        }

        internal bool IsHidden
        {
            get { return (bool)GetAttr(15080); }
            set { SetAttr(15080, value, value); }
        }

        internal bool IsReadOnly
        {
            get { return (bool)GetAttr(15090); }
            set { SetAttr(15090, value, value); }
        }

        internal bool IsSelected
        {
            get { return (bool)GetAttr(15100); }
            set { SetAttr(15100, value, value); }
        }

        internal bool IsExpanded
        {
            // IsExpanded and IsPinned use keys 15120 and 15110. Giving two flags the same key
            // would make them share one stored value.
            get { return (bool)GetAttr(15120); }
            set { SetAttr(15120, value, value); }
        }

        internal bool IsPinned
        {
            get { return (bool)GetAttr(15110); }
            set { SetAttr(15110, value, value); }
        }

        public FlagStore()
        {
        }
}
