using System;
using CyveNex;
using SolvaTix;

namespace SymeMex
{
    /// <summary>
    /// This model is used to store and restore survey progress when the app pauses an interview for a
    /// more important task (such as an inbound phone call)
    /// </summary>
    public class SurveySaveState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SurveySaveState"/> class.
        /// </summary>
        public SurveySaveState()
        {
        }

        /// <summary>Gets or sets the current user.</summary>
        /// <value>The current user.</value>
        public User CurrentUser { get; set; }

        /// <summary>Gets or sets the case identifier.</summary>
        /// <value>The case identifier.</value>
        public Guid CaseId { get; set; }

        /// <summary>Gets or sets the name of the survey.</summary>
        /// <value>The name of the survey.</value>
        public string SurveyName { get; set; }

        /// <summary>Gets or sets the name of the survey folder.</summary>
        /// <value>The name of the survey folder.</value>
        public string SurveyFolderName { get; set; }

        /// <summary>Gets or sets the survey state data.</summary>
        /// <value>The survey state data.</value>
        public string SurveyStateData { get; set; }

        /// <summary>Gets or sets the attachments.</summary>
        /// <value>The attachments.</value>
        public AttachmentsDict<string, string> Attachments { get; set; }

        /// <summary>Gets or sets the name of the partial save.</summary>
        /// <value>The name of the partial save.</value>
        public string PartialSaveName { get; set; }
    }
}
