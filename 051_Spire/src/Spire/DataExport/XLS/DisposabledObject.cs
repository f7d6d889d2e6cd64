// Disposable base of the export library's writers and records, written from its subclasses
// (they override Dispose(bool) and call base.Dispose(disposing)).
using System;

namespace Spire.DataExport.XLS
{
	internal abstract class DisposabledObject : IDisposable
	{
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
