/*
 * Each test drives one view model against real files and checks the HTML, files or flags it
 * produces. Before every test, xUnit builds a new class instance, so the constructor runs each
 * time. It rebuilds the static DI container, logs in a user and turns demo mode off. These
 * statics, together with Settings.Instance, are shared by all tests, so the AppData collection
 * runs them one after another, never in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CyveNex;
using CyveNex.WebServices;
using Microsoft.Extensions.DependencyInjection;
using SolvaTix;
using SymeMex.Branding;
using SymeMex.Models;
using SymeMex.Operations.Services;
using SymeMex.Platform;
using Xunit;

namespace SymeMex.Tests
{
    /// <summary>
    /// The WPF-free rules of the view models, on a data folder of their own with a logged-in user.
    /// </summary>
    [Collection("AppData")]
    public class ViewModelTests
    {
        /// <summary>
        /// The same object is registered as IDevice and as IBattery, so a test that changes Percent
        /// changes what the battery reports.
        /// </summary>
        readonly TestDevice device = new TestDevice();

        public ViewModelTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<IDevice>(device);
            services.AddSingleton<IBattery>(device);
            services.AddSingleton<IBrand, Snap>();
            // This replaces the static container on every test, so no registrations carry over
            // from an earlier test.
            AppData.DIContainer = services.BuildServiceProvider();
            UsersData.Instance.LoggedInUser = new User { Username = "tester", Id = Guid.NewGuid() };
            // The auto-sync test leaves DemoMode on; resetting it here keeps that from leaking
            // into the next test.
            Settings.Instance.DemoMode = false;
        }

        /// <summary>
        /// Internal and private members are reached by reflection: under Mono, InternalsVisibleTo
        /// would load the WPF assembly attributes.
        /// </summary>
        static object Call(object target, string method, params object[] args)
        {
            // Only non-public instance methods are searched. If the name is wrong, GetMethod
            // returns null and the Invoke call throws.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        [Fact]
        public void EnginePageGetsTheRuntimeScriptAndTheCommonScriptOnce()
        {
            var survey = new SurveyViewModel();
            string html = survey.CreateHtml("<html><head><script src='[[:ExecUrl:]]lorsaVex.main.js'></script></head>"
                + "<body><form method=\"post\">[[:FormTag:]]</form></body></html>", "s1");

            // The asserts show that the ExecUrl placeholder becomes the JSIFolder base with a
            // type=offline query. FormTag becomes a respSession field that carries the session id,
            // and the post form is switched to get.
            Assert.True(survey.RunningJSI);
            Assert.Contains("src='http://JSIFolder/lorsaVex.main.js?type=offline'", html);
            Assert.Contains("name=\"respSession\" value=\"s1\"", html);
            Assert.Contains("method=\"get\"", html);
            // A page that already holds the common script does not get it again.
            Assert.Single(Regex.Matches(survey.CreateHtml(html, "s1"), "===JAVASCRIPT FOR WELBENEX===").Cast<Match>());
        }

        [Fact]
        public void QuotasScreenReadsTheQuotaFileAndFallsBackToDefaultMessages()
        {
            // Code "young" is full (remaining 0), and code "old" has a total of -1.
            TestDevice.NewSurveyFolder(out Guid id);
            Quotas.WriteFile(id, new WELBENEXAllQuotas
            {
                AllTotal = 10, AllRemaining = 4,
                Quotas = new[] { new WELBENEXQuota { Id = "q1", Type = "Quota", QuotaQuestionText = "Age", QuotaRemaining = 4, QuotaTotal = 10, Codes = new[] {
                    new WELBENEXQuotaCode { CodeLabel = "young", CodeTotal = 5, CodeCount = 5, CodeRemaining = 0 },
                    new WELBENEXQuotaCode { CodeLabel = "old", CodeTotal = -1, CodeCount = 1 } } } }
            });
            var quotas = new QuotasViewModel { SurveyId = id };
            quotas.LoadQuotas();

            // GetQuotasInfo is not public, so the test calls it by reflection.
            string html = (string)Call(quotas, "GetQuotasInfo");
            // The overall line is AllRemaining over AllTotal, 4/10.
            Assert.Contains("<p>Overall 4/10</p>", html);
            // A total of -1 shows n/a for both total and remaining, while the count 1 is shown as
            // is.
            Assert.Contains("<tr><td>old</td><td>n/a</td><td>1</td><td>n/a</td></tr>", html);
            // Both code indexes of q1 are allowed, even the full one.
            Assert.Equal(new[] { 0, 1 }, ((QuotaInterviewModel)Call(quotas, "AllowedQuotas")).quotas["q1"].codesAllowed);
            // No message in the file (null): the default texts.
            Assert.Equal("This quota is full", Call(quotas, "QuotaFullMessage", "q1"));
            Assert.Equal("All quotas are full", Call(quotas, "AllQuotasFullMessage"));
        }

        [Fact]
        public void PartialsAreListedClosedAndDeleted()
        {
            TestDevice.NewSurveyFolder(out Guid surveyId);
            string id = surveyId.ToString();
            // Each partial is three files that share a base name in the partials folder of its
            // survey: .savexml, .response and .attachments.
            string folder = Path.Combine(FolderHelper.PartialsFolder, id);
            var caseId = Guid.NewGuid();
            foreach (string name in new[] { "first", "second" })
            {
                SurveySaveFile.Save(new SurveySaveState { SurveyName = "S", SurveyFolderName = id, CaseId = caseId, Attachments = new AttachmentsDict<string, string>() }, Path.Combine(folder, name + ".savexml"));
                File.WriteAllText(Path.Combine(folder, name + ".response"), "***START SURVEY DATA***\r\nV1=1\r\n***END SURVEY DATA***\r\n");
                File.WriteAllText(Path.Combine(folder, name + ".attachments"), string.Empty);
            }
            var partials = new ManagePartialsViewModel { SurveyFolder = id };

            partials.GetPartials();
            // The listing order is not relied on, so the keys are sorted before they are compared.
            Assert.Equal(new[] { "first", "second" }, partials.PartialsList.Select(p => p.Key).OrderBy(k => k));
            partials.DeletePartial("first");
            // Closing, unlike deleting, leaves a response zip in the responses folder whose name
            // holds the case id.
            partials.ClosePartial("second");

            Assert.False(partials.HasPartials(id));
            Assert.Empty(Directory.GetFiles(folder));
            Assert.Contains(Directory.GetFiles(FolderHelper.ResponsesFolder, "*.zip"), f => f.Contains(caseId.ToString()));
        }

        [Fact]
        public void AutoSyncNeedsSendingOnALoggedInUserAndBattery()
        {
            // This passes under the constructor's state: logged-in user, charge 100 and demo mode
            // off.
            var sync = new SyncViewModel();
            Assert.True(sync.CanAutoSync());
            // The threshold comes from the setting itself, so one point below it must block sync
            // whatever its value.
            device.Percent = Settings.Instance.BatteryPercent - 1;
            Assert.False(sync.CanAutoSync());
            device.Percent = 100;
            Settings.Instance.DemoMode = true;
            Assert.False(sync.CanAutoSync());
        }

        [Fact]
        public void SettingsScreenSavesWhatItEdits()
        {
            var settings = new SettingsViewModel { AutoSyncTime = 3 };
            // Reading back through SettingsWriter.Load proves the value was written out, not only
            // kept in memory.
            Assert.True(settings.SaveAllSettings());
            Assert.Equal(3, SettingsWriter.Load().AutoSyncTime);
            settings.SetDefaults();
            Assert.Equal(10, Settings.Instance.AutoSyncTime);
        }

        [Fact]
        public void SupportScreenShowsTheStoredVerboseLogging()
        {
            // The value is read first and the flag is reset before the assert, so a failing assert
            // cannot leave verbose logging on.
            Settings.Instance.LogVerbose = true;
            bool shown = new SupportViewModel().UseVerboseLogging;
            Settings.Instance.LogVerbose = false;
            Assert.True(shown);
        }

        [Fact]
        public void SavedPartialWithoutAttachmentListOpens()
        {
            TestDevice.NewSurveyFolder(out Guid surveyId);
            string id = surveyId.ToString();
            // The survey gets an empty .msf file and no attachment list, which is the case under
            // test.
            File.WriteAllText(Path.Combine(FolderHelper.SurveyFolder, id, "s.msf"), string.Empty);
            var survey = new SurveyViewModel();

            Assert.True(survey.OpenSurvey("S", id, "state", false, null, true, "p1", Guid.NewGuid()));
            Assert.Empty(survey.Attachments);
        }

        [Fact]
        public async Task SignaturePadAfterTheOnLoadFunctionIsSetUpOnce()
        {
            var survey = new SurveyViewModel();
            survey.Finish();
            string page = "<script>function oL(){}</script><input type=\"text\" id=\"V1_1\" value=\"\" class=\"UploadButton_signature$200_sig\">";

            // The work runs on the thread pool and races a five-second delay, so a hang fails the
            // test instead of blocking it.
            var task = Task.Run(() => survey.CreateHtmlMediaFields(page));
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            Assert.Single(Regex.Matches(await task, "CreateSignaturePad").Cast<Match>());
        }

        [Fact]
        public void SignaturesOfOnePageKeepTheirOwnFilesAndBadDataStaysAsItWas()
        {
            var survey = new SurveyViewModel();
            survey.Finish();

            var pads = Enumerable.Range(1, 10);
            // Ten lines, V1 to V10, each hold a one-byte PNG payload equal to its index. Each must
            // land in its own file under the key "Vi_1".
            Call(survey, "ConvertDataUrlsToFiles", string.Concat(pads.Select(i => "V" + i + "=data:image/png;base64," + Convert.ToBase64String(new[] { (byte)i }) + "\r\n")));
            Assert.All(pads, i => Assert.Equal(new[] { (byte)i }, File.ReadAllBytes(survey.Attachments["V" + i + "_1"])));
            // "abc" is not a multiple of four characters long, so it does not decode as base64,
            // and the line must come back unchanged.
            Assert.Equal("V3=data:image/png;base64,abc", Call(survey, "ConvertDataUrlsToFiles", "V3=data:image/png;base64,abc"));
        }

        [Fact]
        public void ResponseThatCannotBeEncryptedIsSavedWhole()
        {
            // The user has a certificate serial, but the public key is not a key, so encryption
            // cannot succeed.
            UsersData.Instance.LoggedInUser = new User { Username = "tester", Id = Guid.NewGuid(), CertificateSerial = "7", CertificatePublicKey = "not a key" };
            string file = Path.Combine(device.Folder, "response.txt");
            Call(new SurveyViewModel(), "WriteRawData", file, "q1=yes");
            // The data is still written, as plain text after the ENCRYPT and DATA markers.
            Assert.Equal("<ENCRYPT><DATA>q1=yes", File.ReadAllText(file));
        }

        [Fact]
        public void AboutPageOfTheBrandIsReadFromTheShippedAssets()
        {
            Assert.Contains(AppData.Branding.ApplicationTitle, new AboutViewModel().AboutPage());
        }

        [Fact]
        public void SurveySettingsKeepTheEnginesAutoSubmitFlag()
        {
            // With survey settings on, SetSurveySettings takes the engine's values.
            Settings.Instance.UseSurveySettings = true;
            var survey = new SurveyViewModel();
            // The result type is not reached directly, so it is looked up by name in the view
            // model's assembly and filled by reflection.
            Type resultType = typeof(SurveyViewModel).Assembly.GetType("WebServer.SURVEY_RESULT");
            foreach (int autoSubmit in new[] { 0, 1 })
            {
                object result = Activator.CreateInstance(resultType);
                resultType.GetField("m_AutoSubmit").SetValue(result, autoSubmit);
                resultType.GetField("m_AutoSubmitTimeout").SetValue(result, 30);
                Call(survey, "SetSurveySettings", result);
                // An m_AutoSubmit of 1 gives true and 0 gives false, with the timeout fixed at 30.
                Assert.Equal(autoSubmit == 1, survey.UseAutoSubmit);
            }
        }
    }
}
