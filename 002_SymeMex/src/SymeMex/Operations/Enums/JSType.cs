namespace SymeMex.Operations
{
    /// <summary>
    /// The number of a JavaScript runtime's folder, DataFolder/JSInterviewer/&lt;n&gt;. The page
    /// loads folder 0, so JSI must stay 0.
    /// </summary>
    public enum JSType
    {
        JSI = 0
    }
}
