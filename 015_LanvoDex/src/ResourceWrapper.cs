/*
 * Wraps a PsBrush behind IDrawingSurface. The brush is either a solid brush made from an RGB owner
 * colour scaled by a factor, or a texture brush made from raw bytes with a transform. Inner
 * exposes the brush as an object, and SetInner replaces it, so callers must pass a PsBrush.
 */
using System;

	internal class ResourceWrapper : IDrawingSurface
	{
        private readonly Canvas3 m_owner;
		private PsBrush m_brush;
		public ResourceWrapper(Canvas3 owner, double factor)
		{
            m_owner = owner;

			// Only ColorRgb owners are handled; any other Canvas3 type makes construction fail
			// with NotImplementedException.
			if (owner is ColorRgb)
			{
                m_brush = new SolidPaintBrush(GraphicsConverter.ToRgbColor(owner, factor));
			}
			else
			{
				throw new NotImplementedException();
			}
		}
        public ResourceWrapper(Canvas3 owner, double factor, LayerContext context)
        {
            m_owner = owner;

            if (owner is ColorRgb)
            {
                m_brush = new SolidPaintBrush(GraphicsConverter.ToRgbColor(owner, factor));
            }
            else
            {
                throw new NotImplementedException();
            }
        }
		/// <summary>
		/// Leaves Owner null, and the transform is applied once, here at construction.
		/// </summary>
		public ResourceWrapper(byte[] bytes, TransformMatrix transform)
		{
			m_brush = new PsTextureBrush(bytes);
			(m_brush as PsTextureBrush).SetTransform(transform);
		}
        public object Inner {
            get {
                return m_brush;
            }
        }
        public void SetInner(object value)
        {
            m_brush = (PsBrush)value;
        }
        public Canvas3 Owner {
            get {
                return m_owner;
            }
        }
		public void Draw(Graphics2 graphics, float x, float y)
		{
			throw new NotImplementedException();
		}
		public void Dispose()
		{
		}
	}
