namespace ColorWheel.Controls
{
    public enum WheelType
    {
       RGB,RYB,RYGB
    }
}
