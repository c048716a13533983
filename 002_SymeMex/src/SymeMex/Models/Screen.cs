/*
 * Screen lists navigation targets, and SurveyStage lists steps of a survey session; both are
 * numbered from zero in the order declared.
 */
namespace SymeMex.Models
{
    public enum Screen
    {
        /// <summary>
        /// Values are implicit, so inserting a member shifts the number of every later one.
        /// </summary>
        Login,
        LoginAppear,
        SelectSurvey,
        Survey,
        Settings,
        SetURL,
        Statistics,
        Help,
        About,
        SiteId,
        Signature,
        Microphone,
        Support,
        SupportUpload,
        ManagePartials,
        LocationDialog,
        SurveyLogin,
        GroupLandingPage,
        Quotas,
        Self
    }

    public enum SurveyStage
    {
        Survey,
        ParticipantLogin,
        GroupSelection,
        SiteId
    }
}
