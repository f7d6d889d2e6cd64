/// <summary>
/// Reports width, height and depth as doubles, lets width and height be set, and arranges content
/// with a matrix and view.
/// </summary>
interface IMeasured
{
	double Width();

	double Height();

	double Depth();

	void Arrange(Matrix2D matrix, ContentView view);

	void SetWidth(double value);

	void SetHeight(double value);
}
