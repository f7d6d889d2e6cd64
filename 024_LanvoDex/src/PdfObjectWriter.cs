/*
 * Collects parsed font sections into a DocumentCatalog. The constructor registers four child
 * filters with this writer as their parent. WriteObject turns each object it receives into catalog
 * entries by its type and then forwards it to the base. The reset override installs a fresh
 * catalog and clears PageData. Catalog starts null, so either the reset or the Catalog setter must
 * run before any object arrives.
 */
using System.Text;

using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts.Internal;
using LanvoDex.General.Paper.Font.Type1.Internals;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class PdfObjectWriter : ByteEncoderBase, IFontParseSink
	{
		private byte[] pageData;
		private DocumentCatalog catalog;

		public PdfObjectWriter(EncodingContext context) : base(context, null)
		{
			ibj(new ByteFilter[]
			{
				new EncodingObject(context, this),
				new DescriptorObject(context, this),
				new ResourceObject(context, this),
				new StreamObject(context, this)
			});
			iav = new byte[1][];
			iav[0] = Encoding.ASCII.GetBytes("0");
			iau = new byte[1][];
			iau[0] = Encoding.ASCII.GetBytes("1 32 div 16 add ");
		}
		
		public byte[] PageData()
		{
			return pageData;
		}

		public void PageData(byte[] value)
		{
			pageData = value;
		}

		public DocumentCatalog Catalog()
		{
			return catalog;
		}

		public void Catalog(DocumentCatalog value)
		{
			catalog = value;
		}

		public void WriteObjects()
		{
			byte[] buffer;
			int value;
			int result;
			// The base call runs only when ibj reports success for index 0, and its result is
			// discarded.
			if (ibj(0, out buffer, out value))
			{
				base.__n0e17daca5f3e175f448bacac(value, out result);
			}
		}

		
		public override void __n0e17daca5f3e175f448bacac()
		{
			Catalog(new DocumentCatalog());
			PageData(null);
			ibo();
		}

		protected override void WriteIndexEntry(int index)
		{
			ibj(index);
		}

		public override void WriteObject(object value)
		{
			StreamObject streamObject;
			EncodingObject encodingObject;
			ResourceObject resourceObject;
			DescriptorObject descriptorObject;
			// A dictionary-valued object becomes a FontObject that gets a key name, then the
			// value, then the Dictionary type. A descriptor yields two such entries, /Subrs first
			// and then /OtherSubrs. A StreamObject adds its aean() result directly, and any other
			// type adds nothing.
			if ((streamObject = value as StreamObject) != null)
			{
				Catalog().aclq().tln(streamObject.aean());
			}
			else if ((encodingObject = value as EncodingObject) != null)
			{
				FontObject item = new FontObject();
				item.tll("/Private");
				item.tll((object)encodingObject.asdh());
				item.tll(ObjectTypeEnum.Dictionary);
				Catalog().aclq().tln(item);
			}
			else if ((resourceObject = value as ResourceObject) != null)
			{
				FontObject fontObject = new FontObject();
				fontObject.tll("/CharStrings");
				fontObject.tll((object)resourceObject.asdf());
				fontObject.tll(ObjectTypeEnum.Dictionary);
				Catalog().aclq().tln(fontObject);
			}
			else if ((descriptorObject = value as DescriptorObject) != null)
			{
				FontObject fontObject = new FontObject();
				fontObject.tll("/Subrs");
				fontObject.tll((object)descriptorObject.tls());
				fontObject.tll(ObjectTypeEnum.Dictionary);
				Catalog().aclq().tln(fontObject);
				fontObject = new FontObject();
				fontObject.tll("/OtherSubrs");
				fontObject.tll((object)descriptorObject.tlu());
				fontObject.tll(ObjectTypeEnum.Dictionary);
				Catalog().aclq().tln(fontObject);
			}
			// Every value is forwarded, after any catalog entry has been added.
			base.__n5feceb66ffc86f38d952786c(value);
		}

		
	}
