/*
 * Exposes XMP rights-management properties on top of XmpSchema. Every accessor looks up a property
 * name and then reads or writes through the base helpers. GetSimpleProperty handles the URI and
 * boolean values, GetArray handles Owner and GetStructure handles UsageTerms. Prefix and Namespace
 * identify the schema to the base class.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

namespace LanvoDex.Security
{
	internal class XmpRightsManagementSchema : XmpSchema
	{
		public override XmpSchemaType SchemaType
		{
			get
			{
				return XmpSchemaType.RightsManagementSchema;
			}
		}

		protected override string Prefix
		{
			get
			{
				int num = 12;
				return PdfNamedAction.b("", num);
			}
		}

		protected override string Namespace
		{
			get
			{
				int num = 4;
				return PdfNamedAction.b("", num);
			}
		}

		public Uri WebStatement
		{
			get
			{
				int num = 17;
				return this.GetSimpleProperty(PdfNamedAction.b("", num)).GetUriValue();
			}
			set
			{
				int num = 5;
				// Null is rejected before any property is touched, so the stored value stays
				// unchanged.
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", num));
				}
				this.GetSimpleProperty(PdfNamedAction.b("", num)).SetUriValue(value);
			}
		}

		public bool Marked
		{
			get
			{
				int num = 17;
				return this.GetSimpleProperty(PdfNamedAction.b("", num)).GetBoolValue();
			}
			set
			{
				int num = 7;
				this.GetSimpleProperty(PdfNamedAction.b("", num)).SetBoolValue(value);
			}
		}

		public XmpArrayField Owner
		{
			get
			{
				int num = 7;
				// Owner is requested as an XMP Bag, which is an unordered collection.
				return this.GetArray(PdfNamedAction.b("", num), XmpArrayType.Bag);
			}
		}

		public XmpStructNode UsageTerms
		{
			get
			{
				int num = 10;
				return this.GetStructure(PdfNamedAction.b("", num));
			}
		}

		public Uri Certificate
		{
			get
			{
				int num = 18;
				return this.GetSimpleProperty(PdfNamedAction.b("", num)).GetUriValue();
			}
			set
			{
				int num = 1;
				if (value == null)
				{
					// As with WebStatement, a null value is rejected before the property is
					// written.
					throw new ArgumentNullException(PdfNamedAction.b("", num));
				}
				this.GetSimpleProperty(PdfNamedAction.b("", num)).SetUriValue(value);
			}
		}

		/// <summary>
		/// The metadata is handed to the base class, which backs all the property accessors.
		/// </summary>
		protected internal XmpRightsManagementSchema(XmpMetadata metadata) : base(metadata)
		{
		}
	}
}
