using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

/// <summary>
/// Поддерживает у фигур внутреннюю тень.
/// </summary>
internal class InnerShadowRenderer : sprᷟ
{
    //========================================================================================================================//
    //      Конструкторы.
    //========================================================================================================================//
    #region Конструкторы.
    /// <summary>
    /// Создает новый экземпляр класса со стандартными параметрами.
    /// </summary>
    /// <param name="context">Контекст отрисовки графа фигур.</param>
    internal InnerShadowRenderer(sprᴃ context)
        : this(context, PsUnits.Emu)
    {
    }

    /// <summary>
    /// Создает новый экземпляр класса со стандартными параметрами и заданием исходной единицы измерения.
    /// </summary>
    /// <param name="context">Контекст отрисовки графа фигур.</param>
    /// <param name="nativeUnits">Исходная единица измерения.</param>
    internal InnerShadowRenderer(sprᴃ context, PsUnits nativeUnits)
        : base(context, nativeUnits)
    {
        // The spacing starts as a chain built from zero.
        pqn = new ActionChain(0d);
    }
    #endregion

    //========================================================================================================================//
    //      Методы.
    //========================================================================================================================//
    #region Методы.
    /// <summary>
    /// Добавляет к фигуре внутреннюю тень в зависимости от режима отрисовки эффектов.
    /// </summary>
    /// <param name="toTransform">Элемент к которому добавляются эффекты.</param>
    /// <returns>Возвращает векторное изображение фигуры с подкладкой тени.</returns>
    public override GraphicsState Render(GraphicsState toTransform)
    {
        //      Определяем смещение тени.
        PsGeometry geometry = new PsGeometry(this, idn.ᜂ());
        sprỦ splitter = new sprỦ(geometry);
        ArrayList polygons = splitter.ᜅ(toTransform);
        AxisTransform offset = new AxisTransform();
        offset.ᜀ((float)geometry.ᜁ(0), (float)geometry.ᜀ(0));

        //      Определяем область занимаемую фигурой вместе со смещенной тенью.
        RectangleF extent = ᜑ().ᜁ(toTransform);
        RectangleF shifted = offset.ᜀ(extent);
        // The frame has to cover both the shape and its shifted copy, or the offset shadow would
        // be cut off at the original bounds.
        extent = RectangleF.Union(extent, shifted);

        // In Fine mode the blur spreads past the outline by up to the distance on every side, so
        // the frame grows by that amount to keep the edge of the inverted area outside the visible
        // blur.
        if (idn.ᜃ().ᜀ() == DmlEffectsRenderingModeCore.Fine)
        {
            //      Расширяем область на размер тени.
            float x0 = (float)GetDistance();
            // For example, a 100 by 50 extent with a distance of 10 becomes 120 by 70, moved 10 up
            // and 10 to the left.
            extent = new RectangleF(extent.X - x0, extent.Y - x0, extent.Width + 2 * x0, extent.Height + 2 * x0);
        }

        // The alpha of the effect colour is kept in argb, and the colour is redrawn fully opaque,
        // so transparency is applied once to the whole result rather than to each layer.
        ArgbColor shadowColor = GetOptions().ᜀ(idn.ᜂ(), null);
        int argb = shadowColor.ᜁ();
        shadowColor = new ArgbColor(255, shadowColor);
        GraphicsState result = new GraphicsState();

        foreach (AxisPolygon polygon in polygons)
        {
            //      Создаем смещенный контур фигуры.
            AxisPolygon shadow = TransformPolygon(polygon, offset);

            //      Выворачиваем контур относительно области.
            PsFigure frame = PsFigure.ᜀ(extent);
            // The original outline becomes a second figure over a frame covering the whole extent;
            // with Alternate filling, the area inside the shape is left empty and everything
            // around it is painted. The blur then bleeds that paint inward.
            polygon.ᜁ(frame);
            polygon.ᜀ(FillMode.Alternate);

            GraphicsState shadowLayer;
            if (idn.ᜃ().ᜀ() == DmlEffectsRenderingModeCore.Simple)
            {
                shadowLayer = bum.ᜀ(polygon, GetDistance(), shadowColor, PsUnits.Emu, true);
            }
            else
            {
                //      Раскрашиваем и размываем.
                polygon.ᜀ(new PsSolidPaint(shadowColor));
                GraphicsState blurSource = new GraphicsState();
                blurSource.ᜁ(polygon);
                PsRenderCommand command = new PsRenderCommand(idn);
                // The blur radius is the distance, cut to an integer before conversion.
                command.ᜀ((double)AngleConversion.ᜈ((int)GetDistance()));
                // The colour passed here keeps the RGB of the shadow with an alpha of 1.
                command.ᜀ(new ArgbColor(1, shadowColor));
                shadowLayer = command.ᜀ(blurSource);
            }

            //      Делаем подкладку тени.
            GraphicsState fore = new GraphicsState();
            // The shifted outline is added before the shadow layer inside the same group.
            fore.ᜀ(shadow);
            fore.ᜁ(shadowLayer);
            //      Добавляем готовый элемент в контекст отрисовки.
            result.ᜁ(fore);
        }

        // An alpha of 255 needs no extra transparency pass, so the layers are returned unchanged.
        if (argb == 255)
        {
            return result;
        }

        return bum.ᜀ(result, argb, PsUnits.Emu);
    }

    /// <summary>
    /// Копирует контуры контейнера с применением матрицы.
    /// </summary>
    /// <param name="container">Исходный контейнер.</param>
    /// <param name="matrix">Матрица преобразования контуров.</param>
    /// <returns>Возвращает преобразованный контейнер.</returns>
    private AxisPolygon TransformPolygon(AxisPolygon container, AxisTransform matrix)
    {
        // A copy of the offset is made before it is applied to the figures.
        AxisTransform mtx = matrix.son();

        AxisPolygon transformed = new AxisPolygon();
        for (int i = 0; i < container.ᜋ(); i++)
        {
            // Each figure is taken through its copy method before the transform is applied, so the
            // source polygon keeps its own figures.
            PsFigure spp = (PsFigure)((sprἙ)container).ᜀ(i).ᜆ();
            spp.ᜀ(mtx);
            transformed.ᜁ(spp);
        }

        return transformed;
    }

    #endregion

    //========================================================================================================================//
    //      Свойства.
    //========================================================================================================================//
    #region Свойства.
    /// <summary>
    /// Указывает на необходимость обработки контура фигуры.
    /// </summary>
    public override bool IsEnabled()
    {
        return true;
    }

    /// <summary>
    /// Указывает тип эффекта.
    /// </summary>
    public override DmlShapeEffectType EffectType()
    {
        return DmlShapeEffectType.InnerShadow;
    }
    #endregion

    /// <summary>
    /// Возвращает цвет эффекта.
    /// </summary>
    internal ClonedOperand GetOptions()
    {
        return pql;
    }

    /// <summary>
    /// Задаёт цвет эффекта.
    /// </summary>
    internal void SetOptions(ClonedOperand value)
    {
        pql = value;
    }

    /// <summary>
    /// Возвращает размер размывки.
    /// </summary>
    internal double GetDistance()
    {
        return pqm;
    }

    /// <summary>
    /// Задаёт размер размывки.
    /// </summary>
    internal void SetDistance(double value)
    {
        pqm = value;
    }

    internal ActionChain GetSpacing()
    {
        return pqn;
    }

    internal void SetSpacing(ActionChain value)
    {
        pqn = value;
    }

    internal double GetOpacity()
    {
        return pqo;
    }

    internal void SetOpacity(double value)
    {
        pqo = value;
    }
}
