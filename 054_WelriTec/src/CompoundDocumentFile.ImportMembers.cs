// The .doc file reader's members under the names the .doc text import (SubdocumentWriters) calls them by.
using System;

internal partial class CompoundDocumentFile
{
	// Reads the file's tables, styles, fonts and properties into the document (done once).
	internal void __nd4735e3a265e16eee03f5971(WelriTec.Document document)
	{
		this.ReadDocument(document);
	}

	// Gives the reader the document's password for an encrypted file.
	internal void __n6b86b273ff34fce19d6b804e(TextProvider password)
	{
		this.PasswordRequired += new StringProvider(password);
	}

	internal WelriTec.BuiltinDocumentProperties __n6f4b6612125fb3a0daecd279()
	{
		return this.BuiltinProperties;
	}

	internal bool __n4523540f1504cd17100c4835()
	{
		return this.IsFootnoteReference;
	}

	internal bool __n4ec9599fc203d176a301536c()
	{
		return this.IsEndnoteReference;
	}

	internal bool ptd()
	{
		return this.IsEncrypted;
	}
}
