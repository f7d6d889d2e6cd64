using System;

namespace Spire.Spreadsheet.Grid 
{
    #region GridTimeSpanEditStyleInfoStore
    ///<summary>
    ///Represents a store object for <see cref="GridTimeSpanEditStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
    ///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
    ///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class GridTimeSpanEditStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridTimeSpanEditStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridTimeSpanEditStyleInfoStore), typeof(GridTimeSpanEditStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(bool), "b");
	        c = a.Add(typeof(string), "c");
	        d = a.Add(typeof(bool), "d");
			e = a.Add(typeof(System.TimeSpan), "e");
	        f = a.Add(typeof(System.TimeSpan), "f");
	        g = a.Add(typeof(string), "g");
	        h = a.Add(typeof(bool), "h");
		}
	
		///<summary>
		///Initialize a new instance of GridTimeSpanEditStyleInfoStore class
		///</summary>
	    public GridTimeSpanEditStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridTimeSpanEditStyleInfo">GridTimeSpanEditStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridTimeSpanEditStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridTimeSpanEditStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridTimeSpanEditStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region GridErrorStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="GridErrorStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class GridErrorStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridErrorStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridErrorStyleInfoStore), typeof(GridErrorStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(ErrorType), "b");
	        c = a.Add(typeof(ImageContentAlignment), "c");
			d = a.Add(typeof(System.Windows.Media.Imaging.BitmapImage), "d");
	        e = a.Add(typeof(string), "e");
	        f = a.Add(typeof(string), "f");
	        g = a.Add(typeof(System.Windows.Media.Brush), "g");
	        h = a.Add(typeof(System.Windows.Media.Brush), "h");
	        i = a.Add(typeof(System.Windows.GridLength), "i");
	        j = a.Add(typeof(System.Windows.GridLength), "j");
			k = a.Add(typeof(Spire.Spreadsheet.Cells.CellMarginsInfo), "k");
			d.IsLoadingSkipped = Spire.Windows.Styles.SerializeXmlBehavior.Skip;//Skip serialization or de-serialization of the property
		}
	
		///<summary>
		///Initialize a new instance of GridErrorStyleInfoStore class
		///</summary>
	    public GridErrorStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridErrorStyleInfo">GridErrorStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridErrorStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridErrorStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridErrorStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region GridCurrencyEditStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="GridCurrencyEditStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class GridCurrencyEditStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridCurrencyEditStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridCurrencyEditStyleInfoStore), typeof(GridCurrencyEditStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(decimal), "b");
	        c = a.Add(typeof(bool), "c");
			d = a.Add(typeof(bool), "d");
	        e = a.Add(typeof(System.Nullable< decimal >), "e");
	        f = a.Add(typeof(decimal), "f");
		}
	
		///<summary>
		///Initialize a new instance of GridCurrencyEditStyleInfoStore class
		///</summary>
	    public GridCurrencyEditStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridCurrencyEditStyleInfo">GridCurrencyEditStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridCurrencyEditStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridCurrencyEditStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridCurrencyEditStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region GridDoubleEditStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="GridDoubleEditStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
	internal partial class GridDoubleEditStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridDoubleEditStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridDoubleEditStyleInfoStore), typeof(GridDoubleEditStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(System.Nullable< double >), "b");
	        c = a.Add(typeof(bool), "c");
			d = a.Add(typeof(double), "d");
	        e = a.Add(typeof(double), "e");
	        f = a.Add(typeof(bool), "f");
	        g = a.Add(typeof(Spire.Windows.Controls.MinValidation), "g");
	        h = a.Add(typeof(Spire.Windows.Controls.MaxValidation), "h");
		}
	
		///<summary>
		///Initialize a new instance of GridDoubleEditStyleInfoStore class
		///</summary>
	    public GridDoubleEditStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridDoubleEditStyleInfo">GridDoubleEditStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridDoubleEditStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridDoubleEditStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridDoubleEditStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region GridIntegerEditStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="GridIntegerEditStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
	internal partial class GridIntegerEditStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridIntegerEditStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridIntegerEditStyleInfoStore), typeof(GridIntegerEditStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(int), "b");
	        c = a.Add(typeof(bool), "c");
			d = a.Add(typeof(int), "d");
	        e = a.Add(typeof(Spire.Windows.Controls.MinValidation), "e");
	        f = a.Add(typeof(Spire.Windows.Controls.MaxValidation), "f");
		}
	
		///<summary>
		///Initialize a new instance of GridIntegerEditStyleInfoStore class
		///</summary>
	    public GridIntegerEditStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridIntegerEditStyleInfo">GridIntegerEditStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridIntegerEditStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridIntegerEditStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridIntegerEditStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region GridPercentEditStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="GridPercentEditStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class GridPercentEditStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridPercentEditStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridPercentEditStyleInfoStore), typeof(GridPercentEditStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(decimal), "b");
	        c = a.Add(typeof(bool), "c");
			d = a.Add(typeof(decimal), "d");
		}
	
		///<summary>
		///Initialize a new instance of GridPercentEditStyleInfoStore class
		///</summary>
	    public GridPercentEditStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridPercentEditStyleInfo">GridPercentEditStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridPercentEditStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridPercentEditStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridPercentEditStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region GridCommentStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="GridCommentStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class GridCommentStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridCommentStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridCommentStyleInfoStore), typeof(GridCommentStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(string), "b");
	        c = a.Add(typeof(string), "c");
	        d = a.Add(typeof(string), "d");
	        e = a.Add(typeof(string), "e");
	        f = a.Add(typeof(string), "f");
	        g = a.Add(typeof(string), "g");
	        h = a.Add(typeof(string), "h");
	        i = a.Add(typeof(string), "i");
	        j = a.Add(typeof(System.Windows.Media.Brush), "j");
			k = a.Add(typeof(System.Windows.Media.Brush), "k");
	        l = a.Add(typeof(System.Windows.Media.Brush), "l");
	        m = a.Add(typeof(System.Windows.Media.Brush), "m");
		}
	
		///<summary>
		///Initialize a new instance of GridCommentStyleInfoStore class
		///</summary>
	    public GridCommentStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridCommentStyleInfo">GridCommentStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridCommentStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridCommentStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridCommentStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region GridDropdownEditStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="GridDropdownEditStyleInfo"/> object to define all properties that does not support in WPF inheritance model.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class GridDropdownEditStyleInfoStore : StyleInfoStoreBase
	{
	
	    static GridDropdownEditStyleInfoStore()
	    {
	     
			a = new Spire.Windows.Styles.StaticData(typeof(GridDropdownEditStyleInfoStore), typeof(GridDropdownEditStyleInfo), true);//StaticData for type of store object itself
	        b = a.Add(typeof(bool), "b");
		}
	
		///<summary>
		///Initialize a new instance of GridDropdownEditStyleInfoStore class
		///</summary>
	    public GridDropdownEditStyleInfoStore() : base()
	    {
			
	    }
	    
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridDropdownEditStyleInfo">GridDropdownEditStyleInfo object</see></summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
				return a;
			}
		}
	
		///<summary>
		///Creates a new <see cref="GridDropdownEditStyleInfoStore"/> object that is a copy of the current instance.
		///</summary>
		/// <returns>
		/// A new object that is a copy of this <see cref="GridDropdownEditStyleInfoStore"/> instance.
		/// </returns>
	    public override object Clone()
	    {
			StyleInfoStoreBase store = new GridDropdownEditStyleInfoStore();
	        base.BuildClone(store);
	        return store;
	    }
	}
	#endregion

	#region SpreadDataColumnStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="SpreadDataStyleInfo"/> class object to encapsulate collection of dependency property have same default value for all different instance of same type.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class SpreadDataColumnStyleInfoStore : GridStyleInfoStore
	{
		#region Constructor

		///<summary>
		///Initializes a new instance of <see cref="SpreadDataColumnStyleInfoStore"/> class with default values.
		///</summary>
		public SpreadDataColumnStyleInfoStore()
		{
			if (StaticData.IsEmpty)
				new SpreadDataStyleInfo();
		}
			
		#endregion

		#region Properties
		
		internal static Spire.Windows.Styles.StaticData StaticData
		{
		    get { return bva; }
		}
		
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="SpreadDataStyleInfo">SpreadDataStyleInfo</see> object</summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
			    return bva;
			}
		}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Creates a new <see cref="SpreadDataColumnStyleInfoStore">object</see> that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this <see cref="SpreadDataColumnStyleInfoStore">object</see>.</returns>
		public override object Clone()
		{
			StyleInfoStoreBase store = new SpreadDataColumnStyleInfoStore();
			base.BuildClone(store);
	        return store;
		}
		#endregion
		
		static SpreadDataColumnStyleInfoStore()
	    {
			bva = new Spire.Windows.Styles.StaticData(typeof(SpreadDataColumnStyleInfoStore), typeof(SpreadDataStyleInfo), false);
	        b = bva.Add(typeof(Spire.Spreadsheet.Grid.SpreadDataCellType), "b");
		}
	
	}
	#endregion
	
	#region SpreadDataStyleInfoStore
	///<summary>
	///Represents a store object for <see cref="SpreadDataStyleInfo"/> class object to encapsulate collection of dependency property have same default value for all different instance of same type.
	///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
	///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class SpreadDataStyleInfoStore : GridStyleInfoStore
	{
		#region Constructor

		///<summary>
		///Initializes a new instance of <see cref="SpreadDataStyleInfoStore"/> class with default values.
		///</summary>
		public SpreadDataStyleInfoStore()
		{
			if (StaticData.IsEmpty)
				new SpreadDataStyleInfo();
		}
			
		#endregion

		#region Properties
		
		internal static Spire.Windows.Styles.StaticData StaticData
		{
		    get { return bxy; }
		}
		
		/// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="SpreadDataStyleInfo">SpreadDataStyleInfo</see> object</summary>
		/// <value>The static data object collection property</value>
		protected override Spire.Windows.Styles.StaticData StaticDataStore
		{
			get
			{
			    return bxy;
			}
		}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Creates a new <see cref="SpreadDataStyleInfoStore">object</see> that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this <see cref="SpreadDataStyleInfoStore">object</see>.</returns>
		public override object Clone()
		{
			StyleInfoStoreBase store = new SpreadDataStyleInfoStore();
			base.BuildClone(store);
	        return store;
		}
		#endregion
		
		static SpreadDataStyleInfoStore()
	    {
			bxy = new Spire.Windows.Styles.StaticData(typeof(SpreadDataStyleInfoStore), typeof(SpreadDataStyleInfo), false);
	    }
	
	}
	#endregion

    #region GridFontInfoStore
    ///<summary>
    ///Represents a store object for <see cref="GridFontInfo"/> object to define all properties that does not support in WPF inheritance model.
    ///This object is used by StyleManager as default style object type to support serialization/deserialization properties for style subsystem.
    ///</summary>
    [Serializable]
	[Tag("sd")]
	internal partial class GridFontInfoStore : StyleInfoStoreBase
	{
	    /// <summary>Gets the static data object which contains static representation
		/// of all dependency property or any properties of <see cref="GridFontInfo">GridFontInfo object</see></summary>
		/// <value>The static data object collection property</value>
	    protected override Spire.Windows.Styles.StaticData StaticDataStore
	    {
	        get { return a; }
	    }

	    ///<summary>
		///Initialize a new instance of GridFontInfoStore class
		///</summary>
		public GridFontInfoStore()
		{
		    //Set Font serialization mode to string
		    b.IsLoadingSkipped = Spire.Windows.Styles.SerializeXmlBehavior.SerializeAsString;
		    d.IsLoadingSkipped = Spire.Windows.Styles.SerializeXmlBehavior.SerializeAsString;
		    e.IsLoadingSkipped = Spire.Windows.Styles.SerializeXmlBehavior.SerializeAsString;
            f.IsLoadingSkipped = Spire.Windows.Styles.SerializeXmlBehavior.SerializeAsString;
		}

		public override object Clone()
		{
			StyleInfoStoreBase store = new GridFontInfoStore();
			base.BuildClone(store);
		    return store;
		}
		
		static GridFontInfoStore()
		{
			a = new Spire.Windows.Styles.StaticData(typeof(GridFontInfoStore), typeof(GridFontInfo), true);//StaticData for type of store object itself

            b = a.Add(typeof(System.Windows.Media.FontFamily), "b");
			c = a.Add(typeof(double), "c");
			d = a.Add(typeof(System.Windows.FontStretch), "d", (short)9, true);
			e = a.Add(typeof(System.Windows.FontStyle), "e", (short)2, true);
			f = a.Add(typeof(System.Windows.FontWeight), "f", (short)15, true);
			g = a.Add(typeof(System.Windows.TextDecorationCollection), "g");
			h = a.Add(typeof(int), "h");
        }
	}
	#endregion
}
