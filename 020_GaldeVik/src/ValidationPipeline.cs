/// <summary>
/// Builds an ordered action list: grayscale conversion, then a pixel reader and median filter when
/// the binarizer reports options B and C, then predictive encoding, binarization and connector
/// routing.
/// </summary>
internal class ValidationPipeline : ActionList
{
	internal ValidationPipeline(ImageBinarizer2 binarizer)
	{
		this.Add(new BitmapGrayscaleConverter());
		bool flag = binarizer.HasOptionB();
		if (flag)
		{
			this.Add(new BitmapPixelReader());
		}
		bool flag2 = binarizer.HasOptionC();
		if (flag2)
		{
			this.Add(new MedianFilter4());
		}
		this.Add(new PredictiveEncoder());
		this.Add(new BinarizerPipeline(binarizer));
		this.Add(new ConnectorRouter());
	}
}
