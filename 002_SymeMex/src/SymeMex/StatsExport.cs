/*
 * Exports the statistics held by Utils.Locator.Stats as an HTML file at a location the user
 * chooses. SaveStats splits an HTML template into the part up to <body>, the part up to <tbody>
 * and the rest. It writes a heading between the first two parts, the generated table rows after
 * the second, and then the remainder. ShowSummary picks both the template and the row layout, so
 * the two have to agree on the columns. Errors are logged and reported through message boxes
 * instead of being thrown to the caller.
 */
using SymeMex.UI;
using SymeMex.Models;

using SolvaTix;

using System;
using System.Collections.Generic;


namespace SymeMex
{
    public static class StatsExport
    {
        public static void SaveStats()
        {
            try
            {
                string filename = string.Empty;
                SaveToLocation saveLoc = new SaveToLocation();
                // When this returns false, nothing is written and no message is shown.
                if (saveLoc.GetStatsFileLocation(out filename))
                {
                    string head = string.Empty;
                    string mid = string.Empty;
                    string end = string.Empty;
                    // A false result has already shown its own error when a tag was missing, and
                    // in that case no file is created.
                    if (GetHTMLFileParts(out head, out mid, out end))
                    {
                        // Passing false overwrites any existing file at the chosen path.
                        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(filename, false))
                        {
                            writer.Write(head);
                            // The heading goes right after <body>, ahead of the template's own
                            // content.
                            writer.Write("<p class=\"style3\">  <strong>Statistics</strong></p>");
                            writer.Write(mid);
                            // The rows go after <tbody>, so they fill the template's table body.
                            foreach(string line in GetStatsHTMLStrings())
                            {
                                writer.WriteLine(line);
                            }
                            writer.Write(end);
                            writer.Close();
                        }
                        MessageBox.ShowMessage(Localisation.Resources.StatsFileSaveOK);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SaveStats Exception", ex);
                MessageBox.ShowErrorMessage(Localisation.Resources.StatsFileSaveError);
            }
        }

        /// <summary>
        /// Splits the template at the end of the first &lt;body&gt; and at the end of the first
        /// &lt;tbody&gt; after it. For example,
        /// "&lt;html&gt;&lt;body&gt;&lt;table&gt;&lt;tbody&gt;&lt;/tbody&gt;&lt;/table&gt;&lt;/body&gt;&lt;/html&gt;"
        /// gives "&lt;html&gt;&lt;body&gt;", "&lt;table&gt;&lt;tbody&gt;" and
        /// "&lt;/tbody&gt;&lt;/table&gt;&lt;/body&gt;&lt;/html&gt;". Returns true only when all
        /// three parts are non-blank, so a template that ends right after &lt;tbody&gt; fails
        /// without a message.
        /// </summary>
        private static bool GetHTMLFileParts(out string htmlstart, out string htmlmid, out string htmlend)
        {
            htmlstart = string.Empty;
            htmlmid = string.Empty;
            htmlend = string.Empty;
            bool result = false;
            string filename;
            string html;
            // Summary mode uses the StatisticsSummary page, otherwise the Statistics page; both
            // come from the Statistics folder.
            if (Utils.Locator.Stats.ShowSummary)
            {
                html = FolderHelper.GetHtmlFile("Statistics", "StatisticsSummary", out filename);
            }
            else
            {
                html = FolderHelper.GetHtmlFile("Statistics", "Statistics", out filename);
            }

            const string strheadstart = "<body>";
            // The tag search is case-sensitive, so a template that uses <BODY> is reported as
            // missing the tag.
            int pos = html.IndexOf(strheadstart);
            if (pos < 0)
            {
                Logger.Info("SaveStats Exception <body> not exist.");
                MessageBox.ShowErrorMessage(Localisation.Resources.StatsFileHTMLError);
                return result;
            }
            pos += strheadstart.Length;
            htmlstart = html.Substring(0, pos);

            htmlmid = html.Substring(pos);
            const string strheadmid = "<tbody>";
            pos = htmlmid.IndexOf(strheadmid);
            if (pos < 0)
            {
                Logger.Info("SaveStats Exception <tbody> not exist.");
                MessageBox.ShowErrorMessage(Localisation.Resources.StatsFileHTMLError);
                return result;
            }
            pos += strheadmid.Length;
            htmlend = htmlmid.Substring(pos);
            htmlmid = htmlmid.Substring(0, pos);

            if (!string.IsNullOrWhiteSpace(htmlstart) && !string.IsNullOrWhiteSpace(htmlmid) && !string.IsNullOrWhiteSpace(htmlend))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Builds one &lt;tr&gt; per statistic in the current mode, with row colours alternating
        /// and starting with e9e9e9. If a statistic throws part-way, the error is logged and the
        /// rows built so far are returned.
        /// </summary>
        private static List<string> GetStatsHTMLStrings()
        {
            var lines = new List<string>();

            try
            {
                if (Utils.Locator.Stats.ShowSummary)
                {
                    var even = true;
                    foreach (var stat in Utils.Locator.Stats.SummaryViewList)
                    {
                        var aLine = "<tr bgcolor=\"#";
                        if (even)
                        {
                            aLine += "e9e9e9";
                        }
                        else
                        {
                            aLine += "f5f5f5";
                        }
                        aLine += "\"><td>";
                        // Summary columns, in order: user, survey name, completed count and
                        // uploaded count.
                        aLine += stat.User;

                        aLine += "</td><td>";
                        aLine += stat.SurveyName;

                        aLine += "</td><td align=\"center\">";
                        aLine += stat.Completed;

                        aLine += "</td><td align=\"center\">";
                        aLine += stat.Uploaded;
                        aLine += "</td></tr>";

                        lines.Add(aLine);
                        even = !even;
                    }
                }
                else
                {
                    var even = true;
                    foreach (var stat in Utils.Locator.Stats.StatsViewList)
                    {
                        // Uploaded entries get a font colour of their own; every other type stays
                        // black.
                        var ft = "<font color=\"#000000\">"; // Completed
                        if (stat.Type == StatType.Uploaded)
                        {
                            ft = "<font color=\"#3d46b6\">";
                        }

                        var aLine = "<tr bgcolor=\"#";
                        if (even)
                        {
                            aLine += "e9e9e9";
                        }
                        else
                        {
                            aLine += "f5f5f5";
                        }

                        aLine += "\"><td align=\"center\">";
                        // Date and time go into separate cells, as day/month/year and as 24-hour
                        // time.
                        aLine += stat.Date.ToString("dd/MM/yyyy");

                        aLine += "</td><td align=\"center\">";
                        aLine += stat.Date.ToString("HH:mm:ss");

                        aLine += "</td><td align=\"center\">";
                        aLine += stat.User;

                        aLine += "</td><td align=\"center\">";
                        aLine += stat.SurveyName;

                        aLine += "</td><td align=\"center\">";
                        aLine += ft;
                        aLine += stat.Type.ToString();
                        aLine += "</font>";

                        aLine += "</td><td align=\"center\">";
                        aLine += stat.Count.ToString();

                        aLine += "</td></tr>";

                        lines.Add(aLine);
                        even = !even;
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Statistics GetStatsHTMLStrings Exception", ex);
            }

            return lines;
        }
    }
}
