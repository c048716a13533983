/*
 * Checks the generated SOAP client against a one-thread HttpListener on a free loopback port. Each
 * test sets answer to build the reply body for the operation it calls, then inspects the
 * SOAPAction header and the request element the server captured. Serve unwraps the incoming
 * envelope down to the operation element, passes it to answer, and wraps the result in a SOAP
 * envelope. Reply and Field build and read elements in the service namespace. The cases cover
 * reply codes, user info serialization, arrays that are present, empty or absent, and chunked
 * uploads.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using CyveNex.WebServices;
using Xunit;

namespace SymeMex.Tests
{
    /// <summary>
    /// The app's sync client, made by WebServiceSSLHelper.CreateWebService as the services make it,
    /// against a small SOAP 1.1 responder on 127.0.0.1 (document/literal, ASMX style).
    /// </summary>
    public class SyncClientTests : IDisposable
    {
        const string Ns = "http://www.talvefen.com/";
        readonly HttpListener listener = new HttpListener();
        readonly string url;
        /// <summary>
        /// Set by each test before it calls the client; Serve calls it on its own thread for every
        /// request.
        /// </summary>
        Func<XElement, string> answer;
        string lastAction;
        /// <summary>
        /// The operation element of the most recent request, read after the client call returns.
        /// </summary>
        XElement lastRequest;

        public SyncClientTests()
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped so the listener
            // can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/OfflineInterviewerService/SyncService.asmx";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // A background thread, so the endless serve loop does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, which ends the loop.
                try { ctx = listener.GetContext(); } catch { return; }
                // The header value arrives in quotes, which are trimmed so it can be compared with
                // Ns plus the operation name.
                lastAction = ctx.Request.Headers["SOAPAction"].Trim('"');
                // Root is the Envelope; its last child is the Body (after any Header), and the
                // Body's first child is the operation element.
                lastRequest = XDocument.Load(ctx.Request.InputStream).Root.Elements().Last().Elements().First();
                byte[] reply = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>"
                    + answer(lastRequest) + "</s:Body></s:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        static string Reply(string op, string inner)
        {
            // Responses are named after the operation plus Response, in the service namespace, as
            // document/literal replies are.
            return "<" + op + "Response xmlns=\"" + Ns + "\">" + inner + "</" + op + "Response>";
        }

        static string Field(XElement e, string name)
        {
            // Returns null when the child is missing, so absent fields compare as null.
            return (string)e.Element(XName.Get(name, Ns));
        }

        static UserInfo Alice()
        {
            return new UserInfo { UserName = "alice", EncryptedPassword = "ENC", DeviceId = "dev1", DeviceWidth = 1024, SMAClientVersion = "1.0" };
        }

        [Fact]
        public void Validate_SuccessGivesUserId()
        {
            Guid id = Guid.NewGuid();
            answer = r => Reply("Validate", "<ValidateResult>true</ValidateResult><reply>SUCCESS</reply><userId>" + id + "</userId>");

            bool ok = WebServiceSSLHelper.CreateWebService(url).Validate(Alice(), out ReplyCode reply, out Guid userId);

            Assert.True(ok);
            Assert.Equal(ReplyCode.SUCCESS, reply);
            Assert.Equal(id, userId);
            // The action is the service namespace followed by the operation name.
            Assert.Equal(Ns + "Validate", lastAction);
            Assert.Equal(XName.Get("Validate", Ns), lastRequest.Name);
            XElement user = lastRequest.Element(XName.Get("userInfo", Ns));
            Assert.Equal("alice", Field(user, "UserName"));
            Assert.Equal("ENC", Field(user, "EncryptedPassword"));
            // Numbers are sent in their text form.
            Assert.Equal("1024", Field(user, "DeviceWidth"));
        }

        [Fact]
        public void Validate_UnknownReplyNameThrows()
        {
            // A reply name the client does not know (one of the older REPLY_CODES) throws.
            answer = r => Reply("Validate", "<ValidateResult>false</ValidateResult><reply>INTERVIEWING_PAUSED_IN_SOL</reply><userId>" + Guid.Empty + "</userId>");
            Assert.ThrowsAny<Exception>(() => WebServiceSSLHelper.CreateWebService(url).Validate(Alice(), out ReplyCode reply, out Guid userId));
        }

        [Fact]
        public void GetMissingResultSections_SomeNoneOrOldServer()
        {
            Guid survey = Guid.NewGuid(), response = Guid.NewGuid();
            string result = "<GetMissingResultSectionsResult><int>1</int><int>3</int></GetMissingResultSectionsResult>";
            answer = r => Reply("GetMissingResultSections", result + "<reply>SUCCESS</reply>");
            SyncServiceSoapClient client = WebServiceSSLHelper.CreateWebService(url);

            ArrayOfInt missing = client.GetMissingResultSections(Alice(), survey, response, 5000, 4, out ReplyCode reply);
            Assert.Equal(new[] { 1, 3 }, missing.ToArray());
            Assert.Equal(ReplyCode.SUCCESS, reply);
            Assert.Equal(Ns + "GetMissingResultSections", lastAction);
            Assert.Equal(response.ToString(), Field(lastRequest, "ResponseId"));
            Assert.Equal("5000", Field(lastRequest, "FileSize"));
            Assert.Equal("4", Field(lastRequest, "SectionsCount"));

            // Nothing missing is an empty list, not null.
            result = "<GetMissingResultSectionsResult/>";
            missing = client.GetMissingResultSections(Alice(), survey, response, 5000, 4, out reply);
            Assert.NotNull(missing);
            Assert.Empty(missing);

            // No result at all (an older server) reads as null.
            result = "";
            Assert.Null(client.GetMissingResultSections(Alice(), survey, response, 5000, 4, out reply));
        }

        [Fact]
        public void UploadResults_ChunkReplies()
        {
            // Every chunk but the last answers PARTIALSUCCESS.
            answer = r => Reply("UploadResults", "<reply>" + (int.Parse(Field(r, "chunk")) + 1 < int.Parse(Field(r, "numChunks")) ? "PARTIALSUCCESS" : "SUCCESS") + "</reply>");
            SyncServiceSoapClient client = WebServiceSSLHelper.CreateWebService(url);
            Guid survey = Guid.NewGuid(), response = Guid.NewGuid();
            MetaData meta = new MetaData { LoginName = "p1", Subject = "Maths", SurveyEndTime = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc) };

            // Chunk 0 of 2: 0 + 1 < 2, so the server answers PARTIALSUCCESS.
            Assert.Equal(ReplyCode.PARTIALSUCCESS, client.UploadResults(Alice(), response, survey, new byte[] { 1, 2, 3 }, meta, 0, 2));
            Assert.Equal(Ns + "UploadResults", lastAction);
            // The bytes 1, 2, 3 are sent base64-encoded as AQID.
            Assert.Equal("AQID", Field(lastRequest, "data"));
            Assert.Equal(survey.ToString(), Field(lastRequest, "surveyId"));
            XElement sentMeta = lastRequest.Element(XName.Get("metaData", Ns));
            Assert.Equal("p1", Field(sentMeta, "LoginName"));
            Assert.Equal("Maths", Field(sentMeta, "Subject"));

            // Chunk 1 of 2: 1 + 1 is not below 2, so this last chunk gets SUCCESS.
            Assert.Equal(ReplyCode.SUCCESS, client.UploadResults(Alice(), response, survey, new byte[] { 4 }, meta, 1, 2));
        }

        [Fact]
        public void GetSurveysAvailable_SendsUnwrappedBody()
        {
            answer = r => Reply("GetSurveysAvailable", "<GetSurveysAvailableResult/><reply>SUCCESS</reply>");

            SurveyInfo[] surveys = WebServiceSSLHelper.CreateWebService(url).GetSurveysAvailable(Alice(), out ReplyCode reply);

            // An empty result element gives an empty array, not null.
            Assert.Empty(surveys);
            Assert.Equal(ReplyCode.SUCCESS, reply);
            // The operation element sits directly in the Body, with userInfo as its child.
            Assert.Equal(XName.Get("GetSurveysAvailable", Ns), lastRequest.Name);
            Assert.Equal("alice", Field(lastRequest.Element(XName.Get("userInfo", Ns)), "UserName"));
        }
    }
}
