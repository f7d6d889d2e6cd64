/*
 * Holds an activation record's descriptive values (four public strings, an internal comment and
 * two timestamps) in plain field-backed properties, and serializes them through WriteTo.
 */
using System;

internal partial class ActivationRecord : ContentElement
{
	public ActivationRecord(ContextWrapper context) : base(context)
	{
	}

	public string Alias
	{
		get
		{
			return this.lie;
		}
		set
		{
			this.lie = value;
		}
	}

	public string Category
	{
		get
		{
			return this.lif;
		}
		set
		{
			this.lif = value;
		}
	}

	public string Owner
	{
		get
		{
			return this.lig;
		}
		set
		{
			this.lig = value;
		}
	}

	public string Summary
	{
		get
		{
			return this.lih;
		}
		set
		{
			this.lih = value;
		}
	}

	public DateTime CreatedOn
	{
		get
		{
			return this.lij;
		}
		set
		{
			this.lij = value;
		}
	}

	public DateTime ModifiedOn
	{
		get
		{
			return this.lik;
		}
		set
		{
			this.lik = value;
		}
	}

	internal string Comment
	{
		get
		{
			return this.lii;
		}
		set
		{
			this.lii = value;
		}
	}

	/// <summary>
	/// Records this object's offset before anything is emitted. It writes the option data only when
	/// dhj.Options is set, then the seven values between the qhq and qho calls, and ends with
	/// WriteHeader.
	/// </summary>
	public override void WriteTo(XrefTableWriter writer)
	{
		writer.RecordOffset(this);
		writer.qhq();
		if (dhj.Options != null)
		{
			dhj.Options.__nb17ef6d19c7a5b1ee83b907c(this);
			writer.qhm(dhj.Options);
		}
		writer.qhk(LanvoDex.Annotations.Pdf3DActivation.b("", 16), this.lie);
		writer.qhk(LanvoDex.Annotations.Pdf3DActivation.b("", 16), this.lif);
		writer.qhk(LanvoDex.Annotations.Pdf3DActivation.b("", 16), this.lig);
		writer.qhk(LanvoDex.Annotations.Pdf3DActivation.b("", 16), this.lih);
		// Comment is written fifth, after Summary and before the two timestamps, so the output
		// order differs from the order in which the properties are declared.
		writer.qhk(LanvoDex.Annotations.Pdf3DActivation.b("", 16), this.lii);
		writer.qhk(LanvoDex.Annotations.Pdf3DActivation.b("", 16), this.lij);
		writer.qhk(LanvoDex.Annotations.Pdf3DActivation.b("", 16), this.lik);
		writer.qho();
		writer.WriteHeader();
	}
}
