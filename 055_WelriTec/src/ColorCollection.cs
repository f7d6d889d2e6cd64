using System;

/// <summary>
/// Collection of colors in Office Art structures.
/// </summary>
[CLSCompliant(false)]
internal class ColorCollection
{
	/// <summary>
	/// Creates all 6 colors with default values.
	/// </summary>
	internal ColorCollection()
	{
		InitializeDefaults();
	}

#if WELRITEC_COLORCOLLECTION_BYTESOURCE_UNUSED // named by nothing built; ByteSource is declared nowhere and settled by no twin
	/// <summary>
	/// Create colors using remaining bytes from array.
	/// </summary>
	/// <param name="arrayWrapper"></param>
	internal ColorCollection(ByteSource arrayWrapper)
	{
		byte[] arrayContainer = arrayWrapper == null ? null : arrayWrapper.ᜅ(54789);
		if (arrayWrapper != null)
		{
			if (arrayContainer == null)
				arrayContainer = new byte[24];
			for (int i = 0; i < 6; i++)
				colors[i] = new BorderSprm(arrayContainer, i * 4);
		}
		else
			InitializeDefaults();
	}
#endif

	/// <summary>
	/// Gets or sets color at position index.
	/// </summary>
	internal BorderSprm this[int index]
	{
		get { return colors[index]; }
		set { colors[index] = value; }
	}

	internal BorderSprm Second
	{
		get { return colors[1]; }
		set { colors[1] = value; }
	}

	internal BorderSprm Fourth
	{
		get { return colors[3]; }
		set { colors[3] = value; }
	}

	internal BorderSprm First
	{
		get { return colors[0]; }
		set { colors[0] = value; }
	}

	internal BorderSprm Third
	{
		get { return colors[2]; }
		set { colors[2] = value; }
	}

	internal BorderSprm Fifth
	{
		get { return colors[4]; }
		set { colors[4] = value; }
	}

	internal BorderSprm Sixth
	{
		get { return colors[5]; }
		set { colors[5] = value; }
	}

	private BorderSprm[] colors = new BorderSprm[6];

    private void InitializeDefaults()
    {
        int i = 0;

        do
        {
            colors[i] = new BorderSprm();
            i++;
        }
        while (i < 6);
    }
}
