using System;

namespace LanvoDex.General.Paper.Font.Converter
{
}
