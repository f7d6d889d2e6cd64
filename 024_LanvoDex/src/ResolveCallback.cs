/*
 * A delegate type that takes a record, a selection source and an item, and returns an integer.
 */
using System.Drawing.Drawing2D;
using System.Sql;
using System.Web;
using System.Web.SessionState;
using System.Web.Hosting;

internal delegate int ResolveCallback(ItemRecord2 record, ISelectionSource selection, ComparedItem item);
