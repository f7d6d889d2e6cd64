// The name the table layouter and column balancer give CollectionSlice (WelriTec.5.cs): LayoutSlice.cs was the same class.
global using LayoutSlice = global::CollectionSlice;
