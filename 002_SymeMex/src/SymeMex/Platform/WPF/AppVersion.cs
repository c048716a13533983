/*
 * Reports version details for the WPF platform. The build number and file version string are read
 * from the file version info of the executing assembly on every call. The JSI version comes from
 * AssetUpdateService.JSIFileNumber, so it reads 1.0.0 when no installed version.txt can be read.
 */
using System.Diagnostics;
using System.Reflection;
using SymeMex.Operations.Services; 

namespace SymeMex.Platform.WPF
{
    public class AppVersion : IAppVersion
    {
        /// <summary>
        /// Returns the app build.
        /// </summary>
        /// <returns>Application build.</returns>
        public int GetBuild()
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return versionInfo.FileBuildPart;
        }

        /// <summary>
        /// Returns the app version.
        /// </summary>
        /// <returns>Application version.</returns>
        public string GetVersion()
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return versionInfo.FileVersion;
        }

        /// <summary>
        /// Returns the JSI version
        /// </summary>
        /// <returns>Version number from version.txt.</returns>
        public string GetJSIVersion()
        {
	        return AssetUpdateService.JSIFileNumber();
        }
    }
}
