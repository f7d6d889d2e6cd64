using System.Xml;


internal interface IXmlTransform
{
#if WELRITEC_IXMLTRANSFORM_UNUSED // implemented and called by nothing; ks and md are declared nowhere and settled by no twin (WT322 S32)
	/// <summary>
	/// Takes an XmlDocument and returns an XmlDocument, with settings and context passed alongside.
	/// </summary>
	XmlDocument Transform(XmlDocument document, ks settings, md context);
#endif
}
