/*
 * A disposable extension of IMatrixBase. It gives the current level state and translates a render
 * path by an x and y offset.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal interface ILevelCursor : IMatrixBase, IDisposable
{
	ILevelState Current();

	void Translate(RenderPath path, float x, float y);
}
