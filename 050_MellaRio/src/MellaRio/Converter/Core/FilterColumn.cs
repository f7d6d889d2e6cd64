/*
 * Declares an internal class, FilterColumn, which holds no members or logic.
 */
using System;
using MellaRio.Converter.Core.FilterColumnHelper;

namespace MellaRio.Converter.Core
{
    internal class FilterColumn
    {
    }
}
