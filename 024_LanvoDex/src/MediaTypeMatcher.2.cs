/*
 * Media condition that matches when the evaluation context's media type equals the one passed to
 * the constructor, with MediaType.All matching every context.
 */
using LanvoDex.General.Paper.Css.Model;

internal partial class MediaTypeMatcher : CompositeFilterBase, IMediaCondition
{
	public MediaTypeMatcher(MediaType mediaType)
	{
		this.mediaType = mediaType;
	}

	public override bool Matches(EvaluationContext context)
	{
		if (mediaType == MediaType.All)
		{
			return true;
		}
		return context.GetMediaType() == mediaType;
	}

	public override string ToString()
	{
		return EnumConverter.GetConverter<MediaType>().Format(mediaType);
	}
}
