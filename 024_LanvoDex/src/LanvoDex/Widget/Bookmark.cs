using System;
using System.Collections.Generic;
using System.Linq;

using LanvoDex;
using System.Drawing;

using LanvoDex.Actions;
using System.IO;


namespace LanvoDex.Widget
{
    /// <summary>
    /// Form field for XFA Forms.
    /// </summary>
    public class XfaField
    {
        private XFAForm _xfaForm;
        private string _name;
        private string _fieldType;
        internal bool loaded;

        /// <summary>
        /// Initialize a new XfaField Object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml.</param>
        /// <param name="fileType">Field type</param>
        public XfaField(XFAForm xfaForm, string name, string fileType)
        {
            _xfaForm = xfaForm;
            _name = name;
            _fieldType = fileType;
        }

        /// <summary>
        /// Gets field name  in data xml.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets xfa form object.
        /// </summary>
        public XFAForm XfaForm
        {
            get
            {
                return _xfaForm;
            }
        }

        /// <summary>
        /// Gets field type.
        /// </summary>
        public string FieldType
        {
            get
            {
                return _fieldType;
            }
        }

    }

    /// <summary>
    /// Form field for XFA Forms field as TextField.
    /// </summary>
    public class XfaTextField : XfaField
    {
        private string _value;
        private string _templateValue;

        /// <summary>
        /// Initialize a new XfaTextField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaTextField(XFAForm xfaForm, string name,string fieldType)
            : base(xfaForm,name,fieldType)
        {
        }

        /// <summary>
        /// Text value of the field.
        /// </summary>
        public string Value
        {
            get
            {
                if (!loaded)
                {
                    _value = this.XfaForm[this.Name];
                    loaded = true;
                }
                if (_value == null || _value == "")
                {
                    if (_templateValue != null && _templateValue != "")
                        _value = _templateValue;
                }
                return _value;
            }
            set
            {
                _value = value;
                this.XfaForm[this.Name] = _value;
            }
        }
        internal void SetTemplateValue(string value)
        {
            _templateValue = value;
        }

        internal string TemplateValue
        {
            get { return _templateValue; }
        }
    }

    /// <summary>
    /// Form field for XFA Form field as Check Button.
    /// </summary>
    public class XfaCheckButtonField : XfaField
    {
        private bool _checked;
        private List<string> _items;


        /// <summary>
        /// Initialize a new XfaCheckButtonField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        /// <param name="items">Check button list, first element for
        /// check on status, second element is check off status</param>
        public XfaCheckButtonField(XFAForm xfaForm, string name, 
                                   string fieldType,List<string> items)
            : base(xfaForm, name, fieldType)
        {
            _items = items;
        }

        /// <summary>
        /// Check button list, first element  for check on status , second 
        /// element is check off status
        /// </summary>
        public List<string> Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Check on or Check off status.
        /// </summary>
        public bool Checked
        {
            get
            {
                string value= this.XfaForm[this.Name];
                if (value == null || _items == null || _items.Count <= 0)
                    Boolean.TryParse(value, out _checked);
                else
                {
                    if (!value.Equals(_items[0], 
                        StringComparison.CurrentCultureIgnoreCase))
                        _checked = false;
                    else
                        _checked = true;
                }
                return _checked;
            }
            set
            {
                string valueString;
                _checked = value;
                valueString = _checked.ToString();
                if (_items != null)
                {
                    if (_checked)
                    {
                        if (_items.Count > 0)
                            valueString = _items[0];
                    }
                    else
                    {
                        if (_items.Count > 1)
                            valueString = _items[1];
                    }
                }
                else if (!_checked)
                {
                    valueString = "";
                }

                this.XfaForm[this.Name] = valueString;
            }
        }

    }

    /// <summary>
    /// Form field for XFA Form field as Datetime Field.
    /// </summary>
    public class XfaDateTimeField:XfaField
    {
        private string _value;
        private string _picture;

        /// <summary>
        /// Initialize a new XfaDateTimeField Object
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        /// <param name="picture">Date Time format string.</param>
        public XfaDateTimeField(XFAForm xfaForm, string name,
                                string fieldType,string picture)
            : base(xfaForm, name,fieldType)
        {
            _picture = picture;
        }

        /// <summary>
        /// Text value of the field
        /// </summary>
        public string Value
        {
            get
            {
                if (!loaded)
                {
                    _value = this.XfaForm[this.Name];
                    loaded = true;
                }
                return _value;
            }
            set
            {
                _value = value;
                this.XfaForm[this.Name] = _value;
            }
        }

        /// <summary>
        /// Datetime format strings.
        /// </summary>
        public string DateTimeFormats
        {
            get
            {
                return _picture;
            }
        }
    }

    /// <summary>
    /// Form field for XFA Forms field as Choice list Field.
    /// </summary>
    public partial class XfaChoiceListField : XfaField
    {
        private List<string> _items;
        private List<string> _selectedItems;
        private bool _isMultiSelect;
        private string _action;

        /// <summary>
        /// Initialize a new XfaChoiceListField object
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        /// <param name="items">item list</param>
        /// <param name="isMultiSelect">Whether the choicelist is multiselect?</param>
        public XfaChoiceListField(XFAForm xfaForm, string name,
               string fieldType, List<string> items, bool isMultiSelect)
            : base(xfaForm, name, fieldType)
        {
            _items = items;
            _isMultiSelect = isMultiSelect;
            _selectedItems = new List<string>();
        }

        /// <summary>
        /// If the choicelist is multi-selectable
        /// return True, else return False.
        /// </summary>
        public bool IsMultiSelect
        {
            get
            {
                return _isMultiSelect;
            }
        }

        /// <summary>
        /// Gets the choice list items.
        /// </summary>
        public List<string> Items
        {
            get
            {
                return _items;
            }
        }
        internal void SetEvents(string actionStrings)
        {
            _action = actionStrings;
        }
        /// <summary>
        /// Gets the choicelist's events.
        /// </summary>
        public string GetEvents()
        {
            return _action;
        }
        private void InitSelectedItems()
        {
            string[] items;
            string value = this.XfaForm[this.Name];
            if (value != null)
            {
                if (value.IndexOf(oF8F7) < 0)
                {
                    _selectedItems.Add(value);
                }
                else
                {
                    value = value.Replace(oD1D, "");
                    items = 
                        System.Text.RegularExpressions.Regex.Split(value, oF8F7);
                    foreach(string item in items)
                        _selectedItems.Add(item);
                }
            }
        }

        private void UpdateDataValue()
        {
            string value;
            if (_selectedItems.Count == 0)
                this.XfaForm[this.Name] = "";
            else if (_selectedItems.Count == 1)
                this.XfaForm[this.Name] = _selectedItems[0];
            else
            {
                value = "";
                foreach (string item in _selectedItems)
                {
                    value = value + "\"" + item + "\"";
                }
                this.XfaForm[this.Name] = value;
            }
        }
        /// <summary>
        /// Gets/Sets the selected item. 
        /// Only choicelist field is not multiselect,the field is valid.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                if (!loaded)
                {
                    InitSelectedItems();
                    loaded = true;
                }

                if (_selectedItems != null && _selectedItems.Count > 0)
                    return _selectedItems[0];
                else
                    return null;
            }
            set
            {
                _selectedItems.Clear();
                _selectedItems.Add(value);
                UpdateDataValue();
            }
        }

        /// <summary>
        /// Gets/Sets the selected items.
        /// </summary>
        public List<string> SelectedItems
        {
            get
            {
                if (!loaded)
                {
                    InitSelectedItems();
                    loaded = true;
                }
                return _selectedItems;
            }
            set
            {
                _selectedItems.Clear();
                _selectedItems=value;
                UpdateDataValue();
            }

        }
    }

    /// <summary>
    /// Form field for XFA Form field of SignatureField.
    /// </summary>
    public class XfaSignatureField : XfaField
    {
        /// <summary>
        /// Initialize a new XfaSignatureField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaSignatureField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }
    }

    /// <summary>
    /// Form field for XFA Form field of Button.
    /// </summary>
    public class XfaButtonField : XfaField
    {
        /// <summary>
        /// Initialize a new XfaButtonField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaButtonField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }
    }

    /// <summary>
    /// Form field for XFA Form field as ImageField.
    /// </summary>
    public class XfaImageField : XfaField
    {
        private Image _image;
        private string _imageValueBase64 = "";

        /// <summary>
        /// Initialize a new XfaImageField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaImageField(XFAForm xfaForm, string name,
                    string fieldType)
            : base(xfaForm, name,fieldType)
        {
        }

        /// <summary>
        /// Gets and sets the field's image as base64 string.
        /// </summary>
        public string ImageValueBase64
        {
            get
            {
                if (!loaded)
                {
                    ConvertImageValueBase64ToImage();
                    loaded = true;
                }
                return _imageValueBase64;
            }
            set
            {
                ConvertBase64StringToImage(value);
            }
        }

        /// <summary>
        /// Gets and sets the field's image.
        /// </summary>
        public Image Image
        {
            get
            {
                if (!loaded)
                {
                    ConvertImageValueBase64ToImage();
                    loaded = true;
                }
                return _image;
            }
            set
            {
                ConvertImageToBase64String(value);
            }
        }

        
        private void ConvertImageToBase64String(Image image)
        {
            _image = image;
            _imageValueBase64 = "";
            if (image != null)
            {
                try
                {
                    MemoryStream ms = new MemoryStream();
                    image.Save(ms, image.RawFormat);
                    _imageValueBase64 = 
                        System.Convert.ToBase64String(ms.ToArray());
                }
                catch (Exception)
                {
                }
            }
            this.XfaForm[this.Name] = _imageValueBase64;
        }

        private void ConvertBase64StringToImage(string imagevalue)
        {
            _imageValueBase64 = imagevalue;
            _image = null;
            this.XfaForm[this.Name] = imagevalue;
            if (imagevalue != null && imagevalue != "")
            {
                try
                {
                    byte[] binaryValue = Convert.FromBase64String(imagevalue);
                    using (MemoryStream ms = new MemoryStream(binaryValue))
                    {
                        _image = Image.FromStream(ms);
                    }
                }
                catch (Exception)
                {
                    _image = null;
                }
            }
        }

        private void ConvertImageValueBase64ToImage()
        {
            string value;
            value = this.XfaForm[this.Name];
            _imageValueBase64 = value;
            if (value != null && value != "")
            {
                try
                {
                    byte[] binaryValue = Convert.FromBase64String(value);
                    using (MemoryStream ms = new MemoryStream(binaryValue))
                    {
                        _image = Image.FromStream(ms);
                    }
                }
                catch (Exception)
                {
                    _image = null;
                }
            }
            else
            {
                _image = null;
            }
        }
    }

    /// <summary>
    /// Form field for XFA Form field as Barcode Field.
    /// </summary>
    public class XfaBarcodeField:XfaField
    {
        private int _length;
        private string _value;
        private char _startChar;
        private char _endChar;

        /// <summary>
        /// Initialize a new XfaBarcodeField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaBarcodeField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

        /// <summary>
        /// Gets/Sets the maximum character length of the field value. 
        /// </summary>
        public int Length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
            }
        }

        /// <summary>
        /// Gets/Sets the field value.The length of the value is the Length .
        /// </summary>
        public string Value
        {
            get
            {
                if (!loaded)
                {
                    _value = this.XfaForm[this.Name];
                    loaded = true;
                }
                return _value;
            }
            set
            {
                _value =value;
                if (_value.Length > _length)
                {
                    if (_length > 0)
                        _value = _value.Substring(0, _length);
                }
                this.XfaForm[this.Name] = _value.ToString();
            }
        }

        /// <summary>
        /// Gets/Sets the start character of the barcode.
        /// </summary>
        public char StartChar
        {
            get
            {
                return _startChar;
            }
            set
            {
                _startChar = value;
            }
        }

        /// <summary>
        /// Gets/Sets end character of the barcode.
        /// </summary>
        public char EndChar
        {
            get
            {
                return _endChar;
            }
            set
            {
                _endChar = value;
            }
        }
    }

    /// <summary>
    /// Form field for XFA Form field of int32 field.
    /// </summary>
    public class XfaIntField : XfaField
    {
        private int _value;
        /// <summary>
        /// Initialize a new XfaIntField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaIntField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

        /// <summary>
        /// Gets/Sets field's int32 value.
        /// </summary>
        public int Value
        {
            get
            {
                if (!loaded)
                {
                    int.TryParse(this.XfaForm[this.Name], out _value);
                    loaded = true;
                }
                return _value;
            }
            set
            {
                _value = value;
                this.XfaForm[this.Name] = _value.ToString();
            }
        }
    }

    /// <summary>
    /// Form field for XFA Form field as float field.
    /// </summary>
    public class XfaFloatField : XfaField
    {
        private float _value;
        /// <summary>
        /// Initialize a new XfaFloatField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaFloatField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

        /// <summary>
        /// Gets/Sets field's value.
        /// </summary>
        public float Value
        {
            get
            {
                if (!loaded)
                {
                    float.TryParse(this.XfaForm[this.Name], out _value);
                    loaded = true;
                }
                return _value;
            }
            set
            {
                _value = value;
                this.XfaForm[this.Name] = _value.ToString();
            }
        }
    }

    /// <summary>
    /// Form field for XFA Form field as double field.
    /// </summary>
    public class XfaDoubleField : XfaField
    {
        private double _value;
        /// <summary>
        /// Initialize a new XfaDoubleField object.
        /// </summary>
        /// <param name="xfaForm">XfaForm object</param>
        /// <param name="name">Field full name in data xml</param>
        /// <param name="fieldType">Field type</param>
        public XfaDoubleField(XFAForm xfaForm, string name, 
            string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

        /// <summary>
        /// Gets/Sets field's value.
        /// </summary>
        public double Value
        {
            get
            {
                if (!loaded)
                {
                    double.TryParse(this.XfaForm[this.Name], out _value);
                    loaded = true;
                }
                return _value;
            }
            set
            {
                _value = value;
                this.XfaForm[this.Name] = _value.ToString();
            }
        }
    }
}
