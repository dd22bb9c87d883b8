using ColorWheel.Controls;
using Xunit;

namespace ColorWheel.Tests
{
    public class ColorWheelTests
    {
        private static AHSB Hue(double hue)
        {
            return new AHSB() { Alpha = 1.0, HueDegree = hue, Saturation = 1.0, Brightness = 1.0 };
        }

        [Theory]
        // red, yellow, green, blue, and a hue between two of them
        [InlineData(0.0, 0.0, 0.0, 0.0)]
        [InlineData(60.0, 60.0, 120.0, 90.0)]
        [InlineData(120.0, 120.0, 160.0, 180.0)]
        [InlineData(240.0, 240.0, 240.0, 270.0)]
        [InlineData(30.0, 30.0, 60.0, 45.0)]
        [InlineData(300.0, 300.0, 300.0, 315.0)]
        public void GetAngleLaysTheHuesOutByWheel(double hue, double rgb, double ryb, double rygb)
        {
            Assert.Equal(rgb, new RGBColorWheel().GetAngle(Hue(hue)), 10);
            Assert.Equal(ryb, new RYBColorWheel().GetAngle(Hue(hue)), 10);
            Assert.Equal(rygb, new RYGBColorWheel().GetAngle(Hue(hue)), 10);
        }

        [Fact]
        public void GetAngleWrapsTheHue()
        {
            Assert.Equal(90.0, new RYGBColorWheel().GetAngle(Hue(420.0)), 10);
            Assert.Equal(270.0, new RYGBColorWheel().GetAngle(Hue(-120.0)), 10);
        }

        [Fact]
        public void FixWrapsTheHueAndClampsTheRest()
        {
            var c = new AHSB() { Alpha = 1.5, HueDegree = -30.0, Saturation = 1.2, Brightness = -0.1 };

            c.Fix();

            Assert.Equal(330.0, c.HueDegree, 10);
            Assert.Equal(1.0, c.Alpha);
            Assert.Equal(1.0, c.Saturation);
            Assert.Equal(0.0, c.Brightness);
        }

        [Fact]
        public void ScalesOf255RoundToTheNearestStep()
        {
            var c = new AHSB() { Saturation = 128 / 255.0, Brightness = 0.5 };

            Assert.Equal(128, c.Saturation255);
            Assert.Equal(128, c.Brightness255);
        }
    }
}
