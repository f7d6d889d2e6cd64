/*
 * Adds no members, so disposing it runs DisposableBase's empty ReleaseResources.
 */
using System;

[Serializable]
internal class DisposableResource : DisposableBase
{ }
