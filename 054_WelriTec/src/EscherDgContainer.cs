/*
 * Builds and maintains a drawing container record. Create sets up a fixed child tree: an xm
 * record, then an aef group that holds a spr᭕ container with a sprᠤ record and a jm set to
 * ShapeType.NonPrimitive. UpdateDrawing walks every nested container and feeds jm values into the
 * xm record.
 */
using System;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

	internal class EscherDgContainer : sprↅ
	{
		private EscherDrawingType drawingType;

		internal EscherDgContainer() : base(EscherRecordType.DgContainer)
		{
		}

		internal static EscherDgContainer Create(EscherDrawingType type)
		{
			EscherDgContainer container = new EscherDgContainer();
			container.DrawingType = type;
			xm drawing = new xm();
			container.ᜇ().Add(drawing);
			// Passes the enum value plus one, so the first drawing type gives 1.
			drawing.ᜀ((int)(type + 1));
			aef groupContainer = new aef();
			container.ᜇ().Add(groupContainer);
			spr᭕ shapeContainer = new spr᭕();
			groupContainer.ᜇ().Add(shapeContainer);
			sprᠤ groupRecord = new sprᠤ();
			shapeContainer.ᜇ().Add(groupRecord);
			jm shape = new jm();
			shape.ᜀ(0);
			shape.ᜀ(ShapeType.NonPrimitive);
			shape.ᜊ(true);
			shape.ᜆ(true);
			shapeContainer.ᜇ().Add(shape);
			return container;
		}

		internal void UpdateDrawing()
		{
			CountShapes(this, Drawing);
		}

		/// <summary>
		/// Recurses into every nested sprↅ. For each jm whose ᜆ() is false, it passes the larger of
		/// drawing.ᜀ() and shape.ᜀ() to drawing.ᜁ, and when ᜈ() is also false it adds one through
		/// drawing.ᜂ. Existing xm values are built on, not reset.
		/// </summary>
		private static void CountShapes(sprↅ container, xm drawing)
		{
			for (int i = 0; i < container.ᜇ().Count; i++)
			{
				sprᯋ record = container.ᜇ().ᜀ(i);
				if (record is jm)
				{
					jm shape = (jm)record;
					if (!shape.ᜆ() && !shape.ᜈ())
					{
						drawing.ᜂ(drawing.ᜂ() + 1);
					}
					if (!shape.ᜆ())
					{
						drawing.ᜁ(Math.Max(drawing.ᜀ(), shape.ᜀ()));
					}
				}
				if (record is sprↅ)
				{
					CountShapes((sprↅ)record, drawing);
				}
			}
		}

		/// <summary>
		/// Drawing, Solver and GroupContainer all pass a record type to the base lookup and cast
		/// the result.
		/// </summary>
		internal xm Drawing
		{
			get
			{
				return (xm)ᜀ(typeof(xm));
			}
		}

		internal aeg Solver
		{
			get
			{
				return (aeg)ᜀ(typeof(aeg));
			}
		}

		internal EscherDrawingType DrawingType
		{
			get
			{
				return drawingType;
			}
			set
			{
				drawingType = value;
			}
		}

		internal aef GroupContainer
		{
			get
			{
				return (aef)ᜀ(typeof(aef));
			}
		}
	}
