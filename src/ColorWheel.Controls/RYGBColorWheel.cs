namespace ColorWheel.Controls
{
    /// <summary>
    /// Red at 0, yellow at 90, green at 180 and blue at 270 degrees.
    /// </summary>
    public class RYGBColorWheel : ColorWheelBase
    {
        public RYGBColorWheel()
            : base(new[] { 0.0, 90.0, 180.0, 270.0, 360.0 }, new[] { 0.0, 60.0, 120.0, 240.0, 360.0 })
        {
        }
    }
}
