/// <summary>
/// A mutable record of one CSS declaration: its name, important flag, vendor and parsed value, each
/// a plain get/set property. CreateDefault returns a descriptor whose vendor is Vendor.Unkown and
/// whose value is an empty PropertyParser, leaving the name null and important false.
/// </summary>
internal sealed class PropertyDescriptor
{
   private string _name;
   private bool _important;
   private LanvoDex.General.Paper.Css.Model.Vendor _vendor;
   private PropertyParser _value;

   public string Name
   {
      get { return this._name; }
      set { this._name = value; }
   }

   public bool Important
   {
      get { return this._important; }
      set { this._important = value; }
   }

   public LanvoDex.General.Paper.Css.Model.Vendor Vendor
   {
      get { return this._vendor; }
      set { this._vendor = value; }
   }

   public PropertyParser Value
   {
      get { return this._value; }
      set { this._value = value; }
   }

   internal static PropertyDescriptor CreateDefault()
   {
      PropertyDescriptor descriptor = new PropertyDescriptor();
      descriptor.Vendor = LanvoDex.General.Paper.Css.Model.Vendor.Unkown;
      descriptor.Value = PropertyParser.Empty();
      return descriptor;
   }
}
