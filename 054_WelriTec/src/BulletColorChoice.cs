/// <summary>
/// Wraps one of two bullet-colour variants in Choice and forwards serialization to it. The variant
/// is picked by element name when loading XML and by a leading byte when reading binary.
/// </summary>
internal class BulletColorChoice : ElementBase
{
	internal override void LoadFromXml(System.Xml.XmlNode node)
	{
		base.LoadFromXml(node);
		string localName = node.LocalName;
		// An element named neither buClrTx nor buClr creates nothing, so Choice keeps its earlier
		// value and may stay null.
		if (!(localName == "buClrTx"))
		{
			if (localName == "buClr")
			{
				this.Choice = new BulletFontGroup("a:buClr");
			}
		}
		else
		{
			this.Choice = new BulletNone("a:buClrTx");
		}
		if (this.Choice != null)
		{
			this.Choice.LoadFromXml(node);
		}
	}

	internal override byte[] ToBytes()
	{
		if (this.Choice != null)
		{
			return this.Choice.ToBytes();
		}
		return new byte[0];
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + (long)stream.method_99() + 4L;
		// An empty block leaves Choice unchanged. A leading byte of 1 gives a BulletNone with
		// nothing more read. Any other value skips five bytes and lets BulletFontGroup read the
		// rest.
		if (stream.method_116() == end)
		{
			return;
		}
		if (stream.method_93() == 1)
		{
			this.Choice = new BulletNone();
		}
		else
		{
			stream.method_92(5L);
			this.Choice = new BulletFontGroup();
			this.Choice.ReadBinary(stream);
		}
		stream.method_90(end);
	}

	internal override string ToXmlString(string tagName)
	{
		this.vmethod_39(this.Choice, tagName);
		return this.stringBuilder_0.ToString();
	}

	private bool IsFontGroup()
	{
		return this.Choice is BulletFontGroup;
	}

	/// <summary>
	/// ColorChannel1 to ColorChannel4 return the four BulletFontGroup getters in the order shown,
	/// and 0 for any other Choice, including null.
	/// </summary>
	internal long ColorChannel1()
	{
		if (this.IsFontGroup())
		{
			return ((BulletFontGroup)this.Choice).GetLeftInset();
		}
		return 0L;
	}

	internal long ColorChannel2()
	{
		if (this.IsFontGroup())
		{
			return ((BulletFontGroup)this.Choice).GetTopInset();
		}
		return 0L;
	}

	internal long ColorChannel3()
	{
		if (this.IsFontGroup())
		{
			return ((BulletFontGroup)this.Choice).GetRightInset();
		}
		return 0L;
	}

	internal long ColorChannel4()
	{
		if (this.IsFontGroup())
		{
			return ((BulletFontGroup)this.Choice).GetBottomInset();
		}
		return 0L;
	}

	internal ElementBase Choice;
}
