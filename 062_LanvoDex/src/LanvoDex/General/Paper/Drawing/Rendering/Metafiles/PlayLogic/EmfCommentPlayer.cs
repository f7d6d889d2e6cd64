using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.PlayLogic
{
    /// <summary>
    /// Contains the logic that performs the playback of an EMF (or EMF+)
    /// image on screen/printer etc.
    /// </summary>
    internal class EmfCommentPlayer : RecordReader2
	{
        private PlaybackContext hyl;

		/// <summary>
		/// Initializes a new instance of the EmfCommentPlayer class.
		/// </summary>
		public EmfCommentPlayer( MetafileReader graphics, MetafileRenderer renderer )
			: base( graphics, renderer )
		{
		}

		protected override void BeginPlayback()
		{
            // Each playback gets a fresh context, so no tracked state carries over between
            // playbacks.
            hyl = new PlaybackContext( Stream(), Size(), Host() );
		}

		/// <summary>
		/// Needs BeginPlayback to have set hyl first; otherwise this throws NullReferenceException.
		/// </summary>
		protected override DocumentNode BuildResult()
		{
			return hyl.PageLayout().CurrentNode();
		}

        /// <summary>
        /// Only GDI comment records reach the state tracker; all other record types are skipped.
        /// </summary>
        protected override void EndPlayback()
        {
            switch (Records.GetRecordType())
            {
                case GdiEmfRecordType.EmfGdiComment:
                    hyl.StateTracker().ProcessComment(Input, IsReady());
                    break;

                default:
                    break;
            }
        }
	}
}
