// The tracked-change record of a run or row (kind, author, date), under the name and the member names its callers use:
// RevisionInfo is EditRevision (055 src/EditRevision.cs, over RevisionBase), completed here; the second
// rendering src/RevisionInfo2.cs is out. A format change is FormatRevision2.
global using RevisionInfo = EditRevision;

using System;
using WelriTec.Formatting.Revisions;

internal partial class EditRevision
{
	// The other name the writers call the kind by.
	internal EditRevisionType ᜂ() { return this.RevisionType; }
}
