/*
 * Finds the real roots of polynomials up to degree four in closed form, holds spline-style path
 * data, keeps a stack of nested brush states that shapes are emitted into, and reads and writes a
 * small three-field binary record. PolynomialSolver stores coefficients lowest power first, and
 * Solve trims near-zero leading terms before picking a method by degree. The quartic path builds a
 * resolvent cubic and solves it with the same cubic routine. GraphicsStateStack shares one current
 * state: each push adds the new state as a child of the current one and makes it current, so
 * pushes and pops must be paired. AccessOperation reads its fields in the order options, style,
 * mode and writes them in that same order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class PolynomialSolver
{
	/// <summary>
	/// Magnitudes at or below this count as zero. It applies to leading coefficients in FindDegree
	/// and to the discriminants and radicands in the cubic and quartic paths.
	/// </summary>
	internal const float Tolerance = 1E-06F;

	internal const float Scale = 6F;

	/// <summary>
	/// Index i holds the coefficient of x^i, so the constructors store their arguments in reverse.
	/// For 2x²+3x+1 the array is {1,3,2}.
	/// </summary>
	private readonly double[] coefficients;

	internal PolynomialSolver(double a, double b, double c)
	{
		coefficients = new double[3];
		coefficients[0] = c;
		coefficients[1] = b;
		coefficients[2] = a;
	}

	internal PolynomialSolver(double a, double b, double c, double d)
	{
		coefficients = new double[4];
		coefficients[0] = d;
		coefficients[1] = c;
		coefficients[2] = b;
		coefficients[3] = a;
	}

	internal PolynomialSolver(double a, double b, double c, double d, double e)
	{
		coefficients = new double[5];
		coefficients[0] = e;
		coefficients[1] = d;
		coefficients[2] = c;
		coefficients[3] = b;
		coefficients[4] = a;
	}

	internal double[] Solve()
	{
		switch (FindDegree())
		{
		case 0:
			return new double[0];
		case 1:
		{
			double[] array = new double[1];
			// Linear case bx+c=0 gives x = -c/b; for 2x+4 the root is -2.
			array[0] = -1.0 * coefficients[0] / coefficients[1];
			return array;
		}
		case 2:
			return SolveQuadratic();
		case 3:
			return SolveCubic();
		case 4:
			return SolveQuartic();
		default:
			throw new NotSupportedException(WelriTec.BookmarkStart.b("", 0));
		}
	}

	/// <summary>
	/// Scans from the highest power down, zeroing in place each coefficient below Tolerance, and
	/// returns the index of the first one that is not. If every coefficient is near zero it returns
	/// 0, which Solve treats as having no roots. For a=1E-7, b=2, c=4 the degree is 1 and a is
	/// stored as 0.
	/// </summary>
	internal int FindDegree()
	{
		int degree = coefficients.Length - 1;
		while (degree > -1)
		{
			if (!(Math.Abs(coefficients[degree]) < Tolerance))
			{
				return degree;
			}
			coefficients[degree] = 0.0;
			degree--;
		}
		return 0;
	}

	private double[] SolveQuadratic()
	{
		double[] result = new double[0];
		double leading = coefficients[2];
		// Dividing by the leading coefficient gives the monic x²+bx+c, whose roots are (-b ±
		// sqrt(b²-4c))/2. For x²-3x+2: b=-3, c=2, discriminant 1, roots 2 and 1.
		double b = coefficients[1] / leading;
		double c = coefficients[0] / leading;
		double discriminant = b * b - 4.0 * c;
		if (discriminant > 0.0)
		{
			double sqrtDiscriminant = Math.Sqrt(discriminant);
			double[] array = new double[2];
			array[0] = 0.5 * (0.0 - b + sqrtDiscriminant);
			array[1] = 0.5 * (0.0 - b - sqrtDiscriminant);
			return array;
		}
		// This test is exact, with no tolerance; a negative discriminant returns an empty array.
		if (0.0 == discriminant)
		{
			double[] array2 = new double[1];
			array2[0] = 0.5 * (0.0 - b);
			return array2;
		}
		return result;
	}

	private double[] SolveCubic()
	{
		double leading = coefficients[3];
		double a2 = coefficients[2] / leading;
		double a1 = coefficients[1] / leading;
		double a0 = coefficients[0] / leading;
		// Substituting x = t - a2/3 gives the depressed cubic t³+pt+q=0, and offset undoes that
		// shift on every returned root.
		double p = (3.0 * a1 - a2 * a2) / 3.0;
		double q = (2.0 * a2 * a2 * a2 - 9.0 * a1 * a2 + 27.0 * a0) / 27.0;
		double offset = a2 / 3.0;
		double discriminant = q * q / 4.0 + p * p * p / 27.0;
		double halfQ = q / 2.0;
		// Snapping a tiny discriminant to zero sends nearly repeated roots to the double-root
		// branch at the end.
		if (Math.Abs(discriminant) <= Tolerance)
		{
			discriminant = 0.0;
		}
		if (discriminant > 0.0)
		{
			double sqrtDiscriminant = Math.Sqrt(discriminant);
			double u = 0.0 - halfQ + sqrtDiscriminant;
			// Cardano's formula adds the cube roots of -q/2 ± sqrt(D). Math.Pow returns NaN for a
			// negative base with a fractional exponent, so the sign is taken off before the call
			// and put back after.
			double root = ((u >= 0.0) ? Math.Pow(u, 1.0 / 3.0) : (0.0 - Math.Pow(0.0 - u, 1.0 / 3.0)));
			double v = 0.0 - halfQ - sqrtDiscriminant;
			if (v >= 0.0)
			{
				root += Math.Pow(v, 1.0 / 3.0);
			}
			else
			{
				root -= Math.Pow(0.0 - v, 1.0 / 3.0);
			}
			double[] array = new double[1];
			array[0] = root - offset;
			return array;
		}
		if (discriminant < 0.0)
		{
			// D < 0 means three distinct real roots, found with the trigonometric form. Here p is
			// negative, so the square root is real.
			double radius = Math.Sqrt(0.0 - p / 3.0);
			double angle = Math.Atan2(Math.Sqrt(0.0 - discriminant), 0.0 - halfQ) / 3.0;
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			double sqrt3 = Math.Sqrt(3.0);
			double[] array3 = new double[3];
			array3[0] = 2.0 * radius * cos - offset;
			array3[1] = (0.0 - radius) * (cos + sqrt3 * sin) - offset;
			array3[2] = (0.0 - radius) * (cos - sqrt3 * sin) - offset;
			return array3;
		}
		// D = 0 gives a double root. For x³-3x+2: p=-3, q=2, D=0, halfQ=1, cubeRoot=-1, so the
		// roots are -2 and 1.
		double cubeRoot = ((halfQ >= 0.0) ? (0.0 - Math.Pow(halfQ, 1.0 / 3.0)) : Math.Pow(0.0 - halfQ, 1.0 / 3.0));
		double[] array2 = new double[2];
		array2[0] = 2.0 * cubeRoot - offset;
		array2[1] = (0.0 - cubeRoot) - offset;
		return array2;
	}

	private double[] SolveQuartic()
	{
		double[] result = new double[0];
		double leading = coefficients[4];
		double a3 = coefficients[3] / leading;
		double a2 = coefficients[2] / leading;
		double a1 = coefficients[1] / leading;
		double a0 = coefficients[0] / leading;
		// Ferrari's resolvent cubic is solved directly with a leading coefficient of 1. Only its
		// first root is used, and SolveCubic returns at least one root on every branch.
		double[] resolvent = new PolynomialSolver(1.0, -1.0 * a2, a3 * a1 - 4.0 * a0, -1.0 * a3 * a3 * a0 + 4.0 * a2 * a0 - a1 * a1).SolveCubic();
		double y = resolvent[0];
		// R² = a3²/4 - a2 + y. If it is negative, no real roots come from this factorisation and
		// an empty array is returned.
		double rSquared = a3 * a3 / 4.0 - a2 + y;
		if (Math.Abs(rSquared) <= Tolerance)
		{
			rSquared = 0.0;
		}
		if (rSquared > 0.0)
		{
			return SolveWithPositiveR(a3, a2, a1, rSquared);
		}
		if (rSquared < 0.0)
		{
			return result;
		}
		return SolveWithZeroR(a3, a2, a0, y);
	}

	private static double[] SolveWithZeroR(double a3, double a2, double a0, double y)
	{
		double[] roots = new double[0];
		// A radicand that is slightly negative but within Tolerance is clamped to zero rather than
		// rejected.
		double discriminant = y * y - 4.0 * a0;
		if (!(discriminant >= -Tolerance))
		{
			return roots;
		}
		if (discriminant < 0.0)
		{
			discriminant = 0.0;
		}
		double root = 2.0 * Math.Sqrt(discriminant);
		double baseValue = 3.0 * a3 * a3 / 4.0 - 2.0 * a2;
		// Roots come in pairs. Each radicand of at least Tolerance adds two, so the array holds 0,
		// 2 or 4 entries and is sized before it is filled.
		int count = ((baseValue + root >= Tolerance) ? 2 : 0);
		count += ((baseValue - root >= Tolerance) ? 2 : 0);
		roots = new double[count];
		int index = 0;
		if (baseValue + root >= Tolerance)
		{
			double d = Math.Sqrt(baseValue + root);
			roots[index++] = (0.0 - a3) / 4.0 + d / 2.0;
			roots[index++] = (0.0 - a3) / 4.0 - d / 2.0;
		}
		if (baseValue - root >= Tolerance)
		{
			double e = Math.Sqrt(baseValue - root);
			roots[index++] = (0.0 - a3) / 4.0 + e / 2.0;
			roots[index++] = (0.0 - a3) / 4.0 - e / 2.0;
		}
		return roots;
	}

	private static double[] SolveWithPositiveR(double a3, double a2, double a1, double rSquared)
	{
		double r = Math.Sqrt(rSquared);
		// D² and E² share a base term and differ by the sign of the correction. Each non-negative
		// one yields a pair -a3/4 ± (R ± its root)/2.
		double baseValue = 3.0 * a3 * a3 / 4.0 - r * r - 2.0 * a2;
		double correction = (4.0 * a3 * a2 - 8.0 * a1 - a3 * a3 * a3) / (4.0 * r);
		double dSquared = baseValue + correction;
		double eSquared = baseValue - correction;
		if (Math.Abs(dSquared) <= Tolerance)
		{
			dSquared = 0.0;
		}
		if (Math.Abs(eSquared) <= Tolerance)
		{
			eSquared = 0.0;
		}
		// A radicand snapped to zero still counts, so a double root appears twice in the result.
		int count = ((dSquared >= 0.0) ? 2 : 0);
		count += ((eSquared >= 0.0) ? 2 : 0);
		double[] roots = new double[count];
		int index = 0;
		if (dSquared >= 0.0)
		{
			double d = Math.Sqrt(dSquared);
			roots[index++] = (0.0 - a3) / 4.0 + (r + d) / 2.0;
			roots[index++] = (0.0 - a3) / 4.0 + (r - d) / 2.0;
		}
		if (eSquared >= 0.0)
		{
			double e = Math.Sqrt(eSquared);
			roots[index++] = (0.0 - a3) / 4.0 + (0.0 - r - e) / 2.0;
			roots[index++] = (0.0 - a3) / 4.0 + (e - r) / 2.0;
		}
		return roots;
	}
}
/// <summary>
/// Holds a path's closed flag, degree, weights, tangents and points without any checks. CreateEmpty
/// leaves every array null, so readers must handle null.
/// </summary>
internal class PathData
{
	private bool isClosed;

	private int degree;

	private float[] weights;

	private float[] tangents;

	private PointF[] points;

	internal PathData(bool isClosed, int degree, float[] weights, float[] tangents, PointF[] points)
	{
		IsClosed = isClosed;
		Degree = degree;
		Weights = weights;
		Tangents = tangents;
		Points = points;
	}

	internal static PathData CreateEmpty()
	{
		return new PathData(false, 0, null, null, null);
	}

	internal bool IsClosed
	{
		get
		{
			return isClosed;
		}
		set
		{
			isClosed = value;
		}
	}

	internal int Degree
	{
		get
		{
			return degree;
		}
		set
		{
			degree = value;
		}
	}

	internal float[] Weights
	{
		get
		{
			return weights;
		}
		set
		{
			weights = value;
		}
	}

	internal float[] Tangents
	{
		get
		{
			return tangents;
		}
		set
		{
			tangents = value;
		}
	}

	internal PointF[] Points
	{
		get
		{
			return points;
		}
		set
		{
			points = value;
		}
	}
}
/// <summary>
/// currentState is the container that Emit adds shapes to. states holds the containers that
/// PopState returns to.
/// </summary>
internal class GraphicsStateStack
{
	private BrushSettings currentState;

	private readonly ColorStyleStack styles = new ColorStyleStack();

	private readonly Stack states = new Stack();

	private PointF origin = PointF.Empty;

	internal GraphicsStateStack(BrushSettings state)
	{
		currentState = state;
	}

	/// <summary>
	/// The new state joins the current container before it replaces it, so nesting follows the
	/// order of pushes. Popping more often than pushing throws, because Stack.Pop throws
	/// InvalidOperationException when the stack is empty.
	/// </summary>
	internal BrushSettings PushState(BrushSettings state)
	{
		states.Push(currentState);
		currentState.Add((IShapeElement)state);
		currentState = state;
		return currentState;
	}

	internal CompositeShape PushTranslation(PointF offset)
	{
		CompositeShape shape = new CompositeShape();
		shape.SetTransform(CreateTranslation(offset));
		PushState(shape);
		return shape;
	}

	internal GroupState PushGroup(PsGroupCategory category)
	{
		GroupState group = new GroupState();
		// A default category leaves the group's category unset.
		if (category != default(PsGroupCategory))
		{
			group.SetCategory(category);
		}
		PushState(group);
		return group;
	}

	private static TransformMatrix CreateTranslation(PointF offset)
	{
		// The matrix (1,0,0,1,dx,dy) keeps scale and rotation unchanged and translates by offset.
		return new TransformMatrix(1f, 0f, 0f, 1f, offset.X, offset.Y);
	}

	internal void PopState()
	{
		currentState = (BrushSettings)states.Pop();
	}

	internal void Emit(IShapeElement element)
	{
		currentState.Add(element);
	}

	internal void DrawRectangle(RectangleF rectangle, ArgbColor color)
	{
		GeometryHelper3 geometry = GeometryHelper3.CreateRectangle(rectangle);
		geometry.SetHighlight(new Highlight(color));
		Emit(geometry);
	}

	internal void DrawPolygon(PointF[] points, ArgbColor color)
	{
		GeometryHelper3 geometry = GeometryHelper3.CreatePolygon(points, true);
		geometry.SetHighlight(new Highlight(color));
		Emit(geometry);
	}

	/// <summary>
	/// Resources use their own stack, separate from states, so AddResource and ClearResources must
	/// be paired with each other.
	/// </summary>
	internal void AddResource(StyleNode node)
	{
		styles.PushStyle(node);
	}

	internal void ClearResources()
	{
		styles.PopStyle();
	}

	internal ArgbColor ResolvePaint(ArgbColor color)
	{
		return ArgbColor.FromColor(styles.Resolve(color.ToColor()));
	}

	internal void SetOrigin(PointF point)
	{
		origin = point;
	}

	/// <summary>
	/// Only adds origin and ignores any translation pushed with PushTranslation. With origin
	/// (10,5), the point (2,3) maps to (12,8).
	/// </summary>
	internal PointF TransformPoint(PointF point)
	{
		return new PointF(origin.X + point.X, origin.Y + point.Y);
	}

	internal RectangleF TransformRectangle(RectangleF rectangle)
	{
		// Moves only the location; the size is kept.
		return new RectangleF(TransformPoint(rectangle.Location), rectangle.Size);
	}

	internal BrushSettings CurrentState
	{
		get
		{
			return currentState;
		}
	}
}
internal class AccessOperation : IBinarySerializable2
{
	private readonly Options2 options;

	private readonly Scope2 mode;

	private readonly PaintStage style;

	internal AccessOperation(Options2 options, Scope2 mode, PaintStage style)
	{
		this.options = options;
		this.mode = mode;
		this.style = style;
	}

	/// <summary>
	/// Reads from the stream under the same key that Name returns. A missing stream leaves all
	/// three fields at their defaults.
	/// </summary>
	internal AccessOperation(ClassIdentifier identifier)
	{
		MemoryStream stream = identifier.GetStream(WelriTec.BookmarkStart.b("", 13));
		if (stream != null)
		{
			BinaryReader reader = new BinaryReader(stream);
			options = (Options2)reader.ReadUInt16();
			style = (PaintStage)reader.ReadUInt16();
			// Mode is optional in stored data. It is read only when two more bytes remain, and
			// only its low four bits are kept.
			if (SupportUtils.HasRemainingBytes(reader, 2))
			{
				mode = (Scope2)(reader.ReadUInt16() & 0xF);
			}
		}
	}

	void IBinarySerializable2.Write(BinaryWriter writer)
	{
		// The write order matches the read order. Mode is always written, so records written here
		// always carry it.
		writer.Write((ushort)options);
		writer.Write((ushort)style);
		writer.Write((ushort)mode);
	}

	string IBinarySerializable2.Name
	{
		get
		{
			return WelriTec.BookmarkStart.b("", 13);
		}
	}

	internal Options2 Options
	{
		get
		{
			return options;
		}
	}

	internal Scope2 Mode
	{
		get
		{
			return mode;
		}
	}

	internal PaintStage Style
	{
		get
		{
			return style;
		}
	}

	internal bool HasExtension
	{
		get
		{
			// True when bit 0x40 of the options value is set.
			return ((int)Options & 0x40) != 0;
		}
	}
}
