/*
 * Exercises the shared SymeMex core without WPF. Each test gets a fresh service container holding
 * a mutable TestDevice and the Snap brand, a non-demo setting, and a newly added, logged-in user
 * whose folder the other helpers write under. The tests then drive the static helpers directly:
 * local login checks, per-user folders, encrypted partial saves, zipping and indexing a completed
 * response, quota and participant lookups, the stats and respondents files, asset copying, zip and
 * chunk helpers, upload-class parsing and runtime version reading. AppData.DIContainer,
 * Settings.Instance and UsersData.Instance are shared statics, so the class sits in the AppData
 * collection and does not run in parallel with other tests there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CyveNex;
using CyveNex.WebServices;
using Microsoft.Extensions.DependencyInjection;
using SolvaTix;
using SymeMex.Branding;
using SymeMex.Operations.Enums;
using SymeMex.Operations.Services;
using SymeMex.Operations.Services.SyncService;
using SymeMex.Platform;
using Xunit;

namespace SymeMex.Tests
{
    /// <summary>
    /// The WPF-free rules of the shared core (users, saved interviews, results files, quotas,
    /// participants, stats, helpers), on a data folder of their own, as a non-WPF device.
    /// </summary>
    [Collection("AppData")]
    public class CoreTests
    {
        /// <summary>
        /// A loopback service URL stored on the user; no test here calls it, it only has to match
        /// in VerifyLocalUser.
        /// </summary>
        const string Url = "http://127.0.0.1/OfflineInterviewerService/SyncService.asmx";
        /// <summary>
        /// One device per test instance; a test may change its Type before calling the code that
        /// reads it.
        /// </summary>
        readonly TestDevice device = new TestDevice { Type = DeviceType.Unknown };
        readonly User ann;

        public CoreTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<IDevice>(device);
            services.AddSingleton<IBrand, Snap>();
            // Replaces the static container for every test, so the device a test mutates is the
            // one the core resolves.
            AppData.DIContainer = services.BuildServiceProvider();
            // Reset here because one test turns demo mode on, and Settings.Instance outlives the
            // test.
            Settings.Instance.DemoMode = false;
            UsersData.Instance.Start();
            // A new Id each time; VerifyLocalUser compares the typed password against the stored
            // hash of "pw".
            ann = UsersData.Instance.AddOrUpdateUser(new User { Id = Guid.NewGuid(), Username = "ann.lee", HashedPassword = Hash.HashString("pw"),
                EncryptedPassword = "x", Url = Url, FromSubsServer = false });
            // Logging in fixes the user folder that FolderHelper's paths point into.
            UsersData.Instance.LoggedInUser = ann;
        }

        static string WriteResponse(string folder, Guid responseId, string text)
        {
            // Responses are read from a file named responses.<responseId>.txt in the survey
            // folder.
            string file = Path.Combine(folder, "responses." + responseId + ".txt");
            File.WriteAllText(file, text);
            return file;
        }

        static string Unzipped(string zip, string name)
        {
            // Extracts into a sibling folder named after the zip plus .out and returns the path
            // the entry would have there; the assert fails the test when unzipping fails.
            Assert.True(Zip.UnZipFiles(zip, zip + ".out"));
            return Path.Combine(zip + ".out", name);
        }

        [Fact]
        public void UsersAreStoredReloadedAndCheckedWithoutTheServer()
        {
            UsersData.Instance.Start();
            User found = null;

            // Lookup by name ignores case, so the upper-case form finds the stored lower-case
            // username.
            Assert.Equal(ann.Id, UsersData.Instance.GetUserDetails("ANN.LEE").Id);
            Assert.True(UsersData.Instance.VerifyLocalUser("ann.lee", "pw", Url, ref found));
            Assert.Equal(ann.Id, found.Id);
            Assert.False(UsersData.Instance.VerifyLocalUser("ann.lee", "wrong", Url, ref found));
            // A failed check also clears the out user, so no value is left over from the previous
            // call.
            Assert.Null(found);
            // A user cached for another server is not let in locally.
            Assert.False(UsersData.Instance.VerifyLocalUser("ann.lee", "pw", "http://127.0.0.2/SyncService.asmx", ref found));
            // Demo mode lets an unknown user in, with no stored user.
            Settings.Instance.DemoMode = true;
            Assert.True(UsersData.Instance.VerifyLocalUser("nobody", "x", Url, ref found));
            Assert.Null(found);
        }

        [Fact]
        public void UserFoldersNameTheTreeTheSurveyWrites()
        {
            // Single asserts that exactly one user folder exists in this data folder.
            string folder = UsersData.Instance.GetUserFolderNames().Single();

            Assert.Equal(Path.Combine(AppData.DataFolder, "Users", folder), FolderHelper.CustomerFolder);
            Assert.Equal(UsersData.Instance.LoggedInUserFolder, folder);
            Assert.True(Directory.Exists(FolderHelper.ResponsesFolder));
            // The upload finds the user again from the folder name up to its last '.'.
            Assert.Same(ann, UsersData.Instance.GetUserDetails(folder.Remove(folder.LastIndexOf('.'))));
        }

        [Fact]
        public void PartialInterviewSavesAndReloadsWithItsAttachments()
        {
            // The desktop encrypts the file with one half of the partials key and reads it with the other.
            device.Type = DeviceType.WPF;
            string path = Path.Combine(FolderHelper.PartialsFolder, "survey", "first.savexml");
            var state = new SurveySaveState { CurrentUser = ann, CaseId = Guid.NewGuid(), SurveyName = "S", SurveyFolderName = "F",
                SurveyStateData = "<state/>", PartialSaveName = "first", Attachments = new AttachmentsDict<string, string> { { "q1_1", "a.jpg" }, { "q2_1", "b.m4a" } } };

            Assert.True(SurveySaveFile.Save(state, path));
            // The saved text does not contain the partial's name in plain form, which shows the
            // file is encrypted.
            Assert.DoesNotContain("first", File.ReadAllText(path));
            SurveySaveState back = SurveySaveFile.Load(path);

            Assert.Equal(state.CaseId, back.CaseId);
            Assert.Equal("<state/>", back.SurveyStateData);
            Assert.Equal(ann.Username, back.CurrentUser.Username);
            // Attachments are compared in key order, because the dictionary order after the round
            // trip is not checked.
            Assert.Equal(state.Attachments.OrderBy(a => a.Key), back.Attachments.OrderBy(a => a.Key));
        }

        [Fact]
        public void CompletedResponseIsZippedWithItsAttachmentsAndIndexed()
        {
            Guid surveyId, responseId = Guid.NewGuid();
            // Creates a survey folder and hands back the survey id that appears in the zip name.
            string folder = TestDevice.NewSurveyFolder(out surveyId);
            string responses = WriteResponse(folder, responseId, "***START SURVEY DATA***\nq1=1\n");
            string photo = Path.Combine(folder, "q5_1.jpg");
            File.WriteAllText(photo, "jpg");
            // attachments.txt lists the full path of each attachment that belongs to the response.
            File.WriteAllText(Path.Combine(folder, "attachments.txt"), photo);

            Assert.True(ResultsUploadService.CopyOutResponse(ann, folder, FolderHelper.ResponsesFolder));

            // The zip name pattern is surveyId.responseId.1.zip, and ResponsesIndexEntry reads the
            // last part back as Count.
            string zip = Path.Combine(FolderHelper.ResponsesFolder, surveyId + "." + responseId + ".1.zip");
            // Both the response text and the photo are removed from the survey folder once zipped.
            Assert.False(File.Exists(responses) || File.Exists(photo));
            // Inside the zip, the response is renamed to <responseId>.soiresponse.
            Assert.Contains("q1=1", File.ReadAllText(Unzipped(zip, responseId + ".soiresponse")));
            var entry = new ResponsesIndexEntry(zip);
            Assert.True(entry.IsValid && entry.ContainsAttachments);
            Assert.Equal(surveyId.ToString(), entry.SurveyId);
            Assert.Equal(responseId, entry.ResponseGuid);
            Assert.Equal(1, entry.Count);
        }

        [Fact]
        public void FailedZipKeepsTheResponseForTheNextSync()
        {
            Guid surveyId, responseId = Guid.NewGuid();
            string folder = TestDevice.NewSurveyFolder(out surveyId);
            string responses = WriteResponse(folder, responseId, "***START SURVEY DATA***\nq1=1\n");
            // A zip of that name already there makes zipping fail.
            string zip = Path.Combine(FolderHelper.ResponsesFolder, surveyId + "." + responseId + ".1.zip");
            File.WriteAllText(zip, "old");

            ResultsUploadService.CopyOutResponse(ann, folder, FolderHelper.ResponsesFolder);

            Assert.True(File.Exists(responses));
            // The existing file is not overwritten, and the response stays in the survey folder.
            Assert.Equal("old", File.ReadAllText(zip));
            // The next try zips the one response, not the failed try's staged copy as well.
            File.Delete(zip);
            ResultsUploadService.CopyOutResponse(ann, folder, FolderHelper.ResponsesFolder);
            // With the blocking file gone, the zip is produced.
            Assert.True(File.Exists(zip));
        }

        [Fact]
        public void FailedEncryptionKeepsTheBlockUnsentForTheNextSync()
        {
            ann.CertificateSerial = "S1";
            // A serial with a public key that cannot be parsed makes encryption of the
            // ENCRYPT-marked response fail.
            ann.CertificatePublicKey = "not a key";
            Guid surveyId, responseId = Guid.NewGuid();
            string folder = TestDevice.NewSurveyFolder(out surveyId);
            string responses = WriteResponse(folder, responseId, "<ENCRYPT><DATA>***START SURVEY DATA***\nq1=secret\n");

            ResultsUploadService.CopyOutResponse(ann, folder, FolderHelper.ResponsesFolder);

            // Nothing is staged to go out in plain text; the response waits for a key that works.
            Assert.Empty(Directory.GetFiles(FolderHelper.ResponsesFolder));
            // The original plain response stays in place.
            Assert.Contains("q1=secret", File.ReadAllText(responses));
        }

        [Fact]
        public void IndexEntryWithAnUnreadableResponseIdIsNotSent()
        {
            string text = Path.Combine(FolderHelper.ResponsesFolder, "r.soiresponse");
            File.WriteAllText(text, "x");
            // The name splits into survey, response id and count; notaguid cannot be read as a
            // Guid, so the entry is invalid even though the zip itself is well formed.
            string zip = Path.Combine(FolderHelper.ResponsesFolder, "survey.notaguid.3.zip");
            Assert.True(Zip.ZipFiles(new List<string> { text }, zip));

            Assert.False(new ResponsesIndexEntry(zip).IsValid);
        }

        [Fact]
        public void QuotaCountsLeaveOutWhatUnsentResponsesUsed()
        {
            Guid surveyId, quotaId = Guid.NewGuid(), responseId = Guid.NewGuid();
            TestDevice.NewSurveyFolder(out surveyId);
            // Worked numbers: 5 of 10 remain overall, with one quota that has 3 remaining and a
            // code that has 2.
            Quotas.WriteFile(surveyId, new WELBENEXAllQuotas { AllTotal = 10, AllRemaining = 5, Quotas = new[] { new WELBENEXQuota {
                Id = quotaId.ToString(), Type = "quota", QuotaRemaining = 3, Codes = new[] { new WELBENEXQuotaCode { CodeRemaining = 2 } } } } });
            var cached = new CachedQuotas { ResponseId = responseId };
            // The cached response used code 1 of this quota.
            cached.QuotaResponses.Add(quotaId, new CachedQuota { codesUsed = new[] { 1 } });
            QuotaCache.WriteFile(surveyId, new Dictionary<Guid, CachedQuotas> { { responseId, cached } });

            // With no zip for the response in the responses folder, its cached use is not counted,
            // giving 5/10.
            Assert.Equal("5/10", Quotas.QuotaCounts(surveyId));
            // An empty zip named survey.response.1.zip marks the response as completed but not yet
            // sent, so its one use is subtracted: 5 - 1 gives 4/10.
            File.WriteAllText(Path.Combine(FolderHelper.ResponsesFolder, surveyId + "." + responseId + ".1.zip"), "");
            Assert.Equal("4/10", Quotas.QuotaCounts(surveyId));
        }

        [Fact]
        public void ParticipantHasCompletedOnlyWhenEveryGroupIs()
        {
            Guid surveyId, id = Guid.NewGuid(), found;
            TestDevice.NewSurveyFolder(out surveyId);
            Participants.WriteFile(surveyId, new List<ParticipantInfo> { new ParticipantInfo { ParicipantId = id, LoginID = "P1", SeedingList = new[] {
                new GroupData { Subject = "A", Status = ParticipantStatus.Completed }, new GroupData { Subject = "B", Status = ParticipantStatus.Started } } } });

            // The login id is matched without regard to case (p1 against P1), and the participant
            // id is returned even when the answer is false; with no subject every group counts,
            // and B is only Started.
            Assert.False(Participants.HasCompleted(surveyId, "p1", out found));
            Assert.Equal(id, found);
            // Naming subject a, matched case-insensitively to A, checks just that group, which is
            // Completed.
            Assert.True(Participants.HasCompleted(surveyId, "p1", out found, "a"));
        }

        [Fact]
        public void StatsCountCompletedAndUploadedResponses()
        {
            // The stats file persists across tests, so only the entries added after this count are
            // compared.
            int before = StatsFile.Read().Count;

            Assert.True(StatsFile.SetCompleted(Guid.NewGuid(), "S", "ann.lee"));
            Assert.True(StatsFile.SetUploaded(Guid.NewGuid(), "S", "ann.lee", 3));

            // Each entry records its type and count: SetCompleted adds Completed 1, and
            // SetUploaded adds Uploaded with the count passed, 3.
            Assert.Equal("Completed 1,Uploaded 3", string.Join(",", StatsFile.Read().Skip(before).Select(s => s.Type + " " + s.Count)));
        }

        [Fact]
        public void StatsFileThatCannotBeReadIsKept()
        {
            // The file path lives in the private static _path field, which is read by reflection.
            string file = (string)typeof(StatsFile).GetField("_path", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Truncated XML that cannot be parsed.
            File.WriteAllText(file, "<ArrayOfStatistic><Statistic>");
            try
            {
                Assert.False(StatsFile.SetCompleted(Guid.NewGuid(), "S", "ann.lee"));
                // The unreadable file is left untouched rather than replaced with a fresh list.
                Assert.Equal("<ArrayOfStatistic><Statistic>", File.ReadAllText(file));
            }
            finally
            {
                // Deleted afterwards so later stats tests start from a readable state.
                File.Delete(file);
            }
        }

        [Fact]
        public void RespondentsFileThatCannotBeReadIsKept()
        {
            Guid surveyId;
            string folder = TestDevice.NewSurveyFolder(out surveyId);
            string file = Path.Combine(folder, "respondents.xml");
            File.WriteAllText(file, "<ArrayOfRespondentInfo><RespondentInfo>");

            Respondents.AddOrUpdate(folder, Guid.NewGuid(), Guid.NewGuid(), "P1");

            // AddOrUpdate leaves the unreadable respondents file as it was.
            Assert.Equal("<ArrayOfRespondentInfo><RespondentInfo>", File.ReadAllText(file));
        }

        [Fact]
        public void AssetSubfoldersAreCopiedUnderTheTarget()
        {
            // Copies the DemoSurveys asset, subfolders included, into Demo under the data folder.
            FolderHelper.CopyAssetToData("DemoSurveys", "Demo");

            Assert.True(File.Exists(Path.Combine(AppData.DataFolder, "Demo", "DemoSurvey1", "DemoSurvey1.msf")));
        }

        [Fact]
        public void FailedZipLeavesNoArchiveAndChunksMakeTheFileWhole()
        {
            string file = Path.Combine(AppData.DataFolder, "big.bin");
            // 150000 bytes of a repeating 0 to 255 pattern.
            byte[] bytes = Enumerable.Range(0, 150000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(file, bytes);
            string zip = Path.Combine(AppData.DataFolder, "big.zip");

            // Zipping a file that does not exist returns false and leaves no zip behind.
            Assert.False(Zip.ZipFiles(new List<string> { file + ".missing" }, zip) || File.Exists(zip));
            // The test expects 150000 bytes to make three chunks.
            Assert.Equal(3, FileChunking.GetFilePartsCount(file));
            // Chunks 0, 1 and 2 joined in order give back the original bytes exactly.
            Assert.Equal(bytes, Enumerable.Range(0, 3).SelectMany(c => FileChunking.GetFileChunk(file, c, 3)).ToArray());
        }

        [Fact]
        public void MediaClickIdsCarryTheStringValueOfTheAction()
        {
            MediaClickOptions action;
            UploadType type;
            string id, name;
            ImageSize size;

            // An action prefix with no number after the field name gets _1 added, so q5 becomes
            // q5_1.
            FileSelection.ParseUploadClass(MediaClickOptions.Remove.GetStringValue() + "_photo_q5", out action, out type, out id, out name, out size);
            Assert.Equal(MediaClickOptions.Remove, action);
            Assert.Equal("q5_1", id);
            FileSelection.ParseUploadClass("fileupload_audio_q7_1", out action, out type, out id, out name, out size);
            // The fileupload prefix means Upload and the audio segment gives the type, while the
            // name drops the _1 suffix.
            Assert.Equal(new object[] { MediaClickOptions.Upload, UploadType.Audio, "q7" }, new object[] { action, type, name });
            // A photo field whose name reads as a size, with no size part before it.
            FileSelection.ParseUploadClass("fileupload_photo_small", out action, out type, out id, out name, out size);
            Assert.Equal(new object[] { "small_1", ImageSize.Medium }, new object[] { id, size });
        }

        [Fact]
        public void LegacyLetterBeforeTheRuntimeVersionIsDropped()
        {
            string file = Path.Combine(AppData.DataFolder, "version.txt");
            File.WriteAllText(file, "v2.1.0");

            // A leading v is dropped from the stored version text.
            Assert.Equal("2.1.0", AssetUpdateService.GetVersionNumber(file));
            // A missing version file reads as 1.0.0.
            Assert.Equal("1.0.0", AssetUpdateService.GetVersionNumber(file + ".missing"));
            // No built-in runtime is shipped: the server is still asked, from the default version.
            Assert.Equal("1.0.0", AssetUpdateService.JSIAssetFileNumber());
        }
    }
}
