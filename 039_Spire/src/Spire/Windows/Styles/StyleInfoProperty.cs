/*
 * Describes one style property: its owner type, value type, name, sort order, flags and index
 * fields. It also converts that property's values to and from text and lets handlers take over XML
 * reading and writing. The reflection PropertyInfo and PropertyDescriptor are looked up on first
 * request and cached. FormatValue and ParseValue each try their registered handlers first, then
 * the custom converter, then built-in rules. Handlers are added and removed with lock-free
 * compare-and-swap loops, so concurrent registrations are not lost.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Xml;
using Spire.Windows.Collections;
using XamlGeneratedNamespace;

namespace Spire.Windows.Styles
{
    internal class StyleInfoProperty
    {
        public Type OwnerType;
        public Type ValueType;
        public string PropertyName;
        public ItemFilterHandler Metadata;
        public bool IsStyleTarget;
        public bool IsCollection;
        public bool IsNullable;
        public bool IsReadOnly;
        public bool HasCustomConverter;
        public bool ConversionContext;
        public SerializeXmlBehavior XmlBehavior;
        private PropertyInfo propertyInfo;
        private PropertyDescriptor propertyDescriptor;
        public BitVectorInt32.Section BitSection;
        public short SortOrder;
        public int Version;
        public bool IsDirty;
        /// <summary>
        /// Every index field starts at -1, and the constructor assigns only Index.
        /// </summary>
        public bool IsEnabled = true;
        public int ObjectIndex = -1;
        public int DataIndex = -1;
        public int SlotIndex = -1;
        public int Index = -1;
        public int BitIndex = -1;
        public int ExtendedIndex = -1;

        /// <summary>
        /// These handler fields change only through the Add/Remove methods below.
        /// </summary>
        private LayoutEventHandler valueParsing;
        private LayoutEventHandler valueFormatting;
        private static int instanceCounter;
        private TableRowEventHandler xmlWriting;
        private MuEventHandler xmlReading;

        internal StyleInfoProperty(Type valueType, string propertyName, short sortOrder, Type ownerType)
        {
            ValueType = valueType;
            PropertyName = propertyName;
            SortOrder = sortOrder;
            // Primitive types are excluded at once; any other type counts as a style target when
            // it is or derives from IStyleNode.
            IsStyleTarget = !valueType.IsPrimitive && typeof(IStyleNode).IsAssignableFrom(valueType);
            OwnerType = ownerType;
            // Index comes from one static counter shared by all instances, so the first property
            // created gets 0 and the next gets 1, whatever their owner type.
            Index = NextIndex();
        }

        private int NextIndex()
        {
            // Post-increment returns the old value and then advances the counter.
            return instanceCounter++;
        }

        public PropertyInfo GetPropertyInfo()
        {
            // A null OwnerType yields null; a name that GetProperty cannot find also yields null,
            // and the lookup is repeated on each later call.
            if (propertyInfo == null && OwnerType != null)
                propertyInfo = OwnerType.GetProperty(PropertyName);

            return propertyInfo;
        }

        public PropertyDescriptor GetPropertyDescriptor()
        {
            if (propertyDescriptor == null && OwnerType != null)
                propertyDescriptor = TypeDescriptor.GetProperties(OwnerType).Find(PropertyName, false);

            return propertyDescriptor;
        }

        public void AddValueParsing(LayoutEventHandler handler)
        {
            LayoutEventHandler current = valueParsing;
            LayoutEventHandler previous;
            do
            {
                previous = current;
                // The combined delegate is stored only if the field still holds previous; if
                // another thread changed it meanwhile, the returned value differs and the loop
                // retries with that value.
                current = Interlocked.CompareExchange(ref valueParsing, previous + handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }
        public void RemoveValueParsing(LayoutEventHandler handler)
        {
            LayoutEventHandler current = valueParsing;
            LayoutEventHandler previous;
            do
            {
                previous = current;
                // Delegate subtraction removes the last matching registration, leaves the chain
                // unchanged if the handler is absent, and gives null when the last one goes.
                current = Interlocked.CompareExchange(ref valueParsing, previous - handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddValueFormatting(LayoutEventHandler handler)
        {
            LayoutEventHandler current = valueFormatting;
            LayoutEventHandler previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref valueFormatting, previous + handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }
        public void RemoveValueFormatting(LayoutEventHandler handler)
        {
            LayoutEventHandler current = valueFormatting;
            LayoutEventHandler previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref valueFormatting, previous - handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public override string ToString()
        {
            // GetType().Name names the runtime class, so a property named "Bold" of type bool
            // shows as "StyleInfoProperty(Bold, Boolean)".
            if (ValueType != null && PropertyName != null)
                return GetType().Name + "(" + PropertyName + ", " + ValueType.Name + ")";

            return base.ToString();
        }

        public string FormatValue(object value)
        {
            if (valueFormatting != null)
            {
                // The holder targets string; if no handler marks it set, formatting falls through
                // to the rules below.
                ValueHolder holder = new ValueHolder(value, typeof(string));

                valueFormatting(this, holder);
                if (holder.GetIsSet())
                    return holder.Value.ToString();
            }

            if (HasCustomConverter)
                return ValueConverter.FormatObject(value, ConversionContext);

            // A null value becomes an empty string, but only after handlers and the custom
            // converter have declined.
            if (value == null)
                return "";
            // Enum values arrive as int, as the enum itself, or otherwise as a boxed short; the
            // last case unboxes exactly a short before widening to int.
            if (ValueType.IsEnum)
            {
                if (value is int)
                    return Enum.Format(ValueType, (int)value, "G");
                if (value is Enum)
                    return Enum.Format(ValueType, (Enum)value, "G");
                return Enum.Format(ValueType, (int)(short)value, "G");
            }
            if (ValueType == typeof(bool))
                return Convert.ToString(Convert.ToBoolean(value));
            if (ValueType == typeof(string))
                return "\"" + value.ToString() + "\"";

            return value.ToString();
        }

        public object ParseValue(string text)
        {
            if (valueParsing != null)
            {
                // The holder targets ValueType, so handlers know what the result should be.
                ValueHolder holder = new ValueHolder(text, ValueType);

                valueParsing(this, holder);
                if (holder.GetIsSet())
                    return holder.Value;
            }

            if (HasCustomConverter)
            {
                // Only the converter path trims the text; ConvertValue below receives the text as
                // given.
                string trimmed = (text != null) ? text.Trim() : "";

                object result;

                if (ValueConverter.TryParseLiteral(trimmed, out result, ConversionContext))
                    return result;
            }

            // A null provider lets the Parse method use the current culture.
            return ConvertValue(text, ValueType, null);
        }

        public static object ConvertValue(string text, Type type, IFormatProvider provider)
        {
            // Null or empty text yields DBNull rather than null.
            if (text == null || text.Length == 0)
                return Convert.DBNull;
            if (type == typeof(string))
            {
                string quote = GeneratedInternalTypeHelper.DecryptString("", 1);
                // When the text is at least two characters long and starts and ends with the
                // helper's string, the first and last characters are dropped; text of exactly two
                // such characters yields "".
                if (text.Length >= 2 && text.StartsWith(quote) && text.EndsWith(GeneratedInternalTypeHelper.DecryptString("", 1)))
                    return text.Length > 2 ? text.Substring(1, text.Length - 2) : "";
                return text;
            }
            // Type.GetType returns null for a name it cannot resolve.
            if (type == typeof(Type)) return Type.GetType(text);
            // Types with a static Parse(string, IFormatProvider), such as int or DateTime, are
            // parsed through it by reflection.
            MethodInfo parse = type.GetMethod("Parse", new Type[] { typeof(string), typeof(IFormatProvider) });
            if (parse != null)
            {
                // One specific text is mapped to NaN before Double.Parse ever sees it.
                if (type.FullName == "System.Double" && text == GeneratedInternalTypeHelper.DecryptString("", 1))
                    return double.NaN;
                // An exception thrown inside Parse reaches the caller wrapped in a
                // TargetInvocationException.
                return parse.Invoke(null, new object[] { text, provider });
            }
            // Otherwise a TypeConverter that accepts strings is used, and DBNull is returned when
            // none does.
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter != null && converter.CanConvertFrom(typeof(string))) return converter.ConvertFrom(text);
            return Convert.DBNull;
        }

        public void AddXmlWriting(TableRowEventHandler handler)
        {
            TableRowEventHandler current = xmlWriting;
            TableRowEventHandler previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref xmlWriting, previous + handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }
        public void RemoveXmlWriting(TableRowEventHandler handler)
        {
            TableRowEventHandler current = xmlWriting;
            TableRowEventHandler previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref xmlWriting, previous - handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddXmlReading(MuEventHandler handler)
        {
            MuEventHandler current = xmlReading;
            MuEventHandler previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref xmlReading, previous + handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }
        public void RemoveXmlReading(MuEventHandler handler)
        {
            MuEventHandler current = xmlReading;
            MuEventHandler previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref xmlReading, previous - handler, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        internal bool WriteXml(XmlWriter writer, StyleInfoStoreBase store)
        {
            // Returns true only when a handler marks the context set; with no handlers, or none
            // that set it, the result is false.
            if (xmlWriting != null)
            {
                WriteContext context = new WriteContext(writer, store, this);

                xmlWriting(this, context);
                return context.GetIsSet();
            }

            return false;
        }
        internal bool ReadXml(XmlReader reader, StyleInfoStoreBase store)
        {
            if (xmlReading != null)
            {
                // The context carries the reader, the store and this property, so one handler can
                // serve many properties.
                ReadContext context = new ReadContext(reader, store, this);

                xmlReading(this, context);
                return context.GetIsSet();
            }

            return false;
        }
    }
}
