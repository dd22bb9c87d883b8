using System.Linq;
using ColorWheel.Controls;
using Xunit;

namespace ColorWheel.Tests
{
    public class PaletteTests
    {
        private static Palette Make(PaletteSchemaType schema, params double[] hues)
        {
            var palette = new Palette() { Schema = schema };
            foreach (double hue in hues)
            {
                palette.Colors.Add(new PaletteColor() { Color = new AHSB() { Alpha = 1.0, HueDegree = hue, Saturation = 0.5, Brightness = 0.5 } });
            }
            return palette;
        }

        private static double[] Hues(Palette palette)
        {
            return palette.Colors.Select(c => c.Color.HueDegree).ToArray();
        }

        [Theory]
        [InlineData(PaletteSchemaType.Auto, new[] { 60.0, 60.0, 60.0, 60.0, 60.0 })]
        [InlineData(PaletteSchemaType.Analogous, new[] { 60.0, 90.0, 30.0, 60.0, 90.0 })]
        [InlineData(PaletteSchemaType.SplitComplementary, new[] { 60.0, 210.0, 270.0, 60.0, 210.0 })]
        [InlineData(PaletteSchemaType.Tetrad, new[] { 60.0, 120.0, 240.0, 300.0, 60.0 })]
        [InlineData(PaletteSchemaType.Compound, new[] { 60.0, 90.0, 210.0, 270.0, 60.0 })]
        public void SchemaLaysTheColoursAroundTheFirst(PaletteSchemaType schema, double[] expected)
        {
            var palette = Make(schema, 60.0, 0.0, 0.0, 0.0, 0.0);

            palette.Wheel = new RGBColorWheel();

            Assert.Equal(60.0, palette.BaseAngle, 10);
            Assert.Equal(expected, Hues(palette), new RoundedComparer());
            Assert.All(palette.Colors, c => Assert.Equal(0.5, c.Color.Saturation));
        }

        [Fact]
        public void NewWheelKeepsTheFirstColourAndReplacesTheOthersOnIt()
        {
            var palette = Make(PaletteSchemaType.Complementary, 60.0, 0.0);
            palette.Wheel = new RGBColorWheel();

            palette.Wheel = new RYBColorWheel();

            // yellow stands at 120 on the painter's wheel, and its complement is violet, not blue
            Assert.Equal(120.0, palette.BaseAngle, 10);
            Assert.Equal(new[] { 60.0, 300.0 }, Hues(palette), new RoundedComparer());
        }

        [Fact]
        public void CustomOrNoWheelLeavesTheColours()
        {
            var custom = Make(PaletteSchemaType.Custom, 60.0, 10.0);
            custom.Wheel = new RGBColorWheel();
            custom.BaseAngle = 200.0;

            var unplaced = Make(PaletteSchemaType.Triad, 60.0, 10.0);
            unplaced.BaseAngle = 200.0;

            Assert.Equal(new[] { 60.0, 10.0 }, Hues(custom));
            Assert.Equal(new[] { 60.0, 10.0 }, Hues(unplaced));
        }

        private class RoundedComparer : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double x, double y)
            {
                return System.Math.Abs(x - y) < 1e-9;
            }

            public int GetHashCode(double obj)
            {
                return 0;
            }
        }
    }
}
