namespace JsBuilder
{
    // A page timer read from snapInitPageTimer(seconds, 'name', autoNextPage, showTimer).
    internal class PageTimerInfo
    {
        public int seconds;
        public string timerID;          // the name as given, quoted: 'sntimer1' or 'V9'
        public string vNameID;          // the same name without quotes, written as vName and as <<name,n>>
        public bool autoNextPage;
        public bool showTimer;
        public bool disableButtons;     // false when the name is 'null' and taken from the sntimer span

        public PageTimerInfo(int pSeconds, string pName, bool pAutoNextPage, bool pShowTimer, bool pDisableButtons)
        {
            seconds = pSeconds;
            timerID = pName.Trim();
            vNameID = timerID.Trim('\'', '"');
            autoNextPage = pAutoNextPage;
            showTimer = pShowTimer;
            disableButtons = pDisableButtons;
        }
    }
}
