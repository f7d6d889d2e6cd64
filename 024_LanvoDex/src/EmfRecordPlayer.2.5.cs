/*
 * Replays individual EMF drawing records against a GDI device context and mirrors them onto a
 * System.Drawing Graphics surface. Object-creation records build pens and brushes and register
 * them in the device context's object table under the record's handle. Select and delete records
 * later look those objects up by that handle. Path-bracket records toggle a flag on the device
 * context. While the flag is set, the polygon and line methods append to the shared GraphicsPath
 * instead of drawing, and a later SelectClipPath can turn that path into the clip. Mapping-mode,
 * window and viewport records are forwarded straight to native GDI on the same HDC.
 */
using System.Drawing;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordPlayerBase
{
        /// <summary>
        /// Builds a GDI+ pen from the pen record's style bit fields: type 0xF0000, join 0xF000, end
        /// cap 0xF00 and dash style 0xF. It then stores the pen under the record's handle for later
        /// selection.
        /// </summary>
        private void CreatePen(nint data) {
			System.Drawing.Pen pen = default;
			float miterLimit = default;
			bool hasMiterLimit = default;
			PS_PEN_STYLE penStyle = default;
			PS_PEN_CAP_STYLE capStyle = default;
			PS_PEN_JOIN_STYLE joinStyle = default;
			PenData penData = (PenData)ReadRecord(data, default(PenData));
			PS_PEN_TYPE penType = (PS_PEN_TYPE)(penData.Style & 0xF0000);
			float width = penData.Width;
			// Only geometric pens have their width mapped through the current transform; cosmetic
			// pens keep the raw record width.
			if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
			{
				width = TransformWidth(width);
			}
			System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(penData.Color);
			pen = new System.Drawing.Pen(color, width);
			// The miter limit comes from the live HDC, not from the record, so it reflects
			// whatever the native context currently holds.
			hasMiterLimit = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out miterLimit);
			if (hasMiterLimit)
			{
				pen.MiterLimit = miterLimit;
			}

			penStyle = (PS_PEN_STYLE)(penData.Style & 0xF);
			// GDI styles 0–4 (solid, dash, dot, dash-dot, dash-dot-dot) share numbering with
			// DashStyle, so a direct cast works. Styles above PS_NULL leave the default solid
			// style.
			if (penStyle < PS_PEN_STYLE.PS_NULL)
			{
				pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)penStyle;
			}
			else if (penStyle == PS_PEN_STYLE.PS_NULL)
			{
				// A null pen is kept as a fully transparent pen rather than omitted, and
				// DrawPolygon checks alpha 0 to skip its outline.
				pen.Color = System.Drawing.Color.Transparent;
			}

			capStyle = (PS_PEN_CAP_STYLE)(penData.Style & 0xF00);
			switch (capStyle)
			{
				case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
					pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
					break;
				case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
					pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
					break;
				case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
					pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
					break;
			}

			joinStyle = (PS_PEN_JOIN_STYLE)(penData.Style & 0xF000);
			switch (joinStyle)
			{
				case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
					pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
					break;

				case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
					pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
					break;

				case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
					pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
					break;
			}

			int handle = penData.Handle;
			GetDeviceContext().GetObjectTable().AddObject(pen, handle);
		}

        /// <summary>
        /// The first four bytes of the buffer hold the object handle; the handle is resolved
        /// through the object table and then selected into the device context.
        /// </summary>
        private void SelectObject(byte[] buffer)
		{
			object key = default;
			int handle = default;
			if (buffer == null)
			{
				throw new System.ArgumentNullException("PS_DELETEOBJECT_ARG");
			}
			handle = System.BitConverter.ToInt32(buffer, 0);
			key = GetDeviceContext().GetObjectTable().GetObject(handle);
			GetDeviceContext().SelectObject(key);
			// Selecting a font also replaces stateHolder with that font's state, so later text
			// records see the newly selected font.
			if (key is FontHolder)
			{
				stateHolder = (key as FontHolder).GetState();
			}
		}

        private void DeleteObject(byte[] buffer)
		{
			if (buffer == null)
			{
				throw new System.ArgumentNullException("buf");
			}
			int handle = System.BitConverter.ToInt32(buffer, 0);
			// The object is removed from the table first, and the removed instance is what the
			// device context is asked to delete.
			object key = GetDeviceContext().GetObjectTable().RemoveObject(handle);
			GetDeviceContext().DeleteObject(key);
		}

        /// <summary>
        /// Creates a brush from the record's LOGBRUSH and registers it under the record handle.
        /// Solid, null and hatched styles are handled.
        /// </summary>
        private void CreateBrush(nint data) {
			System.Type recordType = typeof(BrushData);
			BrushData brushData = (BrushData)(ReadRecord(data, recordType));
			System.Drawing.Brush brush = null;
			System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(brushData.LogBrush.Color);
			BS_BRUSH_STYLE brushStyle = brushData.LogBrush.Style;
			switch (brushStyle)
			{
				case BS_BRUSH_STYLE.BS_SOLID:
					brush = new System.Drawing.SolidBrush(color);
					break;
				case BS_BRUSH_STYLE.BS_NULL:
					// A null brush becomes a SolidBrush with Color.Empty, so a brush object still
					// exists under the handle.
					brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
					break;
				case BS_BRUSH_STYLE.BS_HATCHED:
					// The hatch index is cast directly to HatchStyle. The background colour is
					// read from the HDC's current background colour at creation time, not at
					// drawing time.
					System.Drawing.Drawing2D.HatchStyle hatchStyle = (System.Drawing.Drawing2D.HatchStyle)(int)brushData.LogBrush.Hatch;
					int bkColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
					System.Drawing.Color backColor = System.Drawing.ColorTranslator.FromWin32(bkColor);
					brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color, backColor);
					break;
			}
			// Any other brush style produces no object, and nothing is registered under its
			// handle.
			if (brush == null)
			{
				return;
			}
			int handle = brushData.Handle;
			GetDeviceContext().GetObjectTable().AddObject(brush, handle);
		}

        private void SetPolyFillMode(nint data) {
			System.Type recordType = typeof(LayoutRecord);
			LayoutRecord layout = (LayoutRecord)(ReadRecord(data, recordType));
			// GDI uses ALTERNATE = 1 and WINDING = 2, while FillMode uses Alternate = 0 and
			// Winding = 1. Subtracting one maps them; for example, a record value of 2 becomes
			// FillMode.Winding.
			System.Drawing.Drawing2D.FillMode fillMode = (System.Drawing.Drawing2D.FillMode)((int)layout.Value - 1);
			GetDeviceContext().SetPolyFillMode(fillMode);
		}

        /// <summary>
        /// Parses a poly-polygon record: bounds, polygon count, total point count, then one Int32
        /// per polygon, then the points as 16-bit or 32-bit pairs.
        /// </summary>
        private void DrawPolyPolygon(byte[] buffer, bool is16Bit) {
			if (buffer == null)
			{
				throw new System.ArgumentNullException(nameof(buffer));
			}
			int offset = 0;
			int intSize = EmfRecordPlayerBase.IntSize;
			SkipBounds(buffer, ref offset);
			int polygonCount = System.BitConverter.ToInt32(buffer, offset);
			offset += intSize;
			int pointCount = System.BitConverter.ToInt32(buffer, offset);
			offset += intSize;
			// Guarantees the per-polygon count array fits in the bytes left after the header
			// before it is read.
			if (polygonCount < 0 || polygonCount > (buffer.Length - offset) / intSize)
			{
				throw new System.ArgumentException("polygonCount", nameof(buffer));
			}
			int pointSize = is16Bit ? 2 * sizeof(short) : 2 * intSize;
			// Bytes left for points after the count array. For example, with 40 bytes left, 3
			// polygons and 16-bit points, 28 bytes remain, which allows at most 7 points of 4
			// bytes.
			int remainingBytes = buffer.Length - offset - polygonCount * intSize;
			if (pointCount < 0 || pointCount > remainingBytes / pointSize)
			{
				throw new System.ArgumentException("pointCount", nameof(buffer));
			}
			int[] polygonPointCounts = ReadInt32Array(buffer, polygonCount, ref offset);
			System.Drawing.Point[] points = ReadPoints(buffer, pointCount, ref offset, is16Bit);
			int start = 0;
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetPolyFillMode());
			for (int i = 0; i < polygonCount; i++)
			{
				int count = polygonPointCounts[i];
				// Each polygon's count must fit in the points not yet consumed; a negative count
				// or an overrun throws.
				if (count < 0 || count > points.Length - start)
				{
					throw new System.ArgumentException("polygonPointCounts", nameof(buffer));
				}
				PointF[] polygon = new PointF[count];
				int index = 0;
				bool hasDistinctPoints = false;
				for (int p = start; p < start + count; p++)
				{
					PointF point = points[p];
					polygon[index] = point;
					// A polygon is kept only if some consecutive pair of points differs. Empty
					// polygons, single points and polygons of identical points are skipped.
					if (index > 0 && polygon[index - 1] != point)
					{
						hasDistinctPoints = true;
					}
					index++;
				}
				start += index;
				if (hasDistinctPoints)
				{
					graphicsPath.AddPolygon(polygon);
					graphicsPath.CloseFigure();
				}
			}

			// Inside a path bracket the polygons only extend the pending path; otherwise they are
			// filled and outlined immediately.
			if (GetDeviceContext().IsInPathBracket())
			{
				GetDeviceContext().GetPath().AddPath(graphicsPath, false);
			}
			else
			{
				if (GetDeviceContext().GetBrush() != null)
				{
					System.Drawing.Drawing2D.FillMode fillMode = GetDeviceContext().GetPolyFillMode();
					// Winding mode fills the path directly, while alternate mode fills through a
					// Region built from the path.
					if (fillMode == System.Drawing.Drawing2D.FillMode.Winding)
					{
						GetGraphics().FillPath(GetDeviceContext().GetBrush(), graphicsPath);
					}
					else if (fillMode == System.Drawing.Drawing2D.FillMode.Alternate)
					{
						GetGraphics().FillRegion(GetDeviceContext().GetBrush(), new System.Drawing.Region(graphicsPath));
					}
				}
				if (GetDeviceContext().GetPen() != null)
				{
					GetGraphics().DrawPath(new System.Drawing.Pen(GetDeviceContext().GetBrush()), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}

        private void SetMapMode(nint data) {
			System.Type recordType = typeof(LayoutRecord);
			LayoutRecord layout = (LayoutRecord)ReadRecord(data, recordType);
			GdiNative.SetMapMode(GetDeviceContext().GetHdc(), layout.Value);
		}

        private void SetWindowOrg(nint data) {
			System.Type recordType = typeof(SizeRecord);
			SizeRecord sizeRecord = (SizeRecord)ReadRecord(data, recordType);
			SizeData size = sizeRecord.Size;
			PointConverter previous = default(PointConverter);
			// The record's size fields are passed as the new window origin x and y; the previous
			// origin is discarded.
			GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
		}

        private void SetWindowExt(nint data) {
			System.Type recordType = typeof(SizeRecord);
			SizeRecord sizeRecord = (SizeRecord)ReadRecord(data, recordType);
			SizeData size = sizeRecord.Size;
			SizeData previous = default(SizeData);
			GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
		}

        private void SetViewportOrg(nint data) {
			System.Type recordType = typeof(ViewportOriginRecord);
			ViewportOriginRecord originRecord = (ViewportOriginRecord)ReadRecord(data, recordType);
			PointConverter origin = originRecord.Origin;
			PointConverter previous = default(PointConverter);
			GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref previous);
		}

        private void SetViewportExt(nint data) {
			System.Type recordType = typeof(SizeRecord);
			SizeRecord sizeRecord = (SizeRecord)ReadRecord(data, recordType);
			SizeData size = sizeRecord.Size;
			SizeData previous = default(SizeData);
			GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
		}

        /// <summary>
        /// Returns true when neither extent component exceeds 1, which includes zero and negative
        /// values.
        /// </summary>
        private bool IsTrivialExtent(SizeData idh) {
			if (idh.Cx > 1)
			{
				return false;
			}

			if (idh.Cy > 1)
			{
				return false;
			}

			return true;
		}

        private void ScaleViewportExt(nint data) {
			System.Type recordType = typeof(ScaleRecord);
			ScaleRecord scale = (ScaleRecord)ReadRecord(data, recordType);
			SizeData previous = default(SizeData);
			bool b = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), scale.XNumerator, scale.XDenominator, scale.YNumerator, scale.YDenominator, ref previous);
			// CheckResult receives the native success flag, so a failed scale call is reported
			// through it rather than ignored.
			EmfRecordPlayerBase.CheckResult(b);
		}

        private void ScaleWindowExt(nint data) {
			System.Type recordType = typeof(ScaleRecord);
			ScaleRecord scale = (ScaleRecord)ReadRecord(data, recordType);
			SizeData previous = default(SizeData);
			bool b = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), scale.XNumerator, scale.XDenominator, scale.YNumerator, scale.YDenominator, ref previous);
			EmfRecordPlayerBase.CheckResult(b);
		}

        /// <summary>
        /// Starts a native path and a fresh GraphicsPath using the current fill mode. The bracket
        /// flag then makes later drawing records append to that path.
        /// </summary>
        private void BeginPathBracket(nint data) {
			bool b = GdiNative.BeginPath(GetDeviceContext().GetHdc());
			EmfRecordPlayerBase.CheckResult(b);
			System.Drawing.Drawing2D.FillMode fillMode = GetDeviceContext().GetPolyFillMode();
			GetDeviceContext().SetPath(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
			GetDeviceContext().SetPathBracket(true);
		}

        private void MoveToPoint(nint data) {
			System.Type recordType = typeof(PointRecord);
			PointRecord pointRecord = (PointRecord)(ReadRecord(data, recordType));
			PointConverter pos = pointRecord.Point;
			GetDeviceContext().SetPenPosition(PointConverter.ToPointF(pos));
		}

        /// <summary>
        /// Draws from the stored pen position to the record's point, both in transformed
        /// coordinates.
        /// </summary>
        private void LineToPoint(nint data) {
			System.Type recordType = typeof(PointRecord);
			PointRecord pointRecord = (PointRecord)(ReadRecord(data, recordType));
			PointConverter target = pointRecord.Point;
			System.Drawing.PointF pensPosition = GetDeviceContext().GetPenPosition();
			System.Drawing.PointF point = new System.Drawing.PointF(target.X, target.Y);
			pensPosition = TransformPoint(pensPosition);
			// Both endpoints are shifted by half the pen width on each axis. For example, with a
			// 4-unit pen, (10,10) becomes (12,12).
			pensPosition.X += GetDeviceContext().GetPen().Width / 2f;
			pensPosition.Y += GetDeviceContext().GetPen().Width / 2f;
			point = TransformPoint(point);
			point.X += GetDeviceContext().GetPen().Width / 2f;
			point.Y += GetDeviceContext().GetPen().Width / 2f;
			// The native LineTo receives the untransformed record point, which advances the HDC's
			// own current position.
			bool b = GdiNative.LineTo(GetDeviceContext().GetHdc(), target.X, target.Y);
			EmfRecordPlayerBase.CheckResult(b);

			if (GetDeviceContext().IsInPathBracket())
			{
				GetDeviceContext().GetPath().AddLine(pensPosition, point);
			}
			else
			{
				if (GetDeviceContext().GetPen() != null)
				{
					System.Drawing.PointF[] points = new System.Drawing.PointF[2]
					{
						pensPosition,
						point
					};
					GetGraphics().DrawLines(GetDeviceContext().GetPen(), points);
				}
			}
		}

        /// <summary>
        /// Ending the bracket clears only the flag; the GraphicsPath stays on the device context so
        /// SelectClipPath can still use it.
        /// </summary>
        private void EndPathBracket(nint data) {
			bool b = GdiNative.EndPath(GetDeviceContext().GetHdc());
			EmfRecordPlayerBase.CheckResult(b);

			GetDeviceContext().SetPathBracket(false);
		}

        /// <summary>
        /// Aborting also drops the managed path, so a later SelectClipPath finds no path and leaves
        /// the managed clip unchanged.
        /// </summary>
        private void AbortPath(nint data) {
			bool b = GdiNative.AbortPath(GetDeviceContext().GetHdc());
			EmfRecordPlayerBase.CheckResult(b);

			System.Drawing.Drawing2D.GraphicsPath path = GetDeviceContext().GetPath();
			if (path != null)
			{
				GetDeviceContext().SetPath(null);
			}

			GetDeviceContext().SetPathBracket(false);
		}

        /// <summary>
        /// The native clip is always set on the HDC; the managed clip is only changed when a
        /// managed path exists.
        /// </summary>
        private void SelectClipPath(nint data) {
			System.Drawing.Drawing2D.CombineMode mode = default;
			COMBINE_RGN combineRgn = default;
			System.Type recordType = typeof(LayoutRecord);
			LayoutRecord layout = (LayoutRecord)(ReadRecord(data, recordType));
			bool b = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), layout.Value);
			EmfRecordPlayerBase.CheckResult(b);
			System.Drawing.Drawing2D.GraphicsPath path = GetDeviceContext().GetPath();
			if (path != null)
			{
				combineRgn = (COMBINE_RGN)layout.Value;
				// RGN_COPY maps to CombineMode.Replace. RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF
				// (1–4) line up numerically with Intersect, Union, Xor and Exclude, so they are
				// cast directly.
				if (combineRgn == COMBINE_RGN.RGN_COPY)
				{
					mode = System.Drawing.Drawing2D.CombineMode.Replace;
				}
				else
				{
					mode = (System.Drawing.Drawing2D.CombineMode)(int)combineRgn;
				}
				GetGraphics().SetClip(path, mode);
			}
		}

        /// <summary>
        /// Fills and outlines one polygon, or appends it to the open path inside a bracket. Any
        /// exception during this is caught and discarded, so the record is skipped and playback
        /// continues.
        /// </summary>
        private void DrawPolygon(nint data) {
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = default;
			System.Drawing.Color penColor = default;
			PolygonRecord polygon = default(PolygonRecord);
			polygon = (PolygonRecord)ReadRecord(data, polygon);
			PointF[] points = ToPoints(polygon.Points);
			try
			{
			if (!GetDeviceContext().IsInPathBracket())
			{
				graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetPolyFillMode());
				graphicsPath.AddPolygon(points);
				if (GetDeviceContext().GetBrush() != null)
				{
					GetGraphics().FillPath(GetDeviceContext().GetBrush(), graphicsPath);
					// After a fill, the polygon's vertical extent is recorded on the brush holder.
					FillPolygonBounds(points);
				}
				if (GetDeviceContext().GetPen() != null)
				{
					penColor = GetDeviceContext().GetPen().Color;
					// A pen whose alpha is 0, such as a PS_NULL pen, does not outline the shape.
					if (penColor.A != 0)
					{
						GetGraphics().DrawPath(GetDeviceContext().GetPen(), graphicsPath);
					}
				}
				graphicsPath.Dispose();
			}
			else
			{
				GetDeviceContext().GetPath().AddPolygon(points);
			}
			}
			catch
			{
			}
		}

        /// <summary>
        /// Arrays that are null or hold fewer than two points leave the brush holder's range
        /// untouched.
        /// </summary>
        private void FillPolygonBounds(System.Drawing.PointF[] points) {
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			if (points == null)
			{
				return;
			}
			if (points.Length < 2)
			{
				return;
			}
			minY = points[0].Y;
			maxY = points[0].Y;
			int i = 1;
			for (; i < points.Length; i++)
			{
				if (points[i].Y < minY)
				{
					minY = points[i].Y;
				}
				if (points[i].Y > maxY)
				{
					maxY = points[i].Y;
				}
			}
			// The height counts both end rows. For example, Y values 10, 30 and 20 give start 10
			// and height 21.
			VerticalRange value = new VerticalRange(minY, maxY - minY + 1f);
			GetBrushHolder().SetVerticalRange(value);
		}

        private void SetIcmMode(nint data) {
			System.Type recordType = typeof(LayoutRecord);
			LayoutRecord layout = (LayoutRecord)(ReadRecord(data, recordType));
			// The ICM mode value from the record is passed to the HDC unchanged.
			GdiNative.SetICMMode(GetDeviceContext().GetHdc(), layout.Value);
		}
	}
