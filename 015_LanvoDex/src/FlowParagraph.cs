/*
 * Groups page elements into a paragraph that holds a main run plus two side collections: leading
 * elements, added through MergeRight, and trailing elements, added through MergeLeft. UpdateBounds
 * caches a rectangle that covers all three, and the constructors, TryFlatten and both merge
 * methods refresh it after changing content. BreakIntoLines asks Divide for a sorted mix of text
 * segments and inline elements, then joins neighbouring segments with computed gap text. Style is
 * worked out lazily and reset to Undefined whenever the main content changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

class FlowParagraph : PageElementCollection
{
	/// <summary>
	/// Share of characters, from 0 to 1, that one style must exceed in DetectFontStyle to count as
	/// dominant; with 0.7, 71 bold characters out of 100 mark the paragraph bold.
	/// </summary>
	private static float TABLE_LIMIT_DETERMINER = 0.7f;

	/// <summary>
	/// Orders the mixed TextSegment and InlineElement list that Divide builds before BreakIntoLines
	/// walks it.
	/// </summary>
	private static IComparer SORT_SUPERSCIRPT_COMPARER = TextSegment.CreateComparer();

	/// <summary>
	/// Cached result of DetectFontStyle; Undefined means it must be recomputed on the next Style
	/// read.
	/// </summary>
	private FontStyle fontStyle;
	/// <summary>
	/// Set once MergeRight has run; leadingElements is only read while this is true.
	/// </summary>
	private bool hasLeading;
	private bool hasTrailing;
	/// <summary>
	/// Elements taken in by MergeRight; Divide tags them as subscript and UpdateBounds lets them
	/// stretch the paragraph downward.
	/// </summary>
	private PageElementCollection leadingElements;
	/// <summary>
	/// Elements taken in by MergeLeft; Divide tags them as superscript and UpdateBounds lets them
	/// stretch the paragraph upward.
	/// </summary>
	private PageElementCollection trailingElements;
	/// <summary>
	/// Cached outline of main, leading and trailing elements, rebuilt by UpdateBounds and shifted
	/// directly by the Location setter.
	/// </summary>
	private RectangleF bounds;

	internal FlowParagraph( PageElementCollection elements ) : base()
	{
		for ( int i = 0 ; i < elements.ElementCount; i++ )
		{
			AddElement( elements.GetElement( i ) );
			// Bounds are rebuilt after each added element, so the cache matches the contents at
			// every step.
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal FlowParagraph( ElementCollection elements ) : base()
	{
		foreach ( ElementEntry entry in elements )
		{
			AddElement( entry.Element );
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// The list goes straight to the base class, so bounds are computed only once, afterwards.
	/// </summary>
	internal FlowParagraph( ArrayList elements ) : base ( elements )
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal FlowParagraph( ContentBlock block ) : base( (IElementVisitor)block )
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal override void Render( RenderContext context )
	{
		base.Render( context );
		// The paragraph outline is drawn before the side collections, whose own outlines then sit
		// on top of it.
		RenderHelper.DrawBounds( context, Bounds, RenderHelper.ParagraphStyle );
		if ( hasLeading )
		{
			((IElementVisitor)leadingElements).Render( context );
			RenderHelper.DrawBounds( context, leadingElements.Bounds, RenderHelper.LeadingStyle );
		}
		if ( hasTrailing )
		{
			((IElementVisitor)trailingElements).Render( context );
			RenderHelper.DrawBounds( context, trailingElements.Bounds, RenderHelper.TrailingStyle );
		}
	}

	/// <summary>
	/// Absorbs another element into this paragraph and returns false, changing nothing, when its
	/// type is not handled.
	/// </summary>
	internal override bool TryFlatten( IElementVisitor element )
	{
		bool result = true;
		if ( element is ContentBlock || element is InlineElement )
		{
			base.TryFlatten( element );
		}
		else
		{
			FlowParagraph paragraph = element as FlowParagraph;
			if ( paragraph != null )
			{
				for ( int i = 0; i < paragraph.ElementCount; i++ )
				{
					// A merged paragraph keeps its roles: its main elements join this main run,
					// its leading elements go to this leading set and its trailing elements go to
					// this trailing set.
					AddElement( paragraph.GetElement( i ) );
				}
				if ( paragraph.hasLeading )
				{
					for ( int i = 0; i < paragraph.leadingElements.ElementCount; i++ )
					{
						MergeRight( paragraph.leadingElements.GetElement( i ) );
					}
				}
				if ( paragraph.hasTrailing )
				{
					for ( int i = 0; i < paragraph.trailingElements.ElementCount; i++ )
					{
						MergeLeft( paragraph.trailingElements.GetElement( i ) );
					}
				}
			}
			else
			{
				PageElementCollection collection = element as PageElementCollection;
				if ( collection != null )
				{
					foreach ( ElementEntry entry in collection )
					{
						AddElement( entry.Element );
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if ( group != null )
					{
						foreach ( ElementEntry entry in group )
						{
							AddElement( entry.Element );
						}
					}
					else
					{
						// No branch matched, so bounds and style are left as they were.
						result = false;
					}
				}
			}
		}
		if ( result )
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Adds to the trailing set: a ContentBlock goes in as is, while a FlowParagraph is flattened,
	/// with its main, leading and trailing elements all becoming trailing. Any other type throws.
	/// </summary>
	internal void MergeLeft( IElementVisitor element )
	{
		hasTrailing = true;
		if ( trailingElements == null )
		{
			trailingElements = new PageElementCollection();
		}
		if ( element is ContentBlock )
		{
			trailingElements.AddElement( element );
		}
		else
		{
			if ( !( element is FlowParagraph ) )
			{
				throw new InvalidOperationException( "" );
			}
			FlowParagraph paragraph = (FlowParagraph)element;
			for ( int i = 0; i < paragraph.ElementCount; i++ )
			{
				trailingElements.AddElement( paragraph.GetElement( i ) );
			}
			if ( paragraph.hasLeading )
			{
				for ( int i = 0; i < paragraph.leadingElements.ElementCount; i++ )
				{
					trailingElements.AddElement( paragraph.leadingElements.GetElement( i ) );
				}
			}
			if ( paragraph.hasTrailing )
			{
				for ( int i = 0; i < paragraph.trailingElements.ElementCount; i++ )
				{
					trailingElements.AddElement( paragraph.trailingElements.GetElement( i ) );
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of MergeLeft that fills the leading set instead.
	/// </summary>
	internal void MergeRight( IElementVisitor element )
	{
		hasLeading = true;
		if ( leadingElements == null )
		{
			leadingElements = new PageElementCollection();
		}
		if ( element is ContentBlock )
		{
			leadingElements.AddElement( element );
		}
		else
		{
			if ( !( element is FlowParagraph ) )
			{
				throw new InvalidOperationException( "" );
			}
			FlowParagraph paragraph = (FlowParagraph)element;
			for ( int i = 0; i < paragraph.ElementCount; i++ )
			{
				leadingElements.AddElement( paragraph.GetElement( i ) );
			}
			if ( paragraph.hasLeading )
			{
				for ( int i = 0; i < paragraph.leadingElements.ElementCount; i++ )
				{
					leadingElements.AddElement( paragraph.leadingElements.GetElement( i ) );
				}
			}
			if ( paragraph.hasTrailing )
			{
				for ( int i = 0; i < paragraph.trailingElements.ElementCount; i++ )
				{
					leadingElements.AddElement( paragraph.trailingElements.GetElement( i ) );
				}
			}
		}
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		base.ResetLayout();
		// Starts from the main run's box, then widens it for the side sets. For example, a box
		// with top 100 and height 20 and a trailing element with top 95 becomes top 95 and height
		// 25.
		bounds = innerElements.GetBoundingBox();
		if ( hasTrailing )
		{
			for ( int i = 0; i < trailingElements.ElementCount; i++ )
			{
				RectangleF elementBounds = trailingElements.GetElement( i ).Bounds;
				if ( bounds.Top > elementBounds.Top )
				{
					// Trailing elements may raise the top but never lower the bottom.
					bounds.Height += bounds.Top - elementBounds.Top;
					bounds.Y = elementBounds.Y;
				}
				if ( bounds.Left > elementBounds.Left )
				{
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if ( bounds.Right < elementBounds.Right )
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
		if ( hasLeading )
		{
			for ( int i = 0; i < leadingElements.ElementCount; i++ )
			{
				RectangleF elementBounds = leadingElements.GetElement( i ).Bounds;
				// Leading elements may lower the bottom but never raise the top.
				if ( bounds.Bottom < elementBounds.Bottom )
				{
					bounds.Height += elementBounds.Bottom - bounds.Bottom;
				}
				if ( bounds.Left > elementBounds.Left )
				{
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if ( bounds.Right < elementBounds.Right )
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Measures, for each style, the share of main-run characters whose style has that flag. A
	/// segment that is both bold and italic counts toward both.
	/// </summary>
	private void DetectFontStyle()
	{
		float[] ownCharCounts = new float[ 3 ];
		int totalChars = 0;
		for ( int i = 0; i < ElementCount; i++ )
		{
			if ( ( GetElement( i ).Style & FontStyle.Regular ) == FontStyle.Regular )
			{
				ownCharCounts[ 0 ] += GetElement( i ).Text.Length;
			}
			if ( ( GetElement( i ).Style & FontStyle.Bold ) == FontStyle.Bold )
			{
				ownCharCounts[ 1 ] += GetElement( i ).Text.Length;
			}
			if ( ( GetElement( i ).Style & FontStyle.Italic ) == FontStyle.Italic )
			{
				ownCharCounts[ 2 ] += GetElement( i ).Text.Length;
			}
			totalChars += GetElement( i ).Text.Length;
		}

		for ( int j = 0; j < 3; j++ )
		{
			// With no characters this is 0f divided by 0, giving NaN; NaN fails every comparison
			// below, so the result becomes Mixed.
			ownCharCounts[ j ] /= totalChars;
		}

		bool hasDominant = false;
		for ( int j = 0; j < 3; j++ )
		{
			if ( ownCharCounts[ j ] > TABLE_LIMIT_DETERMINER )
			{
				switch ( j )
				{
					case 0:
						fontStyle |= FontStyle.Regular;
						hasDominant = true;
						break;
					case 1:
						fontStyle |= FontStyle.Bold;
						hasDominant = true;
						break;
					case 2:
						fontStyle |= FontStyle.Italic;
						hasDominant = true;
						break;
					default:
						break;
				}
			}
		}

		// Mixed replaces the value outright when no style passes the threshold.
		if ( !hasDominant )
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Returns text segments and inline elements in Divide order. Segments that CanMergeWith
	/// reports as joinable are combined into one entry, with gap text between them.
	/// </summary>
	internal ArrayList BreakIntoLines( bool isCloned, RecognitionMode recognitionMode,
		float lineStart, float spaceWidth )
	{
		ArrayList result = new ArrayList();
		if ( AllRowsEmpty )
		{
			return result;
		}

		// The single buffer collects text from segments waiting to be joined, and skipDetected
		// counts the gap characters added since the last flush.
		ArrayList subsets = Divide( isCloned );
		StringBuilder single = new StringBuilder( ElementCount );
		TextSegment runningElement = null;
		TextSegment previousElement = null;
		int skipDetected = 0;
		float remainder = 0f;

		for ( int index = 0; index < subsets.Count; index++ )
		{
			TextSegment subset = subsets[index] as TextSegment;
			if ( subset != null )
			{
				if ( index == 0 )
				{
					// Only the first subset gets padding for the space between lineStart and its
					// own position.
					string leadingGap = subset.GetGapText( lineStart, spaceWidth, ref remainder );
					if ( leadingGap.Length > 0 )
					{
						subset.Text = leadingGap + subset.Text;
					}
				}
				if ( runningElement != null )
				{
					single.Append( runningElement.Text );
					string gap = subset.GetGapText( runningElement.Left + runningElement.Size.Width,
						spaceWidth, ref remainder );
					skipDetected += gap.Length;
					if ( gap.Length > 0 )
					{
						single.Append( gap );
					}
					// When the segments cannot join, the running segment takes the buffered text
					// and is emitted. When they can, the buffer keeps its text and the next
					// segment becomes the running one.
					if ( !subset.CanMergeWith( runningElement ) )
					{
						runningElement.Text = single.ToString();
						runningElement.SpaceCount = runningElement.SpaceCount + skipDetected;
						single.Length = 0;
						skipDetected = 0;
						if ( runningElement.State != SuperscriptStateEnum.Regular )
						{
							runningElement.Reference = subset.Reference;
						}
						result.Add( runningElement );
					}
				}
			}
			else
			{
				InlineElement inline = subsets[index] as InlineElement;
				if ( inline != null )
				{
					if ( runningElement != null )
					{
						single.Append( runningElement.Text );
						if ( recognitionMode == RecognitionMode.Translation )
						{
							StringBuilder allSpaces = new StringBuilder();
							// Only in Translation mode is the space before an inline element
							// turned into spaces, using the running segment's character width. For
							// example, a distance of 25 and a width of 10 give a ratio of 2.5,
							// which yields 2 spaces. A ratio of 2.7 rounds up to 3, and a ratio of
							// 0.5 yields none.
							float distance = inline.Bounds.Right - runningElement.Bounds.Right;
							float charWidth = runningElement.CharWidth;
							double ratio = distance / charWidth;
							if ( ratio > 0.6f )
							{
								int whole = (int)Math.Floor( ratio );
								int spaceCount = ( ratio - whole > 0.6f ) ? whole + 1 : whole;
								for ( int i = 0; i < spaceCount; i++ )
								{
									allSpaces.Append( ' ' );
								}
							}
							single.Append( allSpaces.ToString() );
						}
						runningElement.Text = single.ToString();
						runningElement.SpaceCount = runningElement.SpaceCount + skipDetected;
						if ( runningElement.State != SuperscriptStateEnum.Regular )
						{
							runningElement.Reference = subset.Reference;
						}
						result.Add( runningElement );
					}
					// An inline element ends the current run: it is emitted on its own and all
					// joining state is cleared.
					previousElement = null;
					runningElement = null;
					result.Add( inline );
					single.Length = 0;
					skipDetected = 0;
				}
			}
			if ( runningElement != null )
			{
				previousElement = runningElement;
			}
			// For an inline entry, subset is null here, so the next text segment starts a new run.
			runningElement = subset;
		}

		if ( runningElement != null )
		{
			// Text still buffered from joinable segments is put in front of the last segment, with
			// the gap measured from the segment before it.
			if ( single.Length != 0 && previousElement != null )
			{
				string gap = previousElement.GetGapText( runningElement.Left + runningElement.Size.Width,
					spaceWidth, ref remainder );
				if ( gap == "" )
				{
					skipDetected++;
				}
				runningElement.SpaceCount = runningElement.SpaceCount + skipDetected;
				runningElement.Text = single.ToString() + gap + runningElement.Text;
			}
			result.Add( runningElement );
		}
		return result;
	}

	/// <summary>
	/// Wraps trailing blocks as superscript, leading blocks as subscript and main blocks as
	/// regular, keeps main inline elements as they are, and then sorts everything with the shared
	/// comparer.
	/// </summary>
	private ArrayList Divide( bool isCloned )
	{
		ArrayList result = new ArrayList();
		if ( hasTrailing )
		{
			foreach ( ElementEntry entry in trailingElements )
			{
				ContentBlock block = entry.Element as ContentBlock;
				if ( block != null )
				{
					result.Add( new TextSegment( block, isCloned, SuperscriptStateEnum.Superscript ) );
				}
			}
		}
		if ( hasLeading )
		{
			foreach ( ElementEntry entry in leadingElements )
			{
				ContentBlock block = entry.Element as ContentBlock;
				if ( block != null )
				{
					result.Add( new TextSegment( block, isCloned, SuperscriptStateEnum.Subscript ) );
				}
			}
		}
		foreach ( ElementEntry entry in this )
		{
			ContentBlock block = entry.Element as ContentBlock;
			if ( block != null )
			{
				result.Add( new TextSegment( block, isCloned, SuperscriptStateEnum.Regular ) );
				continue;
			}

			InlineElement inline = entry.Element as InlineElement;
			if ( inline != null )
			{
				result.Add( inline );
			}
		}
		result.Sort( SORT_SUPERSCIRPT_COMPARER );
		return result;
	}

	/// <summary>
	/// Returns only the leading and trailing entries; main-run elements are not included.
	/// </summary>
	internal ElementCollection Elements
	{
		get
		{
			ElementCollection result = new ElementCollection();
			if ( hasLeading )
			{
				foreach ( ElementEntry entry in leadingElements )
				{
					result.AddEntry( entry );
				}
			}
			if ( hasTrailing )
			{
				foreach ( ElementEntry entry in trailingElements )
				{
					result.AddEntry( entry );
				}
			}
			return result;
		}
	}

	internal override string Text
	{
		get
		{
			// Without side sets the base text is used; otherwise all three sets are put in reading
			// order by ElementSorter before their texts are joined.
			if ( !( hasLeading | hasTrailing ) )
			{
				return base.Text;
			}

			ArrayList elements = new ArrayList();
			for ( int index = 0; index < ElementCount; index++ )
			{
				elements.Add( GetElement( index ) );
			}
			if ( hasLeading )
			{
				for ( int index = 0; index < leadingElements.ElementCount; index++ )
				{
					elements.Add( leadingElements.GetElement( index ) );
				}
			}
			if ( hasTrailing )
			{
				for ( int index = 0; index < trailingElements.ElementCount; index++ )
				{
					elements.Add( trailingElements.GetElement( index ) );
				}
			}
			ElementSorter.SortForReading( elements );

			StringBuilder multiple = new StringBuilder();
			for ( int index = 0; index < elements.Count; index++ )
			{
				multiple.Append( ((IElementVisitor)elements[index]).Text );
			}
			multiple.Append( "" );
			return multiple.ToString();
		}
	}

	internal override FontStyle Style
	{
		get
		{
			// Constructors and TryFlatten set Undefined, so detection runs again after the content
			// changes.
			if ( fontStyle == FontStyle.Undefined )
			{
				DetectFontStyle();
			}
			return fontStyle;
		}
	}

	internal override PointF Location
	{
		get
		{
			// Falls back to the first leading element, then the first trailing one, and throws if
			// all three sets are empty.
			if ( ElementCount != 0 )
			{
				return base.Location;
			}
			if ( hasLeading )
			{
				return leadingElements.GetElement( 0 ).Location;
			}
			if ( hasTrailing )
			{
				return trailingElements.GetElement( 0 ).Location;
			}
			throw new InvalidOperationException( "" );
		}
		set
		{
			// The offset is measured from the main run's location, and the same shift is applied
			// to all three sets. The cached bounds are moved rather than rebuilt.
			PointF relative = new PointF( value.X - base.Location.X, value.Y
				- base.Location.Y );
			Translate( relative );
			if ( hasLeading )
			{
				leadingElements.Translate( relative );
			}
			if ( hasTrailing )
			{
				trailingElements.Translate( relative );
			}
			bounds.X += relative.X;
			bounds.Y += relative.Y;
		}
	}

	internal bool HasLeading
	{
		get
		{
			return hasLeading;
		}
	}

	internal bool HasTrailing
	{
		get
		{
			return hasTrailing;
		}
	}
}
