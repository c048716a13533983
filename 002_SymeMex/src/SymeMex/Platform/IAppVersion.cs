/*
 * Supplies version text, a build number and a JSI version string.
 */
namespace SymeMex.Platform
{
    public interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
        string GetJSIVersion();
    }
}
