namespace JalsaNo
{
    /// <summary>
    /// The state the survey engine (Engine.dll) returns from StartSurvey and ContinueSurvey. The
    /// numbers are the engine's; no file here states them, so this order is assumed.
    /// </summary>
    public enum SurveyState
    {
        STATE_START,
        STATE_CONTINUE,
        STATE_END,
        STATE_SAVE,
        STATE_RESET,
        STATE_MESSAGE,
        STATE_FILE_NOT_EXIST,
        STATE_QUESTION_NOT_FOUND,
        STATE_ANSWER_NOT_FOUND,
        STATE_ACTION_FAILED,
        STATE_SERVER_REJECT,
        STATE_SITEID_NEEDED,
        STATE_SITEID_INCORRECT,
        STATE_INTERNET_NEEDED,
        STATE_TO_MANY_REQUESTS,
        STATE_BROADCAST_EXPIRED,
        STATE_SURVEY_SYNC,
        STATE_INVALID_APP
    }
}
