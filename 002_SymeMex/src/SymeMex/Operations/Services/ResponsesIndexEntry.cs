/*
 * Describes one saved response file and records in IsValid whether it could be read. The
 * constructor takes everything from the file path. A .soiresponse file is first zipped through
 * ResultsUploadService.ZipResultsFiles. The resulting .zip name, split on dots, gives the survey
 * id, the response Guid and an optional count. The zip contents set the attachment and email-alert
 * flags.
 */
using SolvaTix;
using System;
using System.IO;
using System.Web;

#pragma warning disable IDE1006 // Naming Styles
namespace SymeMex.Operations.Services
{
  public class ResponsesIndexEntry
  {
    #region Properties
    public string Filename { get; set; }
    public string SurveyId { get; set; }
    public string SurveyStatsName { get; set; }
    public int Count { get; set; }
    public Guid ResponseGuid { get; set; }
    public bool IsValid { get; set; }
    public bool ContainsAttachments { get; set; }
    public bool ContainsEmailAlerts { get; set; }
    #endregion

    /// <summary>
    /// The survey folder is looked up in a "Surveys" directory that sits beside the file's folder,
    /// under the URL-decoded first dot segment of the file name.
    /// </summary>
    public ResponsesIndexEntry(string filepath)
    {
      bool ResultOk = true;

      string _filepath = filepath;
      string _outerFolder = Path.GetDirectoryName(_filepath);
      string _originalFolder = Path.Combine(Path.GetDirectoryName(_outerFolder), "Surveys", HttpUtility.UrlDecode(Path.GetFileName(_filepath).Split('.')[0]));
      if (Path.GetExtension(_filepath) == ".soiresponse")
      {// Event 'by folder' changes. zip up. 24/07/14
        string _guidString = Path.GetFileName(_filepath).Split('.')[1];
        Guid _response = Guid.Empty;
        // If the second name segment is not a Guid, a new random Guid is used so zipping can still
        // go ahead.
        if (!Guid.TryParse(_guidString, out _response))
        {
          _response = Guid.NewGuid();
        }

        string _zipFile = string.Empty;
        bool _attach = false;
        bool _email = false;
        ResultOk = ResultsUploadService.ZipResultsFiles(_filepath, _response, _originalFolder, _outerFolder, out _zipFile, out _attach, out _email);

        if (ResultOk)
        {
          // An empty zip name keeps the original path, which then fails the .zip check below and
          // marks the entry invalid.
          if (_zipFile != string.Empty)
          {
            _filepath = _zipFile;
          }
        }
      }

      if (ResultOk)
      {
        if (Path.GetExtension(_filepath) == ".zip")
        {
          bool _attach = false;
          bool _email = false;
          Zip.CheckContents(_filepath, out _attach, out _email);
          ContainsAttachments = _attach;
          ContainsEmailAlerts = _email;

          // For example, survey.<guid>.3.zip gives the survey id "survey", that Guid and a Count
          // of 3; with only two segments, Count stays 0.
          string[] split = Path.GetFileNameWithoutExtension(_filepath).Split('.');
          if (split.Length >= 2)
          {
            Filename = Path.GetFileName(_filepath);
            Guid parsedGuid;
            ResultOk = Guid.TryParse(Filename.Split('.')[1], out parsedGuid);
            if (ResultOk)
            {
              ResponseGuid = parsedGuid;
            }
            SurveyId = GetSurveyId(Filename);
            SurveyStatsName = GetStatsName(_originalFolder);
          }

          int parsedCount = 0;
          if (split.Length >= 3)
          {
            // The &= keeps an earlier Guid failure, and a count that is not a number also makes
            // the entry invalid.
            ResultOk &= Int32.TryParse(split[2], out parsedCount);
          }
          if (ResultOk)
          {
            Count = parsedCount;
          }
        }
        else
        {
          ResultOk = false;
        }
      }

      IsValid = ResultOk;
    }

    /// <summary>
    /// Reads the Filename property rather than the argument, and URL-decodes its first dot segment.
    /// </summary>
    public string GetSurveyId(string filename)
    {
      return HttpUtility.UrlDecode(Filename.Split('.')[0]);
    }

    public string GetStatsName(string originalSurveyFolder)
    {
      return FolderHelper.Name(originalSurveyFolder);
    }
  }
}
