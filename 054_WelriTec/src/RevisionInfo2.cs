/*
 * Records one revision: an EditRevisionType required by the constructor, plus an author and a
 * nullable date that stay null until set. Each value is a plain field with a getter and a setter
 * and no validation.
 */
using WelriTec.Formatting.Revisions;
using System;
using System.Runtime.CompilerServices;



internal partial class RevisionInfo2
{
	private EditRevisionType revisionType;

	private String author;

	private DateTime? date;

	[SpecialName]
	public EditRevisionType GetRevisionType()
	{
		 return revisionType;
	}

	[SpecialName]
	public void SetRevisionType(EditRevisionType value)
	{
		 revisionType = value;
	}

	[SpecialName]
	public String GetAuthor()
	{
		 return author;
	}

	[SpecialName]
	public void SetAuthor(String value)
	{
		 author = value;
	}

	[SpecialName]
	public DateTime? GetDate()
	{
		 return date;
	}

	[SpecialName]
	public void SetDate(DateTime? value)
	{
		 date = value;
	}

	public RevisionInfo2(EditRevisionType type)
	{
		SetRevisionType(type);
	}
}
