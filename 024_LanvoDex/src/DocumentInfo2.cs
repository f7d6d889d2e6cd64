using System;
using System.Text;
/// <summary>
/// Represent information entries attached to a document
/// </summary>
internal class DocumentInfo2 : sprើ {
#region Fields
private string title;
private string author;
private string subject;
private string keywords;
private string creator;
private System.DateTime creationDate;
private System.DateTime modificationDate;
#endregion
#region Constructors

/// <summary>
/// Create new instance
/// </summary>
public DocumentInfo2(DocumentContext2 A_0) : base(A_0) {
}

#endregion
#region Properties

/// <summary>
/// Document title
/// </summary>
public string Title {
get {
return title;
}
set {
title = value;
}
}
/// <summary>
/// Document author
/// </summary>
public string Author {
get {
return author;
}
set {
author = value;
}
}

/// <summary>
/// Document subject
/// </summary>
public string Subject {
get { return subject; }
set { subject = value; }
}


/// <summary>
/// Document keywords
/// </summary>
public string Keywords {
get { return keywords; }
set { keywords = value; }
}

/// <summary>
/// Document creator
/// </summary>
internal string Creator {
get { return creator; }
set { creator = value; }
}

/// <summary>
/// Document creation date
/// </summary>
public System.DateTime CreationDate {
get { return creationDate; }
set { creationDate = value; }
}

/// <summary>
/// Document modification date
/// </summary>
public System.DateTime ModificationDate {
get { return modificationDate; }
set { modificationDate = value; }
}
#endregion

#region Methods

/// <summary>
/// Write content to the writer
/// </summary>
/// <param name="writer">Output writer</param>
public override void WriteTo(PdfWriter2 A_0) {
A_0.ᜀ(this); A_0.ᜉ();
if(ComplianceProvider.ᜀ() != null) {
ComplianceProvider.ᜀ().ᜀ(this);
((PdfContentWriter )A_0).Encoder = ComplianceProvider.ᜀ();
}
A_0.ᜃ(LanvoDex.Actions.PdfNamedAction.b("", 4) ,title);
A_0.ᜃ(LanvoDex.Actions.PdfNamedAction.b("", 4) ,author);
A_0.ᜃ(LanvoDex.Actions.PdfNamedAction.b("", 4) ,subject);
A_0.ᜃ(LanvoDex.Actions.PdfNamedAction.b("", 4) ,keywords);
A_0.ᜃ(LanvoDex.Actions.PdfNamedAction.b("", 4) ,creator);
A_0.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 4) ,creationDate);
A_0.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 4) ,modificationDate);
A_0.ᜈ();A_0.ᜂ();
}
#endregion
}
