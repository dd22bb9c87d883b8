namespace ColorWheel.Controls
{
    /// <summary>
    /// The wheel angle is the hue.
    /// </summary>
    public class RGBColorWheel : ColorWheelBase
    {
        public RGBColorWheel()
            : base(new[] { 0.0, 360.0 }, new[] { 0.0, 360.0 })
        {
        }
    }
}
