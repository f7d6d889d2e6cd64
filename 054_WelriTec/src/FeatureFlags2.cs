using System;

[Flags]
internal enum FeatureFlags2
{
	None = 0,
	Feature1 = 1,
	Feature2 = 2,
	Feature4 = 4,
	Feature8 = 8
}
