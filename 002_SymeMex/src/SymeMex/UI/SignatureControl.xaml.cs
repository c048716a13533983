namespace SymeMex.UI
{
    /// <summary>
    /// Screen of Screen.Signature. Signatures are drawn on pads in the survey page itself
    /// (SurveyViewModel turns them into files), so this screen shows nothing of its own.
    /// </summary>
    public partial class SignatureControl : Base
    {
        public SignatureControl(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();
        }
    }
}
