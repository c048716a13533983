/*
 * Contract that takes a source path, pixel limit and target path, returning success.
 */
namespace SolvaTix
{
    interface IImage
    {
        bool ResizeAndSave(string originalPath, int maxPixels, string newPath);
    }
}
