using System;
using System.Linq;

namespace SolvaTix
{
    public static class StringValueExtensions
    {
        /// <summary>
        /// The [StringValue] text of an enum member, e.g. "filedelete" for MediaClickOptions.Remove;
        /// null when the member has none.
        /// </summary>
        public static string GetStringValue(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(StringValue), false).FirstOrDefault() as StringValue;
            return attribute?.Value;
        }
    }
}
