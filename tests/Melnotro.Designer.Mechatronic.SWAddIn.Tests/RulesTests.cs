using Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness;
using Xunit;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData("R1-A-2", "R1-A")]
        [InlineData("Free-3", null)]
        [InlineData("H1", null)]
        public void A_hole_belongs_to_the_component_before_its_last_dash(string hole, string component)
        {
            Assert.Equal(component, SwMultiHoleInfo.AssociatedComponentDesignator(hole));
        }

        [Fact]
        public void Harness_colours_go_to_host_numbers_and_back()
        {
            Assert.Equal("255", CablesLibrary.ColorNameToSWColor("Red"));
            Assert.Equal("Red", CablesLibrary.SWColorToColorName("255"));
            Assert.Equal(CablesLibrary.ColorNameToSWColor("Gray"), CablesLibrary.ColorNameToSWColor("Grey"));
            Assert.Equal("#010203", CablesLibrary.SWColorToColorName((3 << 16 | 2 << 8 | 1).ToString()));
            Assert.Equal("Black", CablesLibrary.SWColorToColorName("0"));
            Assert.Equal("White", CablesLibrary.SWColorToColorName("16777215"));
        }
    }
}
