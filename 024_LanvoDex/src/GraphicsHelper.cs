using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

/// <summary>
/// Поддерживает создание объектов, производных от типа <see cref="PageObject"/>.
/// </summary>
internal class GraphicsHelper
{
    private GraphicsHelper() { }

    #region Internal methods

    /// <summary>
    /// Создает коллекцию объектов трансформации <see cref="PageObject"/>,
    /// реализующие размытие элемента.
    /// </summary>
    /// <param name="element">Элемент, к которому нужно применить размытие.</param>
    /// <param name="radius">Радиус размытия.</param>
    /// <param name="color">Цвет размытия.</param>
    /// <returns>Коллекцию объектов трансформации <see cref="PageObject"/>,
    /// реализующих размытие элемента.
    /// </returns>
    internal static PageObject BuildStrokeGroup(TextElement element, double radius, ArgbColor color)
    {
        PageObject group = new PageObject();

        float step = UnitConverter.alfk(1.0);
        int count = (int)(radius / step);
        if (count == 0)
        {
            count++;
        }
        double fraction = 1.0 / count;
        float width = (float)radius;

        int accumulated = 0;
        int alpha = GetLayerAlpha(fraction, color.aapk(), accumulated);
        accumulated = CombineAlpha(accumulated, alpha);

        for (int index = 0; index < count; index++)
        {
            if (alpha != 0)
            {
                TextElement stroke = element.ihx(true);
                stroke.ihx((BrushRecord)null);
                stroke.ihx(new DrawingPen(new ArgbColor(alpha, color), width));
                stroke.ihx().yhk(System.Drawing.Drawing2D.LineJoin.Round);

                group.iho(stroke);
            }

            width -= step;
            alpha = GetLayerAlpha((index + 2) * fraction, color.aapk(), accumulated);
            accumulated = CombineAlpha(accumulated, alpha);
        }

        return group;
    }

    /// <summary>
    /// Создает коллекцию объектов трансформации <see cref="PageObject"/>,
    /// реализующие размытие элемента.
    /// </summary>
    /// <param name="element">Элемент, к которому нужно применить размытие.</param>
    /// <param name="radius">Радиус размытия.</param>
    /// <param name="color">Цвет размытия.</param>
    /// <param name="units">Единицы измерения.</param>
    /// <param name="soft">true, если размытие является мягким.</param>
    /// <returns>Коллекцию объектов трансформации <see cref="PageObject"/>,
    /// реализующих размытие элемента.</returns>
    internal static PageObject BuildScaledGroup(TextElement element, double radius, ArgbColor color, PsUnits units,
        bool soft)
    {
        if (!MathHelper2.aiza(radius))
        {
            ScaleElement(element, radius, soft);

            int alpha = color.aapk();
            color = new ArgbColor(255, color);
            PageObject group = BuildStrokeGroup(element, radius, color);

            TextElement fill = element.ihx(true);
            fill.ihx((DrawingPen)null);
            fill.ihx(new Brush2(color));

            group.iho(fill);

            if (alpha == 255)
            {
                return group;
            }

            return ScaleGroupToUnits(group, alpha, units);
        }
        else
        {
            PageObject single = new PageObject();
            single.iho(element);
            return single;
        }
    }

    /// <summary>
    /// Вычисляет непрозрачность очередного слоя размытия с учетом
    /// уже накопленной непрозрачности.
    /// </summary>
    /// <param name="fraction">Доля пройденных слоев.</param>
    /// <param name="maxAlpha">Непрозрачность исходного цвета.</param>
    /// <param name="accumulated">Уже накопленная непрозрачность.</param>
    /// <returns>Непрозрачность очередного слоя.</returns>
    internal static int GetLayerAlpha(double fraction, int maxAlpha, int accumulated)
    {
        // Переводим значения барьера цвета и целевого значения
        // в диапазон от 0 до 1.
        double target = maxAlpha / 255.0;
        double current = accumulated / 255.0;

        double scaled = fraction * target;

        int result = (int)((scaled - current) / (1.0 - current) * 255.0);

        if (result < 0)
        {
            result = 0;
        }
        else if (result > maxAlpha)
        {
            return maxAlpha;
        }

        return result;
    }

    #endregion

    #region Private methods

    private static void ScaleElement(TextElement element, double radius, bool soft)
    {
        BoundsVisitor visitor = new BoundsVisitor();
        RectangleF bounds = visitor.MeasureBounds(element);
        PointF center = new PointF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);

        float half = (float)(radius / 2);

        int direction = soft ? 1 : -1;

        float horizontal = 1.0f;
        if (bounds.Width > radius)
        {
            horizontal = 1.0f + direction * half / (bounds.Width - half);
        }

        float vertical = 1.0f;
        if (bounds.Height > radius)
        {
            vertical = 1.0f + direction * half / (bounds.Height - half);
        }

        float scale = Math.Max(horizontal, vertical);

        TransformMatrix matrix = new TransformMatrix();
        matrix.akpo(-center.X, -center.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        matrix.akpq(scale, scale, System.Drawing.Drawing2D.MatrixOrder.Append);
        matrix.akpo(center.X, center.Y, System.Drawing.Drawing2D.MatrixOrder.Append);

        if (!TransformMatrix.akpq(element.GetTarget(), null))
        {
            // Матрицу scaleMatrix необходимо применить к матрице
            // элемента в первую очередь.
            element.GetTarget().akpo(matrix,
                System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        else
        {
            // В настоящее время часть реализации библиотеки GDI+
            // не соответствует докуметации и при применении
            // трансформаций с конца к пустой матрице, семантика
            // типа ``в начало'' выполняющичся первой и ``в конец''
            // выполняющейся последней, не соблюдается. Поэтому в
            // подобных ситуациях трансформации следует применять
            // с начала.
            element.ihx(matrix);
        }
    }

    internal static PageObject ScaleGroupToUnits(
        PageObject group, int alpha, PsUnits units)
    {
        PsUnits points = PsUnits.Pt;
        float scale = (float)((double)(int)points / (int)units);

        if (TransformMatrix.akpq(group.GetTarget(), null))
        {
            // В настоящее время часть реализации библиотеки GDI+
            // не соответствует докуметации и при примении
            // трансформаций с конца к пустой матрице, семантика
            // типа ``в начало'' выполняющичся первой и ``в конец''
            // выполняющейся последней, не соблюдается. Поэтому в
            // подобных ситуациях трансформации следует применять
            // с начала.
            group.SetTarget(new TransformMatrix());
        }

        group.GetTarget().akpq(scale, scale,
            System.Drawing.Drawing2D.MatrixOrder.Append);

        PageObject faded = RenderFaded(group, alpha);

        faded.SetTarget(new TransformMatrix());
        faded.GetTarget().akpq(1 / scale, 1 / scale);

        return faded;
    }

    private static PageObject RenderFaded(
        PageObject group, int alpha)
    {
        BoundsVisitor visitor = new BoundsVisitor();
        RectangleF bounds = visitor.MeasureBounds(group);

        byte[] data = RenderToImage(bounds, group, alpha);

        ImageBounds image = ImageReader.irw(data);
        SizeF size = new SizeF(image.ScaledWidth(), image.ScaledHeight());

        float x = bounds.X - (size.Width - bounds.Width) / 2;
        float y = bounds.Y - (size.Height - bounds.Height) / 2;

        PageObject result = new PageObject();
        result.iho(new PaperImage(new PointF(x, y), size, data));

        return result;
    }

    private static byte[] RenderToImage(
        RectangleF bounds, PageObject group, int alpha)
    {
        byte[] result;

        int width = UnitConverter.PointsToPixelsRounded(bounds.Width);
        int height = UnitConverter.PointsToPixelsRounded(bounds.Height);

        if (TransformMatrix.akpq(group.GetTarget(), null))
        {
            group.SetTarget(new TransformMatrix());
        }

        group.GetTarget().akpo(-bounds.X, -bounds.Y,
            System.Drawing.Drawing2D.MatrixOrder.Append);

        using (ImageWrapper image = new ImageWrapper(width, height))
        {
            using (RasterWriter stream = new RasterWriter(image))
            {
                PageRenderer renderer = new PageRenderer();
                renderer.tyj(group, stream.adad());
            }

            PageBuilder builder = new PageBuilder(image);
            builder.vzy().apxf(ColorMatrices.CreateFadeMatrix(alpha));
            builder.waa();

            result = builder.wab();
        }

        return result;
    }

    private static int CombineAlpha(int accumulated, int alpha)
    {
        // Переводим значения барьера цвета и целевого значения
        // в диапазон от 0 до 1.
        double current = accumulated / 255.0;
        double added = alpha / 255.0;

        return (int)((current + added * (1.0 - current)) * 255.0);
    }

    #endregion
}
