namespace SolvaTix
{
    public static class Constants
    {
        /// <summary>
        /// Folder, in the assets and in the data folder, holding login.htm and GroupLandingPage.html.
        /// </summary>
        public const string LANDING_PAGES_FOLDER = "LandingPages";
    }
}
