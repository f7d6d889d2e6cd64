using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields;
using System.Drawing;
using Spire.Layouting;

internal abstract class LayoutItem2
{
	protected LayoutState CurrentState;

	protected LayoutContext OriginalElement;

	protected LayoutContext CurrentElement;

	protected LayoutPlacement Placer;

	protected bool UseSimpleLayout;

	private bool isLocked;

	protected ClientLayoutArea PageLayout;

	protected ElementHost Host;

	protected bool Finished;

	internal static bool IsDebugMode;

	public abstract LayoutPlacement CreateLayout(RectangleF bounds);

	public LayoutContext Source => OriginalElement;

	public LayoutState State => CurrentState;

	public LayoutProperties ElementLayout => CurrentElement.LayoutProperties;

	public ClientLayoutArea Layout => PageLayout;

	public HostSettings ContextSettings => Host.Settings;

	internal LayoutPlacement Placement => Placer;

	public double ContentWidth => ((BoxLayout)CurrentElement.LayoutProperties).Padding.Horizontal + ((BoxLayout)CurrentElement.LayoutProperties).Margins.Horizontal;

	public double ContentHeight => ((BoxLayout)CurrentElement.LayoutProperties).Padding.Vertical + ((BoxLayout)CurrentElement.LayoutProperties).Margins.Vertical;

	public LayoutContext Element => CurrentElement;

	public bool IsFinished => Finished;

	internal bool IsLocked => isLocked;

	internal void SetLocked(bool value)
	{
		isLocked = value;
	}

	internal ElementHost Context => Host;

	public LayoutItem2(LayoutContext element, ElementHost host)
	{
		CurrentElement = element;
		OriginalElement = element;
		Host = host;
	}

	public bool HasSplitSource()
	{
		if (State == LayoutState.Splitted)
		{
			return Source != null;
		}
		return false;
	}

	protected virtual void ResetState()
	{
	}

	protected void InitializeLayout(RectangleF bounds)
	{
		if (UseSimpleLayout)
		{
			PageLayout = new ClientLayoutArea(bounds);
			return;
		}
		PageLayout = new ClientLayoutArea(bounds, (BoxLayout)ElementLayout, CurrentElement);
	}

	protected void InitializeLayoutWithFlag(RectangleF bounds, bool flag)
	{
		if (UseSimpleLayout)
		{
			PageLayout = new ClientLayoutArea(bounds, flag);
			return;
		}
		PageLayout = new ClientLayoutArea(bounds, (BoxLayout)ElementLayout, CurrentElement, flag);
	}

	protected void InitializeLayoutWithPadding(RectangleF bounds, Paddings paddings)
	{
		((BoxLayout)ElementLayout).Padding.SetLeft(paddings.Left);
		((BoxLayout)ElementLayout).Padding.SetRight(paddings.Right);
		((BoxLayout)ElementLayout).Padding.SetTop(paddings.Top);
		((BoxLayout)ElementLayout).Padding.SetBottom(paddings.Bottom);
		PageLayout = new ClientLayoutArea(bounds, (BoxLayout)ElementLayout, CurrentElement);
	}

	protected void InitializeFixedLayout(RectangleF bounds)
	{
		PageLayout = new ClientLayoutArea(bounds, (BoxLayout)ElementLayout);
	}

	protected void InitializeLayoutWithBounds(RectangleF bounds, RectangleF clientBounds)
	{
		PageLayout = new ClientLayoutArea(bounds, clientBounds, (BoxLayout)ElementLayout);
	}

	protected void MoveLayout(PointF location, bool offsetTop)
	{
		Placer = new LayoutPlacement(CurrentElement);
		RectangleF bounds = Placer.GetBounds();
		location.X += (float)((BoxLayout)ElementLayout).Margins.Left;
		if (offsetTop)
		{
			location.Y += (float)((BoxLayout)ElementLayout).Margins.Top;
		}
		bounds.Location = location;
		Placer.SetBounds(bounds);
	}

	protected void OffsetLayout(PointF location)
	{
		Placer = new LayoutPlacement(CurrentElement);
		RectangleF bounds = Placer.GetBounds();
		location.X += (float)((BoxLayout)ElementLayout).Margins.Left;
		location.Y += (float)((BoxLayout)ElementLayout).Margins.Top;
		bounds.Location = location;
		Placer.SetBounds(bounds);
	}

#if WELRITEC_LAYOUTITEM_FACTORY // called by nothing; they make the LayoutItem rendering's layouters (ParagraphLayoutElement, ItemLayoutElement, ContentLayout), out or declared nowhere
	public static LayoutItem2 Create(LayoutContext element, ElementHost host, float width)
	{
		ParagraphElement paragraphElement = element as ParagraphElement;
		if (paragraphElement != null)
		{
			if (((LayoutContext)paragraphElement).LayoutProperties.Clipped)
			{
				return new ParagraphLayoutElement(paragraphElement, host);
			}
			return new FormatSettings(paragraphElement, host);
		}
		LayoutItem layoutItem = element as LayoutItem;
		if (element is Field && (element as Field).Type == WelriTec.FieldType.FieldSymbol)
		{
			layoutItem = (element as Field).GetSymbolItem();
		}
		if (layoutItem != null)
		{
			return new ItemLayoutElement(layoutItem, host);
		}
		ShapeElement2 shapeElement = null;
		if (element is ShapeElement2)
		{
			shapeElement = element as ShapeElement2;
		}
		else if (element is TextBox)
		{
			shapeElement = (element as TextBox).GetContentElement();
		}
		else if (element is StructureDocumentTag)
		{
			shapeElement = (element as StructureDocumentTag).GetContentElement(width);
		}
		if (shapeElement != null)
		{
			return new ContentLayout(shapeElement, host);
		}
		StructureElement structureElement = element as StructureElement;
		if (structureElement != null)
		{
			return new ContentLayout(structureElement, host);
		}
		throw new ArgumentException("Invalid FloatingItem Type!" + element.GetType());
	}

	public static LayoutItem2 CreateWithFlag(LayoutContext element, ElementHost host, float width, bool flag)
	{
		LayoutItem layoutItem = element as LayoutItem;
		if (element is ShapeObject2)
		{
			layoutItem = (element as ShapeObject2).CreatePicture(flag);
		}
		if (element is FloatingShape)
		{
			layoutItem = (element as FloatingShape).CreateLayoutItem(flag);
		}
		if (element is GroupedShapeObject)
		{
			layoutItem = (element as GroupedShapeObject).CreateLayoutItem(flag);
		}
		if (element is ShapeHolder)
		{
			layoutItem = (element as ShapeHolder).CreateLayoutItem(flag);
		}
		if (layoutItem != null)
		{
			return new ItemLayoutElement(layoutItem, host);
		}
		throw new ArgumentException("Invalid FloatingItem Type!" + element.GetType());
	}
#endif

	internal RectangleF CalculateBounds(DocumentObject documentObject, RectangleF floatingItemBounds)
	{
		Paragraph paragraph = null;
		if (documentObject is Paragraph)
		{
			paragraph = (Paragraph)documentObject;
		}
		else if (documentObject is Table)
		{
			paragraph = ((Table)documentObject).Rows[0].Cells[0].Paragraphs[0];
		}
		if (paragraph == null)
		{
			return default(RectangleF);
		}
		ParagraphFormat format = paragraph.Format;
		Section section = FindSection(paragraph) as Section;
		float x = floatingItemBounds.X;
		float y = floatingItemBounds.Y;
		float width = floatingItemBounds.Width;
		if (format.FrameWidth != 0)
		{
			width = format.FrameWidthEx;
		}
		float height = floatingItemBounds.Height;
		if (section != null)
		{
			x = GetFrameX(format, section, floatingItemBounds, width);
			y = GetFrameY(format, section, floatingItemBounds, height);
		}
		if (x < floatingItemBounds.X)
		{
			width = floatingItemBounds.Width + (floatingItemBounds.X - x);
		}
		if (y < floatingItemBounds.Y)
		{
			height = floatingItemBounds.Height + (floatingItemBounds.Y - y);
		}
		floatingItemBounds = new RectangleF(x, y, width, height);
		if (Math.Round((Host as FrameHost).GetBounds().Width, 2) == Math.Round(floatingItemBounds.Width, 2) && Math.Round((Host as FrameHost).GetBounds().Bottom, 2) == Math.Round(floatingItemBounds.Bottom, 2) && Math.Round((Host as FrameHost).GetBounds().X, 2) == Math.Round(floatingItemBounds.X, 2) && isReposition(paragraph))
		{
			return (Host as FrameHost).GetBounds();
		}
		(Host as FrameHost).SetBounds(floatingItemBounds);
		ContextSettings.Notify(new LayoutChange());
		PointF voidPos = (Host as FrameHost).GetLocation();
		if (!voidPos.Equals(floatingItemBounds.Location))
		{
			(Host as FrameHost).SetLocation(floatingItemBounds.Location);
		}
		return floatingItemBounds;
	}

	internal RectangleF CalculateParagraphBounds(Paragraph paragraph, RectangleF floatingItemBounds)
	{
		ParagraphFormat format = paragraph.Format;
		Section section = FindSection(paragraph) as Section;
		float x = floatingItemBounds.X;
		float y = floatingItemBounds.Y;
		float width = floatingItemBounds.Width;
		if (format.FrameWidth != 0)
		{
			width = format.FrameWidthEx;
		}
		float height = floatingItemBounds.Height;
		if (format.FrameHeight != 0)
		{
			ushort frameHeight = (ushort)format.FrameHeight;
			if ((frameHeight & 0x8000) == 0)
			{
				height = (frameHeight & 0x7FFF) / 20f;
			}
		}
		if (section != null)
		{
			x = GetFrameX(format, section, floatingItemBounds, width);
			y = GetFrameY(format, section, floatingItemBounds, height);
		}
		return new RectangleF(x, y, width, height);
	}

	private bool isReposition(Paragraph phantomParagraph)
	{
		if (phantomParagraph == null)
		{
			return false;
		}
		IDocumentObject owner = null;
		if (phantomParagraph.IsInCell)
		{
			owner = phantomParagraph.Owner.Owner.Owner.PreviousSibling;
		}
		else
		{
			owner = phantomParagraph.PreviousSibling;
		}
		if (owner is Paragraph)
		{
			if (phantomParagraph.Format.FrameY != ((Paragraph)owner).Format.FrameY)
			{
				return false;
			}
			return phantomParagraph.Format.FrameX == ((Paragraph)owner).Format.FrameX;
		}
		if (owner is Table)
		{
			if (phantomParagraph.Format.FrameY != ((Table)owner).Rows[0].Cells[0].Paragraphs[0].Format.FrameY)
			{
				return false;
			}
			return phantomParagraph.Format.FrameX == ((Table)owner).Rows[0].Cells[0].Paragraphs[0].Format.FrameX;
		}
		return false;
	}

	private DocumentObject FindSection(DocumentObject documentObject)
	{
		DocumentObject current = documentObject;
		while (!(current is Section))
		{
			if (current is Table && ((Table)current).IsTextBox && ((Table)current).TextBoxFormat.OwnerBase is TextBox)
			{
				current = ((Table)current).TextBoxFormat.OwnerBase as DocumentObject;
			}
			if (current.Owner == null)
			{
				return current;
			}
			current = current.Owner;
		}
		return current;
	}

	private float GetFrameX(ParagraphFormat format, Section section, RectangleF floatingItemBounds, float width)
	{
		float result = 0f;
		short frameX = format.FrameX;
		if (frameX == -8 || frameX == -16)
		{
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result = (Host as FrameHost).GetClientArea().Width;
				break;
			case 1:
				result = section.PageSetup.PageSize.Width - section.PageSetup.Margins.Right;
				break;
			case 2:
				result = section.PageSetup.PageSize.Width;
				break;
			}
		}
		else if (frameX == -4)
		{
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result = (Host as FrameHost).GetClientArea().Left + (Host as FrameHost).GetClientArea().Width / 2f;
				break;
			case 1:
				result = section.PageSetup.Margins.Left + (section.PageSetup.PageSize.Width - section.PageSetup.Margins.Right - section.PageSetup.Margins.Left) / 2f;
				break;
			case 2:
				result = section.PageSetup.PageSize.Width / 2f;
				break;
			}
		}
		else if (frameX == 0 || frameX == -12)
		{
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result = (Host as FrameHost).GetClientArea().X;
				break;
			case 1:
				result = section.PageSetup.Margins.Left;
				break;
			case 2:
				result = 0f;
				break;
			}
		}
		else
		{
			result = format.FrameX / 20f;
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result += (Host as FrameHost).GetClientArea().X;
				break;
			case 1:
				result += section.PageSetup.Margins.Left;
				break;
			}
		}
		return result;
	}

	private float GetFrameY(ParagraphFormat format, Section section, RectangleF floatingItemBounds, float height)
	{
		float result = 0f;
		float num = section.PageSetup.Margins.Top;
		float num2 = section.PageSetup.Margins.Bottom;
		float num3 = section.PageSetup.PageSize.Height - num - num2;
		short frameY = format.FrameY;
		if (frameY == -12 || frameY == -20)
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num + num3;
				break;
			case 1:
				result = section.PageSetup.PageSize.Height;
				break;
			}
		}
		else if (frameY == -8)
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num + num3 / 2f;
				break;
			case 1:
				result = section.PageSetup.PageSize.Height / 2f;
				break;
			}
		}
		else if (frameY == -4 || frameY == -16)
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num;
				break;
			case 1:
				result = 0f;
				break;
			case 2:
				result = floatingItemBounds.Y + format.FrameYEx / 20f;
				break;
			}
		}
		else
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num + format.FrameYEx / 20f;
				break;
			case 1:
				result = format.FrameYEx / 20f;
				break;
			case 2:
				result = floatingItemBounds.Y + format.FrameYEx / 20f;
				break;
			default:
				result = format.FrameYEx / 20f;
				break;
			}
		}
		return result;
	}
}
