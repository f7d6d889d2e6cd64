// The tracked-change record of a run or row (kind, author, date), under the name and the member names its callers use:
// RevisionInfo is RevisionInfo2 (src/RevisionInfo2.cs), completed here. A format change is FormatRevision2.
global using RevisionInfo = RevisionInfo2;

using System;
using WelriTec.Formatting.Revisions;

internal partial class RevisionInfo2
{
	internal EditRevisionType RevisionType
	{
		get { return this.GetRevisionType(); }
	}

	internal string Author
	{
		get { return this.GetAuthor(); }
		set { this.SetAuthor(value); }
	}

	// The date of the change; DateTime.MinValue when the file gave none.
	internal DateTime Date
	{
		get { return this.GetDate().GetValueOrDefault(); }
		set { this.SetDate(value); }
	}

	internal DateTime DateTime
	{
		get { return this.Date; }
	}

	internal DateTime GetDateTime()
	{
		return this.Date;
	}

	// The other names the readers and writers call the members by.
	internal EditRevisionType ᜂ() { return this.GetRevisionType(); }

	internal string nun() { return this.GetAuthor(); }

	internal string nvi() { return this.GetAuthor(); }

	internal string ntn() { return this.GetAuthor(); }

	internal string ᜊ() { return this.GetAuthor(); }

	internal DateTime nup() { return this.Date; }

	internal DateTime nvk() { return this.Date; }

	internal DateTime ntp() { return this.Date; }

	internal DateTime ᜋ() { return this.Date; }

	internal void nuo(string author) { this.SetAuthor(author); }

	internal void nuq(DateTime date) { this.SetDate(date); }
}
