// The name the column balancer and section layouter give CollectionSlice (WelriTec.5.cs): ChildWindow.cs was the same class (WT25 S20).
global using ChildWindow = global::CollectionSlice;
