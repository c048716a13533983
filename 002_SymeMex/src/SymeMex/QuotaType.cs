/*
 * Quota kinds numbered 0 and 1, each tagged with a lowercase StringValue key.
 */
using SolvaTix;

namespace SymeMex
{
    public enum QuotaType
    {
        [StringValue("quota")]
        Quota = 0,
        [StringValue("screenout")]
        Screenout = 1
    }
}
