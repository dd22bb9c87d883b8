namespace ColorWheel.Controls
{
    /// <summary>
    /// How a palette lays its colours around the wheel. Auto gives every colour one hue; Custom
    /// keeps the colours as the user set them.
    /// </summary>
    public enum PaletteSchemaType
    {
        Auto,
        Analogous,
        Complementary,
        SplitComplementary,
        Triad,
        Tetrad,
        Square,
        Compound,
        Custom,
    }
}
