using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Represents a style that can be applied to scoped cells or tables, rows, columns and rows.
    /// </summary>
	/// <remarks>
	///  <P>
	///  This style is present in <see cref="GridBaseStylesMap"/>
	/// </P>
	///Use <see cref="Name"/> to get the unique name of the style.
	/// </remarks>
	[Serializable()]
	internal class GridBaseStyle : CopyPasteBase, ICloneable, ISerializable
	{
		#region Members

		private string name;
		private bool system;
		private StyleInfoStoreBase store;

		[NonSerialized]
		private GridBaseStylesMap styleinfoMap;
		[NonSerialized]
		private GridBaseStyleInfo styleinfo;

		#endregion

		/// <summary>
		/// Constructs a user-defined GridBaseStyle.
		/// </summary>
		public GridBaseStyle()
			: base()
		{
			this.system		= false;
			this.store		= null;
		}

		#region Serialization

		/// <summary>
		/// Deserialize objects.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
        protected GridBaseStyle(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			this.name = info.GetString("name");
			this.system = info.GetBoolean("system");

			object obj = info.GetValue("type", typeof(object));
			Type type;
			
			if(obj is string)
				type = ValueConverter.ResolveType((string)obj);
			else
				type =  (Type) obj;

            this.store = (StyleInfoStoreBase)info.GetValue("store", type); 
		}

		/// <summary>
		/// Serialize objects.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("name", this.name);
			info.AddValue("system", this.system);
			info.AddValue("type", ValueConverter.GetFullTypeName(this.store.GetType()));
			info.AddValue("store", this.store);
		}
		#endregion

		#region Construction/Destruction

		/// <summary>
		/// Constructs a new instance of <see cref="GridBaseStyle"/> with the given name and system state, and with a reference to its <see cref="GridBaseStylesMap"/>.
		/// The new style is not installed by default.
		/// Use <see cref="GridBaseStylesMap.AddStyle(string)"/> to install the style.
		/// </summary>
		/// <param name="name">The unique Name for style</param>
		/// <param name="system">true if the style is a system style; otherwise false.</param>
		/// <param name="store">This is <see cref="GridStyleInfoStore"/> that is passed to cells 
		/// which are bound to this style. Specifies whether the style is treated as a BaseStyle or not.</param>
		/// <param name="map">Reference to <see cref="GridBaseStylesMap"/>.</param>
		public GridBaseStyle(string name, bool system, GridStyleInfoStore store,GridBaseStylesMap map):base()
		{
			this.name		= name;
			this.system		= system;
			this.store		= store;
			this.styleinfoMap	= map;
		}

		/// <summary>
		/// Constructs a new instance of <see cref="GridBaseStyle"/> with the given name and system state, and with a reference to its <see cref="GridBaseStylesMap"/>.
		/// The new style is not installed by default.
		/// Use <see cref="GridBaseStylesMap.AddStyle(string)"/> to install the style.
		/// </summary>
		/// <param name="name">The unique Name for style</param>
		/// <param name="system">true if the style is a system style; otherwise false.</param>
		/// <param name="store">This is <see cref="GridStyleInfoStore"/> that is passed to cells 
		/// which are bound to this style. Specifies whether the style is treated as a BaseStyle or not.</param>
		public GridBaseStyle(string name, bool system, GridStyleInfoStore store)
			: this(name, system, store, null)
		{
		}

		/// <summary>
		/// Constructs a new instance of <see cref="GridBaseStyle"/> with the given name and system state.
		/// </summary>
		/// <param name="name">The unique Name for style</param>
		/// <param name="system">true if the style is a system style; otherwise false.</param>
		/// <param name="styleInfo">A GridStyleInfo that defines the characteristics for style.</param>
		public GridBaseStyle(string name, bool system, GridStyleInfo styleInfo):this(name,system,styleInfo.Store,null)
		{
		}

		/// <summary>
		/// Constructs a new instance of <see cref="GridBaseStyle"/> with the given name and system state.
		/// </summary>
		/// <param name="name">The unique Name for style</param>
		/// <param name="system">true if the style is a system style; otherwise false.</param>
		public GridBaseStyle(string name, bool system) : this(name, system, (GridStyleInfoStore)null, null)
		{
		}

		/// <summary>
		/// Release resources except singletons when we call this method.  Overload Dispose(bool) to
		/// free your own resources and always call base.Dispose(bool).
		/// </summary>
		/// <param name="disposing">When true, user has called Dispose().  When false, the destructor triggered the call.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(styleinfoMap != null && styleinfoMap.theStyles.ContainsValue(this))
				{
					styleinfoMap.theStyles.Remove(name);
				}
				if (styleinfo != null)
				{
					styleinfo.GridStyleChanged -= new DataRecordEventHandler(OnStyleInfoChanged);
					styleinfo.Dispose();
				}
				if (store != null)
					store.Dispose();
				styleinfoMap = null;
				styleinfo = null;
				store = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Use Clone when you want to create copies of objects of this class
		/// and not share a single object reference from several locations.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return new GridBaseStyle(name, system, (GridStyleInfoStore)this.store.Clone(), styleinfoMap);
		}

		/// <summary>
		/// ToString
		/// </summary>
		public override string ToString()
		{
			return this.name;
		}
		#endregion

		/// <summary>
		/// Gets or Sets the unique name of style.
		/// </summary>
		public string Name
		{
			get { return name; }
			set 
			{
                if (!this.system && this.name != value)
                {
                    if (styleinfoMap == null)
                        this.name = value;
                    else
                    {
                        this.styleinfoMap.theStyles.Remove(this.name);
                        this.name = value;
                        this.styleinfoMap[name] = this;
                    }
                }
			}
		}

		/// <summary>
		/// Specify the reserved style.
		/// Whether this style is Reserved or not.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSystem
		{
			get { return system; }
		}

		/// <summary>
		/// Gets or sets the GridBaseStylesMap associated with this Style.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore]
		public GridBaseStylesMap BaseStylesMap
		{
			get { return this.styleinfoMap; }
			set 
			{
				if (this.styleinfoMap != value)
				{
					this.styleinfoMap = value;
					this.StyleInfo = null;
				}
			}
		}

		#region StyleInfo
		
		void OnStyleInfoChanged(object sender, StyleInfoPropertyWrapper e)
		{
			if(this.styleinfoMap != null)
			{
				this.styleinfoMap.StyleModified(this);
				this.styleinfoMap.ImportStyle(this);
			}
		}

		/// <summary>
		/// Gets or sets the style info that holds the style's properties.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridStyleInfo StyleInfo
		{
			get
			{
				if(this.styleinfo == null)
				{
					this.styleinfo		= new GridBaseStyleInfo(new GridBaseStyleIdentity(this.styleinfoMap), this.StyleInfoStore);
					this.styleinfo.GridStyleChanged += new DataRecordEventHandler(OnStyleInfoChanged);
				}
				
				return this.styleinfo;
			}

			set
			{
				if (this.styleinfo != value)
				{
					if(this.styleinfo != null)
						this.styleinfo.GridStyleChanged -= new DataRecordEventHandler(OnStyleInfoChanged);
						
					this.styleinfo = null;	
					
					if (value != null)
					{
						this.store = value.Store;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns true if a style has been modified.
		/// </summary>
		/// <returns>True if a style has been modified, otherwise false.</returns>
		/// <remarks>Returns true if the style info and its store exist and the style info is not empty.</remarks>
		private bool IsStyleInfoModified()
		{
			if(this.styleinfo != null && this.styleinfo.Store != null)
				return (!this.styleinfo.IsEmpty());
			else 
				return false;
		}

		/// <summary>
		/// Returns reference the <see cref="GridStyleInfoStore"/> that contains style's property values.
		/// </summary>
		[Browsable(false), XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridStyleInfoStore StyleInfoStore
		{
			get
			{
				if(this.store == null)
					this.store	= new GridStyleInfoStore();
				return (GridStyleInfoStore)this.store;
			}

			set
			{
				if (this.store != value)
				{
					this.store = value;

					if (this.styleinfo != null)
                    {
						this.styleinfo.GridStyleChanged -= new DataRecordEventHandler(OnStyleInfoChanged);
						this.styleinfo.Dispose();
                    }

					this.store.Dispose();
					this.styleinfo	= null;	
				}
			}
		}
	}
}
