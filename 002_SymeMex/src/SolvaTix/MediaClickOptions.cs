/*
 * Media actions, each tagged with a StringValue key such as fileupload or filedelete.
 */
namespace SolvaTix
{
    public enum MediaClickOptions
    {
        [StringValue("fileupload")]
        Upload,
        [StringValue("filedelete")]
        Remove,
        [StringValue("signaturesave")]
        SignatureSave
    }
}
