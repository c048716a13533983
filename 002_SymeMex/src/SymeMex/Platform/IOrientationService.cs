/*
 * Contract with Landscape, Portrait and Clear, each taking no arguments.
 */
namespace SymeMex.Platform
{
    public interface IOrientationService
    {
        void Landscape();
        void Portrait();
        void Clear();
    }
}
