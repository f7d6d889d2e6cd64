/*
 * Extends an image source with format, pixel size and depth, plus layout computation and loading
 * an image by index.
 */
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Collections;

#pragma warning disable 0109
internal interface IImageCollection : IImageSource
{
	ImageFormatInfo Format { get; }

	int Width { get; }

	int Height { get; }

	int Depth { get; }


	sprῼ ComputeLayout(int width, int height);
	IImageSource LoadImage(int index);
}
