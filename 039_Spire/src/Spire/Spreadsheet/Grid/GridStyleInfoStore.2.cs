/*
 * Each class here is a style store that registers its typed properties once, in a static
 * constructor, in a single StaticData table tied to a companion style-info type. The
 * StaticDataStore override gives every instance that shared table, so base-class code sees the
 * same property set for all instances of a store type. Clone builds an empty store of the same
 * concrete type, and the inherited Copy fills it from the current one. Some stores also change
 * per-property XML serialization on the shared descriptors. Two stores derive from
 * GridStyleInfoStore, and the rest derive from StyleInfoStoreBase.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using Spire.Windows.Styles;
    using System.Windows.Media.Imaging;
    using Spire.Spreadsheet.Cells;

    // Spire.Spreadsheet.Grid.GridTimeSpanEditStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class GridTimeSpanEditStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// The runtime runs this once per type before first use, so the descriptor table and the
        /// sd-prefixed descriptor fields are built once and shared by all instances. The order of
        /// AddProperty calls is the order in which properties are added to the table.
        /// </summary>
        static GridTimeSpanEditStyleInfoStore()
        {
            // Binds this store type to GridTimeSpanEditStyleInfo. The final argument is true here
            // and in the other StyleInfoStoreBase stores, and false in the two SpreadData stores
            // below.
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridTimeSpanEditStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridTimeSpanEditStyleInfo),true);
            sdShowSeconds = staticData.AddProperty(typeof(bool), "ShowSeconds");
            sdUnusedName = staticData.AddProperty(typeof(string), "UnusedName");
            sdSnapFGValue = staticData.AddProperty(typeof(bool), "SnapFGValue");
            // Maximum and Minimum are plain TimeSpan values, so neither can be left null the way
            // the currency store's Minimum can.
            sdMaximum = staticData.AddProperty(typeof(System.TimeSpan), "Maximum");
            sdMinimum = staticData.AddProperty(typeof(System.TimeSpan), "Minimum");
            sdUnusedTypeName = staticData.AddProperty(typeof(string), "UnusedTypeName");
            sdCaptionHourContent = staticData.AddProperty(typeof(bool), "CaptionHourContent");
        }
        public GridTimeSpanEditStyleInfoStore()
        {
        }
        /// <summary>
        /// Returns the static table rather than per-instance data, so swapping it would change the
        /// property schema of every instance of this type at once.
        /// </summary>
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// The new store is created empty and Copy moves values from this instance into it. The
        /// result is typed as object to match the override, so callers cast it back to the store
        /// type.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridTimeSpanEditStyleInfoStore();
            this.Copy(store);
            return store;
        }
   }

    // Spire.Spreadsheet.Grid.GridErrorStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class GridErrorStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// Registers ten descriptors for error display, then adjusts one of them after
        /// registration. The adjustment needs the descriptor returned by AddProperty, so it must
        /// come after that call.
        /// </summary>
        static GridErrorStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridErrorStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridErrorStyleInfo),true);
            sdErrorType = staticData.AddProperty(typeof(ErrorType), "ErrorType");
            sdImageContentAlignment = staticData.AddProperty(typeof(ImageContentAlignment), "ImageContentAlignment");
            sdImage = staticData.AddProperty(typeof(BitmapImage), "Image");
            sdImageName = staticData.AddProperty(typeof(string), "ImageName");
            sdMessage = staticData.AddProperty(typeof(string), "Message");
            sdForeground = staticData.AddProperty(typeof(System.Windows.Media.Brush), "Foreground");
            sdBackground = staticData.AddProperty(typeof(System.Windows.Media.Brush), "Background");
            sdIconWidth = staticData.AddProperty(typeof(System.Windows.GridLength), "IconWidth");
            sdMessageWidth = staticData.AddProperty(typeof(System.Windows.GridLength), "MessageWidth");
            sdMargins = staticData.AddProperty(typeof(CellMarginsInfo), "Margins");
            // XML serialization skips the BitmapImage value. ImageName is a separate string
            // descriptor, and this setting does not affect it.
            sdImage.SerializeXmlBehavior = SerializeXmlBehavior.Skip;
        }
        public GridErrorStyleInfoStore()
        {
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// Follows the same clone pattern: a fresh GridErrorStyleInfoStore is filled by Copy. The
        /// Skip setting on Image concerns XML output and is not applied in this method.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridErrorStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }

    // Spire.Spreadsheet.Grid.GridCurrencyEditStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class GridCurrencyEditStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// Minimum is registered as a nullable decimal while Maximum is a plain decimal. The
        /// Minimum slot can therefore hold null, but Maximum cannot.
        /// </summary>
        static GridCurrencyEditStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridCurrencyEditStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridCurrencyEditStyleInfo),true);
            sdMaximum = staticData.AddProperty(typeof(decimal), "Maximum");
            sdPositiveSign = staticData.AddProperty(typeof(bool), "PositiveSign");
            sdSnapFGValue = staticData.AddProperty(typeof(bool), "SnapFGValue");
            sdMinimum = staticData.AddProperty(typeof(decimal?), "Minimum");
            sdUnusedDecimal = staticData.AddProperty(typeof(decimal), "UnusedDecimal");
        }
        public GridCurrencyEditStyleInfoStore()
        {
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// A fresh GridCurrencyEditStyleInfoStore is filled from this one by Copy and returned as
        /// object.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridCurrencyEditStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }

    // Spire.Spreadsheet.Grid.GridDoubleEditStyleInfoStore
    partial class GridDoubleEditStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// Value is registered as a nullable double, so a missing value is possible. Maximum and
        /// Minimum are plain doubles, and the two validation descriptors use separate enum-like
        /// control types.
        /// </summary>
        static GridDoubleEditStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridDoubleEditStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridDoubleEditStyleInfo), true);
            sdValue = staticData.AddProperty(typeof(double?), "Value");
            sdPositiveSign = staticData.AddProperty(typeof(bool), "PositiveSign");
            sdMaximum = staticData.AddProperty(typeof(double), "Maximum");
            sdMinimum = staticData.AddProperty(typeof(double), "Minimum");
            sdSnapFGValue = staticData.AddProperty(typeof(bool), "SnapFGValue");
            sdMinValidation = staticData.AddProperty(typeof(Spire.Windows.Controls.MinValidation), "MinValidation");
            sdMaxValidation = staticData.AddProperty(typeof(Spire.Windows.Controls.MaxValidation), "MaxValidation");
        }
        public GridDoubleEditStyleInfoStore()
        {
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// A fresh GridDoubleEditStyleInfoStore receives this store's values through Copy.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridDoubleEditStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }

    // Spire.Spreadsheet.Grid.GridIntegerEditStyleInfoStore
    partial class GridIntegerEditStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// Value and Maximum are plain ints. Unlike the double store, no Minimum or SnapFGValue
        /// property is registered, so only the upper bound is held as a value here.
        /// </summary>
        static GridIntegerEditStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridIntegerEditStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridIntegerEditStyleInfo), true);
            sdValue = staticData.AddProperty(typeof(int), "Value");
            sdPositiveSign = staticData.AddProperty(typeof(bool), "PositiveSign");
            sdMaximum = staticData.AddProperty(typeof(int), "Maximum");
            sdMinValidation = staticData.AddProperty(typeof(Spire.Windows.Controls.MinValidation), "MinValidation");
            sdMaxValidation = staticData.AddProperty(typeof(Spire.Windows.Controls.MaxValidation), "MaxValidation");
        }
        public GridIntegerEditStyleInfoStore()
        {
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// A fresh GridIntegerEditStyleInfoStore receives this store's values through Copy.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridIntegerEditStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }

    // Spire.Spreadsheet.Grid.GridPercentEditStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class GridPercentEditStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// Registers only three decimal and bool descriptors. Both bounds are plain decimal, unlike
        /// the currency store's nullable Minimum.
        /// </summary>
        static GridPercentEditStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridPercentEditStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridPercentEditStyleInfo),true);
            sdMaximum = staticData.AddProperty(typeof(decimal), "Maximum");
            sdPositiveSign = staticData.AddProperty(typeof(bool), "PositiveSign");
            sdMinimum = staticData.AddProperty(typeof(decimal), "Minimum");
        }
        public GridPercentEditStyleInfoStore()
        {
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// A fresh GridPercentEditStyleInfoStore is filled by Copy and returned as object.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridPercentEditStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }

    // Spire.Spreadsheet.Grid.GridCommentStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class GridCommentStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// Registers one string content property, seven more string properties, and four Brush
        /// properties. The Brush properties form two From/To pairs named Head and Tail.
        /// </summary>
        static GridCommentStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridCommentStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridCommentStyleInfo),true);
            sdCommentContent = staticData.AddProperty(typeof(string), "CommentContent");
            sdUnusedPropertyName = staticData.AddProperty(typeof(string), "UnusedPropertyName");
            sdUnusedValue = staticData.AddProperty(typeof(string), "UnusedValue");
            sdUnusedFieldName = staticData.AddProperty(typeof(string), "UnusedFieldName");
            sdUnusedBindingPath = staticData.AddProperty(typeof(string), "UnusedBindingPath");
            sdUnusedCaptionText = staticData.AddProperty(typeof(string), "UnusedCaptionText");
            sdUnusedItemsSource = staticData.AddProperty(typeof(string), "UnusedItemsSource");
            sdUnusedText = staticData.AddProperty(typeof(string), "UnusedText");
            sdHeadFrom = staticData.AddProperty(typeof(System.Windows.Media.Brush), "HeadFrom");
            sdTailFrom = staticData.AddProperty(typeof(System.Windows.Media.Brush), "TailFrom");
            sdHeadTo = staticData.AddProperty(typeof(System.Windows.Media.Brush), "HeadTo");
            sdTailTo = staticData.AddProperty(typeof(System.Windows.Media.Brush), "TailTo");
        }
        public GridCommentStyleInfoStore()
        {
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// A fresh GridCommentStyleInfoStore receives all twelve registered values through Copy.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridCommentStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }

    // Spire.Spreadsheet.Grid.GridDropdownEditStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class GridDropdownEditStyleInfoStore : StyleInfoStoreBase
    {
        /// <summary>
        /// Registers a single bool, so this store's table holds exactly one descriptor.
        /// </summary>
        static GridDropdownEditStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridDropdownEditStyleInfoStore), typeof(Spire.Spreadsheet.Grid.GridDropdownEditStyleInfo),true);
            sdDropdownEverytime = staticData.AddProperty(typeof(bool), "DropdownEverytime");
        }
        public GridDropdownEditStyleInfoStore()
        {
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridDropdownEditStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }
    
    // Spire.Spreadsheet.Grid.SpreadDataColumnStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class SpreadDataColumnStyleInfoStore : GridStyleInfoStore
    {
        /// <summary>
        /// The emptiness check runs on every construction. The SpreadDataStyleInfo built inside it
        /// is not stored, so any effect comes only from constructing it.
        /// </summary>
        public SpreadDataColumnStyleInfoStore()
        {
            if (staticData.IsEmpty)
            {
                SpreadDataStyleInfo info = new SpreadDataStyleInfo();
            }
        }
        static SpreadDataColumnStyleInfoStore()
        {
            // The table passes false as its final argument and, like SpreadDataStyleInfoStore,
            // binds to SpreadDataStyleInfo. Only CellType is registered in it here.
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.SpreadDataColumnStyleInfoStore), typeof(Spire.Spreadsheet.Grid.SpreadDataStyleInfo),false);
            sdCellType = staticData.AddProperty(typeof(SpreadDataCellType), "CellType");
        }
        /// <summary>
        /// This internal accessor exposes the same table to other code in the assembly.
        /// StaticDataStore, in contrast, is reachable only through the class hierarchy.
        /// </summary>
        internal static StaticData StaticData
        {
            get
            {
                return staticData;
            }
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// The local variable is typed as GridStyleInfoStore because this class derives from
        /// GridStyleInfoStore rather than StyleInfoStoreBase. Copy then fills the new instance.
        /// </summary>
        public override object Clone()
        {
            GridStyleInfoStore store = new SpreadDataColumnStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }

    // Spire.Spreadsheet.Grid.SpreadDataStyleInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class SpreadDataStyleInfoStore : GridStyleInfoStore
    {
        /// <summary>
        /// Uses the same construction check as SpreadDataColumnStyleInfoStore, but tests this
        /// class's own static table.
        /// </summary>
        public SpreadDataStyleInfoStore()
        {
            if (staticData.IsEmpty)
            {
                SpreadDataStyleInfo info = new SpreadDataStyleInfo();
            }
        }
        /// <summary>
        /// Creates the table with no AddProperty calls, so the table starts empty. The IsEmpty
        /// check in the instance constructor then takes its branch for as long as nothing else adds
        /// to it.
        /// </summary>
        static SpreadDataStyleInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.SpreadDataStyleInfoStore), typeof(Spire.Spreadsheet.Grid.SpreadDataStyleInfo),false);
        }
        internal static StaticData StaticData
        {
            get
            {
                return staticData;
            }
        }
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        public override object Clone()
        {
            // A fresh SpreadDataStyleInfoStore is filled by Copy.
            GridStyleInfoStore store = new SpreadDataStyleInfoStore();
            this.Copy(store);
            return store;
        }
    }
  
    // Spire.Spreadsheet.Grid.GridFontInfoStore
    [Serializable]
    [StaticDataFieldPrefix("sd")]
    partial class GridFontInfoStore : StyleInfoStoreBase
    {
        protected override StaticData StaticDataStore
        {
            get
            {
                return staticData;
            }
        }
        /// <summary>
        /// The descriptors are static, so each construction re-applies the same setting to shared
        /// objects. The static constructor has already run by this point, which guarantees the
        /// fields are not null. FontSize, BaseLsInlines and Height keep their default
        /// serialization.
        /// </summary>
        public GridFontInfoStore()
        {
            sdFontName.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
            sdFontStretch.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
            sdFontStyle.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
            sdFontWeight.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
        }
        /// <summary>
        /// A fresh GridFontInfoStore is created first, which re-applies the string serialization
        /// settings, and Copy then transfers the font values.
        /// </summary>
        public override object Clone()
        {
            StyleInfoStoreBase store = new GridFontInfoStore();
            this.Copy(store);
            return store;
        }
        /// <summary>
        /// FontStretch, FontStyle and FontWeight use the four-argument AddProperty overload, while
        /// the other four descriptors use the two-argument form.
        /// </summary>
        static GridFontInfoStore()
        {
            staticData = new StaticData(typeof(Spire.Spreadsheet.Grid.GridFontInfoStore), typeof(Spire.Spreadsheet.Grid.GridFontInfo),true);
            // FontName holds a FontFamily object. The instance constructor makes it serialize to
            // XML as a string.
            sdFontName = staticData.AddProperty(typeof(System.Windows.Media.FontFamily), "FontName");
            sdFontSize = staticData.AddProperty(typeof(double), "FontSize");
            sdFontStretch = staticData.AddProperty(typeof(System.Windows.FontStretch), "FontStretch", 9, true);
            sdFontStyle = staticData.AddProperty(typeof(System.Windows.FontStyle), "FontStyle", 2, true);
            sdFontWeight = staticData.AddProperty(typeof(System.Windows.FontWeight), "FontWeight", 15, true);
            sdBaseLsInlines = staticData.AddProperty(typeof(System.Windows.TextDecorationCollection), "BaseLsInlines");
            sdHeight = staticData.AddProperty(typeof(int), "Height");
        }
    }
}
