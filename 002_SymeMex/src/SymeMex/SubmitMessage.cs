namespace SymeMex
{
    /// <summary>
    /// Numeric values are fixed, so stored or exchanged numbers keep their meaning.
    /// </summary>
    public enum SubmitMessage
    {
        eDefault = 0,     // Mobile survey submit
        eNone = 1,        // Quickfire asynchronous redirect
        eCustom = 2       // INTERNAL USE ONLY for digital signage
    }
}
