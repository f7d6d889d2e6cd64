/*
 * An interface that pairs a memory stream and an item list with a dirty flag that can be read and
 * set.
 */
using System.Collections;
using System.IO;
using System.Web;
using System.Web.SessionState;

internal interface IStreamCache
{
	MemoryStream Stream();

	ArrayList Items();

	bool IsDirty();

	void SetDirty(bool value);
}
