/*
 * Writes one page's header, annotations, link images, form fields and positioned text through a
 * shared ContentStreamWriter4, choosing among writer calls with two flags. The _generateNamespace
 * flag set at construction picks how the page element opens and closes and how internal links are
 * formatted. IsEnabled picks whether outlines are serialized by PathSvgWriter or by
 * ObjectFormatter. WriteDestination opens the page, the Write methods add content inside it, and
 * CloseAnnotation closes what WriteDestination opened. RenderWidget records whether an action was
 * started so that FlushPending can end it afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

///<summary>
/// Writes annotations, links and form fields of a page into a content stream.
///</summary>
internal class AnnotationWriter {
	/// <summary>
	/// Lower bound applied by PT to page width and height.
	/// </summary>
	const double AtomicResolutionFactor = 48.0;

	readonly PdfDocumentContext _form;
	readonly ContentStreamWriter4 _xmlWriter;
	readonly bool _generateNamespace;
	/// <summary>
	/// Chooses the outline serializer in every method that writes a path: PathSvgWriter when true,
	/// ObjectFormatter when false.
	/// </summary>
	internal bool IsEnabled;
	int _tokenIndex;
	/// <summary>
	/// Set by RenderWidget and read by FlushPending; a later RenderWidget call overwrites it.
	/// </summary>
	bool _hasPendingAction;

	internal AnnotationWriter(PdfDocumentContext form, ContentStreamWriter4 xmlWriter, bool generateNamespace) {
		this._form = form;
		this._xmlWriter = xmlWriter;
		this._generateNamespace = generateNamespace;
	}

	/// <summary>
	/// Opens with albj when _generateNamespace is set and albl otherwise; CloseAnnotation issues
	/// the matching albk or albm. The second albl below is closed by the first albm in
	/// CloseAnnotation.
	/// </summary>
	internal void WriteDestination(int pageIndex, float width, float height) {
		this._tokenIndex = pageIndex;
		if (this._generateNamespace)
			this._xmlWriter.albj(PdfNamedAction.b("", 17));
		else
			this._xmlWriter.albl(PdfNamedAction.b("", 17));

		if (this._generateNamespace) {
			this._xmlWriter.albs(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
			this._xmlWriter.albs(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
		}

		this._xmlWriter.albs(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
		this._xmlWriter.ashb(PdfNamedAction.b("", 17), PT(width));
		this._xmlWriter.ashb(PdfNamedAction.b("", 17), PT(height));
		this._xmlWriter.albs(PdfNamedAction.b("", 17), string.Format(PdfNamedAction.b("", 17), pageIndex));

		// The comment is written only when the value is accepted by StringUtil.aaxq and namespaces
		// are enabled.
		if (StringUtil.aaxq(this._form.xzo().aszm()) && this._generateNamespace) {
			this._xmlWriter.albi().WriteComment(string.Format(PdfNamedAction.b("", 17), this._form.xzo().aszm()));
		}

		this._xmlWriter.albl(PdfNamedAction.b("", 17));
		// Scales both axes by 1.3333334 before anything later in the stream is applied.
		TransformMatrix matrix = new TransformMatrix();
		matrix.akpq(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
		this._xmlWriter.ashb(PdfNamedAction.b("", 17), matrix);
	}

	/// <summary>
	/// Converts to pt, using 48 as the lower bound.
	/// </summary>
	/// <param name="value">The value.</param>
	static double PT(float value)
	{
		// If the converted value is at most 48, 48 is returned: a conversion giving 20 yields 48,
		// one giving 100 yields 100.
		double pt = MathHelper.aglj(value);
		return (pt <= AtomicResolutionFactor) ? AtomicResolutionFactor : pt;
	}

	/// <summary>
	/// Closes in the reverse of WriteDestination's order, so it must follow it with the same
	/// _generateNamespace setting.
	/// </summary>
	internal void CloseAnnotation() {
		this._xmlWriter.albm();
		if (this._generateNamespace)
			this._xmlWriter.albk();
		else
			this._xmlWriter.albm();
	}

	/// <summary>
	/// Opens an element but issues no albm, even on the early returns below.
	/// </summary>
	internal void WriteAnnotation(PageObject annotation) {
		this._xmlWriter.albl(PdfNamedAction.b("", 8));

		if (annotation.GetParent() != null) {
			this._xmlWriter.albs(PdfNamedAction.b("", 8), FormatHyperlink(annotation.GetParent()));
		}

		if (TransformMatrix.akpo(annotation.GetTarget(), null)) {
			// The target is replaced only when akpi is nonzero, the first child is a TextElement
			// and that element's ihy is a FrameElement. The fifth matrix component is then shifted
			// by the X of the point akpq returns for akpi.
			if (annotation.GetTarget().akpi() != 0f && annotation != null) {
				AnnotationStyle style = annotation;
				if (style != null && style.ihn() > 0 && style.ihm(0) is TextElement) {
					TextElement element = style.ihm(0) as TextElement;
					if (element.ihy() is FrameElement) {
						TransformMatrix target = annotation.GetTarget();
						PointF offset = target.akpq(target.akpi());
						annotation.SetTarget(new TransformMatrix(target.akph(), target.akpi(), target.akpj(), target.akpk(), target.akpl() + offset.X, target.akpm()));
					}
				}
			}
			this._xmlWriter.ashb(PdfNamedAction.b("", 8), annotation.GetTarget());
		}

		// Annotations rejected by AnnotationChecks.ashe get no path, although their element and
		// target have already been written.
		if (!AnnotationChecks.ashe((BaseAnnotation)annotation))
			return;

		if (annotation.__n4e07408562bedb8b60ce05c1() != null && annotation.__n4e07408562bedb8b60ce05c1().ihq().Count > 0) {
			ArrayList points = annotation.__n4e07408562bedb8b60ce05c1().ihq();
			FigurePath first = (FigurePath)points[0];
			PointF start = first.StartPoint();
			// Skips the path when the first figure starts more than 1e7 from the origin on either
			// axis: a start of (2e7, 0) writes nothing more.
			if (Math.Abs(start.X) > 1e+07)
				return;
			if (Math.Abs(first.StartPoint().Y) > 1e+07)
				return;
		}

		if (this.IsEnabled) {
			PathSvgWriter pathWriter = new PathSvgWriter();
			this._xmlWriter.albs(PdfNamedAction.b("", 8), pathWriter.SerializePath(annotation.__n4e07408562bedb8b60ce05c1(), true));
		} else {
			ObjectFormatter formatter = new ObjectFormatter();
			this._xmlWriter.albs(PdfNamedAction.b("", 8), formatter.amra(annotation.__n4e07408562bedb8b60ce05c1()));
		}
	}

	internal void EndContent() {
		this._xmlWriter.albm();
	}

	internal void RenderWidget(TextElement widget) {
		// Stores whether ActionWriter.WriteAction reported starting something that FlushPending
		// must end.
		this._hasPendingAction = ActionWriter.WriteAction(this._xmlWriter, this._form, widget, this.IsEnabled);
	}

	internal void FlushPending() {
		if (this._hasPendingAction)
			ActionWriter.EndPage((ContentBase2)this._xmlWriter);
	}

	/// <summary>
	/// Opens two elements and closes both at the end, with WriteImage's own pair nested inside.
	/// </summary>
	internal void WriteLinkAnnotation(PaperImage image) {
		this._xmlWriter.albl(PdfNamedAction.b("", 8));

		if (image.Resources != null) {
			this._xmlWriter.albs(PdfNamedAction.b("", 8), FormatHyperlink(image.Resources));
		}

		// The outline is the image's rectangle built from its location and size; unlike annotation
		// paths it is serialized with false.
		TextElement outline = TextElement.ihz(new RectangleF(image.Location, image.Size));
		if (this.IsEnabled) {
			PathSvgWriter pathWriter = new PathSvgWriter();
			this._xmlWriter.albs(PdfNamedAction.b("", 8), pathWriter.SerializePath(outline, false));
		} else {
			ObjectFormatter formatter = new ObjectFormatter();
			this._xmlWriter.albs(PdfNamedAction.b("", 8), formatter.amra(outline));
		}

		// When options are present, a colour-adjusted PNG copy is written before the raw image
		// data.
		if (image.Options != null) {
			WriteImage(image);
		}

		this._xmlWriter.albl(PdfNamedAction.b("", 8));
		ContentWriter3.aeeg(this._xmlWriter, this._form, image.Data, image.Container, image.Bounds, WrapMode.Clamp, null);
		this._xmlWriter.albm();
		this._xmlWriter.albm();
	}

	/// <summary>
	/// Writes nothing at all when the resolved name fails StringUtil.aaxq, since that check comes
	/// before the element is opened.
	/// </summary>
	internal void WriteFormField(FormFieldInfo field) {
		string name = this._xmlWriter.albt(field.__n6affdae3b3c1aa6aa7689e9b());
		name = this._form.xzp(field.iix().yij(), name);
		// The reference is derived from the name after xzp has resolved it.
		string reference = this._form.__n6b86b273ff34fce19d6b804e(field.iix().yij(), name);
		if (!StringUtil.aaxq(name))
			return;

		if (name.StartsWith(PdfNamedAction.b("", 19)))
			name = string.Concat(PdfNamedAction.b("", 19), name);

		this._xmlWriter.albl(PdfNamedAction.b("", 19));
		this._xmlWriter.ashb(PdfNamedAction.b("", 19), field.iiy().X);
		this._xmlWriter.ashb(PdfNamedAction.b("", 19), field.iiy().Y);
		this._xmlWriter.albs(PdfNamedAction.b("", 19), name, false);

		if (field.ijm() != null) {
			XmlValueWriter valueWriter = new XmlValueWriter(field.ijm());
			this._xmlWriter.albs(PdfNamedAction.b("", 19), valueWriter.FormatValues(field.iix().yir(), field.__n6affdae3b3c1aa6aa7689e9b()));
		}

		if (field.ijo() != "")
			this._xmlWriter.albs(PdfNamedAction.b("", 19), field.ijo());

		if (StringUtil.aaxq(reference))
			this._xmlWriter.albs(PdfNamedAction.b("", 19), reference);

		ColorValue color;
		// Uses iiz unless its aapo is true, falls back to ija under the same test, and uses
		// ColorValue.aake when both fail it.
		if (field.iiz().aapo()) {
			if (field.ija().aapo())
				color = ColorValue.aake;
			else
				color = field.ija();
		} else {
			color = field.iiz();
		}
		this._xmlWriter.ashb(PdfNamedAction.b("", 19), color);
		this._xmlWriter.ashb(PdfNamedAction.b("", 19), field.iix().yir());

		// The value from xzp is written with false like the name, unlike the reference and ijo
		// values.
		string page = this._form.xzp(field.iix().yij());
		this._xmlWriter.albs(PdfNamedAction.b("", 19), page, false);

		string borderStyle = GetBorderStyle(field.iix());
		if (StringUtil.aaxq(borderStyle))
			this._xmlWriter.albs(PdfNamedAction.b("", 19), borderStyle, false);

		if (TransformMatrix.akpo(field.__nd4735e3a265e16eee03f5971(), null))
			this._xmlWriter.ashb(PdfNamedAction.b("", 19), field.__nd4735e3a265e16eee03f5971());

		if (field.__n4e07408562bedb8b60ce05c1() != null) {
			if (this.IsEnabled) {
				PathSvgWriter pathWriter = new PathSvgWriter();
				this._xmlWriter.albs(PdfNamedAction.b("", 19), pathWriter.SerializePath(field.__n4e07408562bedb8b60ce05c1(), true), false);
			} else {
				ObjectFormatter formatter = new ObjectFormatter();
				this._xmlWriter.albs(PdfNamedAction.b("", 19), formatter.amra(field.__n4e07408562bedb8b60ce05c1()), false);
			}
		}

		if (field.ijh() != null) {
			this._xmlWriter.albs(PdfNamedAction.b("", 19), FormatHyperlink(field.ijh()), false);
		}

		this._xmlWriter.albm();
	}

	internal void WritePositionedText(string text, PointF position) {
		this._xmlWriter.albl(PdfNamedAction.b("", 13));
		this._xmlWriter.albs(PdfNamedAction.b("", 13), text);
		string origin = string.Format(PdfNamedAction.b("", 13), NumberFormat2.asnu(position.X), NumberFormat2.asnu(position.Y));
		this._xmlWriter.albs(PdfNamedAction.b("", 13), origin);
		this._xmlWriter.ashb(PdfNamedAction.b("", 13), ColorValue.aapi);
		this._xmlWriter.albm();
	}

	/// <summary>
	/// The combined case must be checked first, otherwise one of the single-flag branches would
	/// catch it. An empty result makes the caller skip the attribute.
	/// </summary>
	static string GetBorderStyle(BorderFlags flags) {
		if (flags.yio() && flags.yip())
			return PdfNamedAction.b("", 6);
		if (flags.yio())
			return PdfNamedAction.b("", 6);
		if (flags.yip())
			return PdfNamedAction.b("", 6);
		return "";
	}

	string FormatHyperlink(HyperlinkAnnotation link) {
		// External links pass their destination through unchanged; only internal ones are resolved
		// through the form context.
		if (!link.IsInternal)
			return link.Destination;

		string format;
		if (this._generateNamespace)
			format = PdfNamedAction.b("", 4);
		else
			format = PdfNamedAction.b("", 4);
		return string.Format(format, this._form.__n6b86b273ff34fce19d6b804e(link.Destination));
	}

	/// <summary>
	/// Applies the image options to a copy and re-encodes it as PNG in memory. The wrapper and
	/// stream are disposed once the bytes have been written.
	/// </summary>
	void WriteImage(PaperImage image) {
		this._xmlWriter.albl(PdfNamedAction.b("", 4));
		using (ImageWrapper wrapper = new ImageWrapper(image.Data)) {
			wrapper.ApplyColorSettings(image.Options);
			using (MemoryStream stream = new MemoryStream()) {
				wrapper.SaveToStream(stream, FileFormat.Png);
				ContentWriter3.aeeg(this._xmlWriter, this._form, stream.ToArray(), image.Container, image.Bounds, WrapMode.Clamp, null);
			}
		}
		this._xmlWriter.albm();
	}
}
