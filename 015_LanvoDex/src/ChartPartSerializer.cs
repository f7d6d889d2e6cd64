/*
 * Reads chart XML children and routes each to one of four helper readers, passing their results to
 * the method's second argument. The helpers are built lazily from nkk() and can be swapped through
 * setters, so both reading methods share them. Each method hands its reader to nkl, loops on
 * nkj.MoveToNamedElement, and maps the child's local name to a code through a static table built
 * once. The code picks the helper and the target call, while names missing from the table go to
 * nkn().
 */
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;

internal class ChartPartSerializer : ActionBase2, IRenderTarget
{
	public ChartPartSerializer( IElementSource A_0 ) : base( A_0 )
	{
	}
	/// <summary>
	/// Creates the helper on the first call, and a setter given null makes the next call build a
	/// new one; the other three getters follow this pattern.
	/// </summary>
	public ILookup GetCategoryAxis()
	{
		if ( this.categoryAxis == null )
		{
			this.categoryAxis = new CategoryAxisImpl( this.nkk() );
		}
		return this.categoryAxis;
	}
	public void SetCategoryAxis( ILookup A_0 )
	{
		this.categoryAxis = A_0;
	}
	public ITransformer GetFillModel()
	{
		if ( this.fillModel == null )
		{
            this.fillModel = new FillModelImpl(this.nkk());
		}
		return this.fillModel;
	}
	public void SetFillModel( ITransformer A_0 )
	{
		this.fillModel = A_0;
	}
	internal IResolver2 GetLineStyle()
	{
		if ( this.lineStyle == null )
		{
			this.lineStyle = new LineStyleImpl( this.nkk() );
		}
		return this.lineStyle;
	}
	internal void SetLineStyle( IResolver2 A_0 )
	{
		this.lineStyle = A_0;
	}
	public ColorWriter GetTextModel()
	{
		if ( this.textModel == null )
		{
            this.textModel = new NamedActionReader(this.nkk());
		}
		return this.textModel;
	}
	public void SetTextModel( ColorWriter A_0 )
	{
		this.textModel = A_0;
	}
	/// <summary>
	/// Code 0 goes to the text model and hzg, codes 1 to 6 go to the category axis and hzc, and
	/// codes 7 to 10 call nkm() without passing anything on.
	/// </summary>
	public void __n5feceb66ffc86f38d952786c(XmlElementReader A_0, ElementFactoryBase A_1)
	{
		this.nkl( A_0 );
		while ( this.nkj.MoveToNamedElement( "ser" ) )
		{
			string key;
			int num;
			if ( ( key = this.nkj.LocalName() ) != null )
			{
				// Built on the first call and kept in a static field of ActionCodeTable, so later
				// calls and instances reuse it; the capacity of 11 matches its entry count.
				if ( ActionCodeTable.aqbg == null )
				{
					Dictionary<string, int> table = new Dictionary<string, int>( 11 );
					table.Add( PdfNamedAction.b( "", 10 ), 0 );
					table.Add( PdfNamedAction.b( "", 10 ), 1 );
					table.Add( PdfNamedAction.b( "", 10 ), 2 );
					table.Add( PdfNamedAction.b( "", 10 ), 3 );
					table.Add( PdfNamedAction.b( "", 10 ), 4 );
					table.Add( PdfNamedAction.b( "", 10 ), 5 );
					table.Add( PdfNamedAction.b( "", 10 ), 6 );
					table.Add( PdfNamedAction.b( "", 10 ), 7 );
					table.Add( PdfNamedAction.b( "", 10 ), 8 );
					table.Add( PdfNamedAction.b( "", 10 ), 9 );
					table.Add( PdfNamedAction.b( "", 10 ), 10 );
					ActionCodeTable.aqbg = table;
				}
				if ( ActionCodeTable.aqbg.TryGetValue( key, out num ) )
				{
					switch ( num )
					{
					case 0:
						A_1.hzg( this.GetTextModel().__n5feceb66ffc86f38d952786c( this.nkj ) );
						// Returning to the loop head means the fallback nkn() below runs only for
						// a null or unlisted name.
						continue;
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
						A_1.hzc( this.GetCategoryAxis().__n5feceb66ffc86f38d952786c( this.nkj ) );
						continue;
					case 7:
					case 8:
					case 9:
					case 10:
						this.nkm();
						continue;
					}
				}
			}
			this.nkn();
		}
	}
	/// <summary>
	/// Uses the same loop as the method above with its own fifteen-entry table. Codes 0 and 2 use
	/// the line style reader, 1 the text model's second read method, 3 to 8 the category axis
	/// through hzc, 9 the fill model, and 10 to 14 nkm().
	/// </summary>
	public void WriteChartElements(XmlElementReader A_0, ElementSink A_1)
	{
		this.nkl( A_0 );
		while ( this.nkj.MoveToNamedElement( "dPt" ) )
		{
			string key;
			int num;
			if ( ( key = this.nkj.LocalName() ) != null )
			{
				if ( ActionCodeTable.aqbh == null )
				{
					Dictionary<string, int> table = new Dictionary<string, int>( 15 );
					table.Add( PdfNamedAction.b( "", 8 ), 0 );
					table.Add( PdfNamedAction.b( "", 8 ), 1 );
					table.Add( PdfNamedAction.b( "", 8 ), 2 );
					table.Add( PdfNamedAction.b( "", 8 ), 3 );
					table.Add( PdfNamedAction.b( "", 8 ), 4 );
					table.Add( PdfNamedAction.b( "", 8 ), 5 );
					table.Add( PdfNamedAction.b( "", 8 ), 6 );
					table.Add( PdfNamedAction.b( "", 8 ), 7 );
					table.Add( PdfNamedAction.b( "", 8 ), 8 );
					table.Add( PdfNamedAction.b( "", 8 ), 9 );
					table.Add( PdfNamedAction.b( "", 8 ), 10 );
					table.Add( PdfNamedAction.b( "", 8 ), 11 );
					table.Add( PdfNamedAction.b( "", 8 ), 12 );
					table.Add( PdfNamedAction.b( "", 8 ), 13 );
					table.Add( PdfNamedAction.b( "", 8 ), 14 );
					ActionCodeTable.aqbh = table;
				}
				if ( ActionCodeTable.aqbh.TryGetValue( key, out num ) )
				{
					switch ( num )
					{
					case 0:
					case 2:
						A_1.sje( this.GetLineStyle().__n5feceb66ffc86f38d952786c( this.nkj ) );
						continue;
					case 1:
						A_1.sje( this.GetTextModel().__n6b86b273ff34fce19d6b804e( this.nkj ) );
						continue;
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
						A_1.hzc( this.GetCategoryAxis().__n5feceb66ffc86f38d952786c( this.nkj ) );
						continue;
					case 9:
						// The fill model's result is cast to ChartElement, which throws
						// InvalidCastException for any other type.
						A_1.sje( ( ChartElement ) this.GetFillModel().__n5feceb66ffc86f38d952786c( this.nkj ) );
						continue;
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
						this.nkm();
						continue;
					}
				}
			}
			this.nkn();
		}
	}


	private ILookup categoryAxis;
	private IResolver2 lineStyle;
	private ITransformer fillModel;
	private ColorWriter textModel;
}
