internal enum LayoutState
{
	State0 = 0,
	State1 = 1,
	State2 = 2,
	State3 = 3,
	State4 = 4,
}
