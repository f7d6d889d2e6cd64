using Spire.License;
using System;
using System.Drawing;
using System.Threading;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// Represents cells interior.
/// </summary>
/// <seealso cref="MellaRio.Core.IInterior" />
/// <seealso cref="MellaRio.Core.Interfaces.IOptimizedUpdate" />
internal partial class SpreadsheetInterior : CommonWrapper , IInterior, IOptimizedUpdate
{

	#region Fields

	ShapeFillGradient gradient;
	EventHandler onChanged;

	/// <summary>
	/// Initializes a new instance of the <see cref="SpreadsheetInterior" /> class.
	/// </summary>
	public SpreadsheetInterior()
	{}

	/// <summary>
	/// Initializes a new instance of the <see cref="SpreadsheetInterior" /> class.
	/// </summary>
	/// <param name="interior">The interior.</param>
	public SpreadsheetInterior(ExtendedFormat2 interior)
	{
		if (interior == null)
			throw new ArgumentNullException(Res.awsp);
		source = interior;

		//create default gradient
		if(interior.__n76a50887d8f1c2e930175542() == ExcelPatternType.Gradient)
			CreateGradient();
	}
	#endregion
	#region IInterior Members
    #region Properties
    /// <summary>
    /// Gets or sets the type of the pattern <see cref="T:System.Drawing.Color"/>.
    /// </summary>
    /// <value>The type of the pattern <see cref="T:System.Drawing.Color"/> structure.</value>
    ExcelColors IInterior.PatternKnownColor
	{
		get
		{
			return source.__nff5a1ae012afa5d4c889c50a();
		}
		set
		{
			BeginUpdate();
			if(gradient != null)
				__n5feceb66ffc86f38d952786c(ExcelPatternType.Solid);
			source.jed(value);
			EndUpdate();
		}
	}

	/// <summary>
	/// Gets or sets the pattern <see cref="T:System.Drawing.Color"/>.
	/// </summary>
	/// <value>The pattern <see cref="T:System.Drawing.Color"/> structure.</value>
	System.Drawing.Color IInterior.PatternColor
	{
		get
		{
			return source.__n1a6562590ef19d1045d06c40();
		}
		set
		{
			BeginUpdate();
			if(gradient != null)
			{
				__n5feceb66ffc86f38d952786c(ExcelPatternType.Solid);
			}
			source.jdx(value);
			EndUpdate();

		}
	}

	/// <summary>
	/// Gets or sets the type of the known color.
	/// </summary>
	/// <value>The type of the known color.</value>
	ExcelColors IInterior.KnownColor
	{
		get
		{
			return source.__n3d914f9348c9cc0ff8a79716();
		}
		set
		{
			BeginUpdate();
			if(gradient != null)
				__n5feceb66ffc86f38d952786c(ExcelPatternType.Solid);
			source.jdx(value);
			EndUpdate();
		}
	}

	/// <summary>
	/// Gets or sets the color of the interior.
	/// </summary>
	/// <value>The color of the interior.</value>
	System.Drawing.Color IInterior.Color
	{
		get
		{
			return source.__n98010bd9270f9b100b6214a2();
		}
		set
		{
			BeginUpdate();
			if(gradient != null)
				__n5feceb66ffc86f38d952786c(ExcelPatternType.Solid);
			source.jeb(value);
			EndUpdate();
		}
	}
    
    /// <summary>
    /// Gets gradient interior of the cells.
    /// </summary>
    /// <value>The gradient data.</value>
    ExcelGradient IInterior.Gradient
	{
		get { 
			return new ExcelGradient(this.gradient); }
	}

	/// <summary>
	/// Gets or sets the fill pattern.
	/// </summary>
	/// <value>The fill pattern.</value>
    ExcelPatternType IInterior.FillPattern
	{
		get { return source.__n76a50887d8f1c2e930175542(); }
		set {
            XlsWorkbook appImplementation = source.__n8527a891e224136950ff32ca();
		       if(appImplementation.Version == ExcelVersion.Version97to2003)
		       {
		           if(value == ExcelPatternType.Gradient)
						throw new ArgumentException(Res.awsl);
		       }


			BeginUpdate();
            source.__n5feceb66ffc86f38d952786c(value);
			if(value == ExcelPatternType.Gradient )
			{
				CreateGradient();
			}
			else
			{
				gradient = null;
				source.__n5feceb66ffc86f38d952786c((IGradient)null);
			}
			EndUpdate();
		}
	}
	#endregion
	#endregion

	#region Events
	/// <summary>
	/// Adds a handler that is called when the interior was changed.
	/// </summary>
	public void AddChanged(EventHandler value)
	{
		EventHandler pastHandler;
		EventHandler newValue;
		EventHandler comparand;
		do
		{
			pastHandler = onChanged;
			newValue = (EventHandler)Delegate.Combine(pastHandler, value);
			comparand = pastHandler;
			pastHandler = Interlocked.CompareExchange(ref onChanged, newValue, comparand);
		}
		while (pastHandler != comparand);
	}

	/// <summary>
	/// Removes a handler that is called when the interior was changed.
	/// </summary>
	public void RemoveChanged(EventHandler value)
	{
		EventHandler pastHandler;
		EventHandler newValue;
		EventHandler comparand;
		do
		{
			pastHandler = onChanged;
			newValue = (EventHandler)Delegate.Remove(pastHandler, value);
			comparand = pastHandler;
			pastHandler = Interlocked.CompareExchange(ref onChanged, newValue, comparand);
		}
		while (pastHandler != comparand);
	}

	/// <summary>
	/// Handles gradient events.
	/// </summary>
	/// <param name="sender">Gradient object.</param>
	private void OnGradientDataChanged(object sender, EventArgs e)
	{
		BeginUpdate();
		source.__n5feceb66ffc86f38d952786c((IGradient)gradient.GetShapeFill());
		EndUpdate();

	}
	#endregion

	#region Methods

	private void CreateGradient()
	{
		XlsWorkbook wb = source.__n8527a891e224136950ff32ca();
		XlsShapeFill shapeFill = (XlsShapeFill)source.GetGradient();
		if(shapeFill == null)
		{
			shapeFill = new XlsShapeFill((AppHost)wb.AppImplementation, source);
			shapeFill.FillType = ShapeFillType.Gradient;
		}
		gradient = new ShapeFillGradient(shapeFill);
		gradient.__n5feceb66ffc86f38d952786c(new EventHandler(OnGradientDataChanged));
		BeginUpdate();
		source.__n5feceb66ffc86f38d952786c((IGradient)gradient.GetShapeFill());
		EndUpdate();
	}

	/// <summary>
	/// Gets the wrapped format.
	/// </summary>
	/// <returns>The wrapped format.</returns>
	public ExtendedFormat2 GetSource()
	{
		return source;
	}

	#endregion

	#region IOptimizedUpdate interface implementation
	/// <summary>
	/// Begins cell interior update.
	/// </summary>
	public override void BeginUpdate()
	{
		if(BeginCallsCount == 0)
			source = (ExtendedFormat2)GetSource().CloneSelf();

		base.BeginUpdate ();
	}

	/// <summary>
	/// Ends cell interior update.
	/// </summary>
	public override void EndUpdate()
	{
		base.EndUpdate();
		if (BeginCallsCount == 0)
		{
            XlsWorkbook workbook = source.__n8527a891e224136950ff32ca();
			workbook.SetChanged();

			if (onChanged != null)
				onChanged(this, EventArgs.Empty);
		}
	}

	#endregion
}
