/*
 * Finds 4-connected regions in an image: each pixel whose value is at or above 128 becomes 1 in a
 * byte map and every other pixel becomes 0. A flood fill then starts at each 1 cell not yet
 * claimed and collects the region's coordinates as int[2] pairs, so the result is a list of lists.
 */
using System.Collections;

internal class RegionFinder {
	private const int Background = 0;

	private const int Unvisited = 1;

	private const int Visited = 2;

	private ArrayList CollectRegion(byte[,] map, int width, int height, int startX, int startY) {
		int[,] offsets = new int[4, 2]
		{
			{
				-1,
				0
			},
			{
				0,
				-1
			},
			{
				0,
				1
			},
			{
				1,
				0
			}
		};
		int x = startX;
		int y = startY;
		ArrayList pending = new ArrayList();
		pending.Add(new int[2] { startX, startY });
		// Cells are marked 2 when pushed rather than when popped. This means no cell enters the
		// pending stack twice, and the scan in FindRegions skips every cell already claimed by an
		// earlier region.
		map[startX, startY] = 2;
		ArrayList region = new ArrayList();
		while (pending.Count > 0) {
			int[] point = (int[])pending[pending.Count - 1];
			pending.RemoveAt(pending.Count - 1);
			region.Add(point);
			x = point[0];
			y = point[1];
			for (int i = 0; i < 4; i++) {
				int nextX = x + offsets[i,0];
				int nextY = y + offsets[i,1];
				// Only cells that are in bounds and still 1 are queued, so background cells and
				// visited cells stop the fill.
				if (nextX >= 0 && nextX < width && nextY >= 0 && nextY < height && map[nextX,nextY] == 1) {
					pending.Add(new int[2] { nextX, nextY });
					map[nextX, nextY] = 2;
				}
			}
		}
		return region;
	}

	public ArrayList FindRegions(sprᡇ image) {
		int width = image.ᜂ();
		int height = image.ᜁ();
		byte[,] map = new byte[width,height];
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				map[i,j] = (byte)((image.ᜀ(i, j) >= 128) ? 1 : 0);
			}
		}
		ArrayList regions = new ArrayList();
		for (int k = 0; k < width; k++) {
			for (int l = 0; l < height; l++) {
				if (map[k,l] == 1) {
					regions.Add(CollectRegion(map, width, height, k, l));
				}
			}
		}
		return regions;
	}
}
