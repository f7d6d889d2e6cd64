// The name the column balancer and section layouter give CollectionSlice (WelriTec.5.cs): ChildWindow.cs was the same class.
global using ChildWindow = global::CollectionSlice;
