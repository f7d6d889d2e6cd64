// Written from its users: the base interface 024 IMeasureConverter (Scale, IsValid; implemented by RangeMeasureConverter) derives from,
// held nowhere; its other users (024 HandlerList, LayerRenderer: handler lists) are not built, and no built file calls a member of it.
internal interface CurveTerm
{
}
