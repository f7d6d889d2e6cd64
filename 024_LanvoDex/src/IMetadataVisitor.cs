/// <summary>
/// Callback contract: implementers receive spr5215 nodes and are notified when a scope begins and
/// ends.
/// </summary>
internal interface IMetadataVisitor
	{
		void VisitNode(spr5215 node);

		void BeginScope();

		void EndScope();
	}
