/*
 * Both methods return a bool and hand a path back through out.
 */
namespace SymeMex
{
    internal interface ISaveToLocation
    {
        bool GetSaveLocation(out string strLocation);
        bool GetStatsFileLocation(out string strLocation);        
    }
}
