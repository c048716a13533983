/*
 * Pixel limits; Original and None share int.MaxValue, so the two compare equal.
 */
namespace SymeMex
{
    public enum ImageSize
    {
        Small = 640,
        Medium = 1024,
        Large = 1600,
        Original = int.MaxValue,
        None = int.MaxValue,
    }
}
