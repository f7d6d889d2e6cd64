/*
 * Converts between an enum type and long values on top of EnumConverter: a long input becomes the
 * matching enum value, a long output is produced by casting, and InstanceDescriptor is reported as
 * a supported target. Every other source or target type is handed to the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

internal class EnumLongConverter : EnumConverter {
	public EnumLongConverter(Type type) : base(type) {
	}

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
		if (sourceType == typeof(long)) {
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
		if (destinationType == typeof(InstanceDescriptor)) {
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	/// <summary>
	/// A long goes through Enum.ToObject; if that throws, the same value is passed to the base
	/// converter, whose own handling or error then applies.
	/// </summary>
	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
		if (value is long) {
			try {
				return Enum.ToObject(base.EnumType, value);
			} catch (Exception) {
				return base.ConvertFrom(context, culture, value);
			}
		}
		return base.ConvertFrom(context, culture, value);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
		if (destinationType == typeof(long)) {
			return (long)value;
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
}
