/*
 * HTML tag kinds, with text first at 0 and then each tag by name.
 */
namespace LanvoDex.HtmlToPdf
{
	internal enum Tags_Type
	{
		text,
		label,
		a,
		h1,
		h2, 
		h3,
		h4,
		h5,
		h6,
		p,
		b,
		u,
		big,
		em,
		i,
		small,
		strong,
		bi
	}
}
