namespace ColorWheel.Controls
{
    /// <summary>
    /// The painter's wheel: red at 0, yellow at 120 and blue at 240 degrees.
    /// </summary>
    public class RYBColorWheel : ColorWheelBase
    {
        public RYBColorWheel()
            : base(new[] { 0.0, 120.0, 240.0, 360.0 }, new[] { 0.0, 60.0, 240.0, 360.0 })
        {
        }
    }
}
