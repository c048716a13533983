/*
 * Help page names as enum members, each tagged with a StringValue holding its lowercase page key.
 */
namespace SolvaTix
{
    public enum HelpPage
    {
        [StringValue("help")]
        Help,
        [StringValue("connecting")]
        Connecting,
        [StringValue("options")]
        Options,
        [StringValue("statistics")]
        Statistics,
        [StringValue("troubleshooting")]
        Surveys
    }
}
