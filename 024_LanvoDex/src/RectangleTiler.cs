/*
 * Cuts an area into a grid of tiles row by row, shrinking the last row and column to fit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class RectangleTiler
{
	internal List<RectangleF> Split(RectangleF area, RectangleF tile)
	{
		List<RectangleF> list = new List<RectangleF>();
		float y = 0f;
		// Counts round up: a 250-wide area with 100-wide tiles gives tiles at x 0, 100 and 200,
		// the last 50 wide.
		for (int i = 0; (float)i < (float)Math.Ceiling((double)(area.Height / tile.Height)); i++)
		{
			float x = 0f;
			for (int j = 0; (float)j < (float)Math.Ceiling((double)(area.Width / tile.Width)); j++)
			{
				list.Add(new RectangleF(x, y, Math.Min(area.Width - x, tile.Width), Math.Min(area.Height - y, tile.Height)));
				x += tile.Width;
			}
			y = (float)((double)y + (double)tile.Height);
		}
		return list;
	}
}
