/*
 * Runs the JsBuilder command-line entry point end to end on a legacy MSF in a private temp folder,
 * then checks the generated .js beside it, the patched MSF and the .bak copy. Write puts the lines
 * on disk with CRLF endings. Run calls Program.Main on its own thread under a chosen culture while
 * console output is captured, and fails the test on a hang, an exception or a non-zero exit code.
 * The cases cover local and web mode, a second run over an already patched file, unusual MSF
 * sections under a German culture, and a missing input file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using JsBuilder;
using Xunit;

namespace JsBuilder.Tests
{
    public class CxMsfProcessorTests : IDisposable
    {
        // A legacy MSF with the two patch anchors (SnapScriptVariables script line, ONLOAD), a space in an
        // <<i>> file name, and drag-drop and rating-check calls that move into the js.
        static readonly string[] Sample =
        {
            ":title=\"Demo survey\"",
            "OPTIONS=\"Y\",\"Detable\"",
            "TITLE=V0",
            "<script LANGUAGE=\"JavaScript\" src='<<i>>SnapScriptVariables.js' charset='utf-8' type='text/javascript'></script>",
            "InitCookieUse(true);",
            "snapDragDropControlList.add(new snapDragDropControl('rank','V8',1,'#fff','#eee'));",
            "rc_initRatingCheck('V8', 1, 5);",
            "PAGE=\"1\",U",
            "X=\"<h2>Welcome</h2>\"",
            "V0=N,0,0,,,,,,,,,\"title\",,,\"<h1>Demo</h1>\"",
            "V1=C,1,2,,,Y,,,,,,\"likes\",,,\"<p>Like it? <img src='<<i>>smiley face.png'></p>\"",
            "PAGE=\"2\",U",
            "V8GRID=C,2,0,,,,,,,,,\"rating\",,,\"<table>\"",
            "V8_1=C,3,2,,,Y,,,,,,\"row1\",,,\"<tr><td>Service</td></tr>\"",
            "V8EGRID=\"</table>\"",
            "END_PAGES",
            "ONLOAD",
            "snapInclude('<<i>>SnapForm.js');",
        };

        /// <summary>
        /// A fresh folder name per test class instance; xUnit creates a new instance for each test,
        /// so tests never share sample.msf or its outputs.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "jsb" + Guid.NewGuid().ToString("N"));

        public CxMsfProcessorTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        string Write(string[] lines)
        {
            string msf = Path.Combine(dir, "sample.msf");
            // CRLF line endings plus a trailing CRLF; the local-mode test compares the .bak
            // against exactly this text.
            File.WriteAllText(msf, string.Join("\r\n", lines) + "\r\n");
            return msf;
        }

        // Runs the program's start as the command line does; the thread ends a run that never stops.
        static string Run(string msf, string mode, string culture = "en-US")
        {
            var log = new StringWriter();
            var console = Console.Out;
            int rc = -1;
            Exception error = null;
            // The lambda stores the exit code and any exception in locals, so they can be asserted
            // on the test thread once the run has joined.
            var t = new Thread(() => { try { rc = Program.Main(new[] { msf, mode }); } catch (Exception e) { error = e; } });
            // The culture is set on the worker thread, so a de-DE run shows whether numbers in the
            // output depend on a culture's decimal separator.
            t.CurrentCulture = new CultureInfo(culture);
            // Console.SetOut is process-wide; it is redirected before the start and restored
            // before any assertion, so a failing assert never leaves output swallowed.
            Console.SetOut(log);
            t.Start();
            // Waits at most 15 seconds; when the run has not ended by then, the ended assertion
            // below fails the test.
            bool ended = t.Join(15000);
            if (!ended) t.Abort();
            Console.SetOut(console);
            Assert.True(ended, "run() did not end");
            Assert.True(error == null, error?.ToString());
            Assert.Equal(0, rc);
            return log.ToString();
        }

        [Fact]
        public void LocalMode_WritesJsAndPatchesMsfToLoadLocalRuntime()
        {
            string msf = Write(Sample);
            Run(msf, "local");
            string js = File.ReadAllText(Path.Combine(dir, "sample.js"));
            string patched = File.ReadAllText(msf).Replace("\r\n", "\n");

            // The Y flag on V1 becomes mustAnswer, and in local mode the space in the <<i>> file
            // name becomes an underscore.
            Assert.Contains("questionnaire.addVariable({ index: 1, name: \"likes\", vName: \"V1\", type: \"Q\", response: \"S\", numCodes: 2, answerRules: {mustAnswer: true}, html: \"<p>Like it? <img src='<<i>>smiley_face.png'></p>\" });", js);
            // The drag-drop and rating-check script lines for V8 end up on the V8GRID variable
            // instead.
            Assert.Contains("vName: \"V8GRID\", type: \"G\", answerRules: {ratingCheck: true}, html: \"<table>\", dragDrop: { type: \"rank\"", js);
            Assert.EndsWith("})(LORSAVEX);", js.TrimEnd());
            // The runtime script tag is inserted straight after the SnapScriptVariables line, with
            // partials fixed to false.
            Assert.Contains("<<i>>SnapScriptVariables.js' charset='utf-8' type='text/javascript'></script>\n<script src='<<i>>lorsaVex.main.js?version=[[:JSIVersion:]]&partials=false'", patched);
            Assert.Contains(".requires(['@<i>sample', 'boot', 'styles.css'], '<<i>>', '<<i>>');\nONLOAD_END\nONLOAD\nfunction snapShowLegacyPage(){", patched);
            // InitCookieUse is kept but commented out, while the two moved calls are removed
            // outright.
            Assert.Contains("\n//InitCookieUse(true);\n", patched);
            Assert.DoesNotContain("snapDragDropControlList", patched);
            Assert.DoesNotContain("rc_initRatingCheck", patched);
            Assert.Equal(string.Join("\r\n", Sample) + "\r\n", File.ReadAllText(Path.Combine(dir, "sample.bak")));
        }

        [Fact]
        public void WebMode_PatchesMsfToLoadServerRuntime()
        {
            string msf = Write(Sample);
            Run(msf, "web");
            string patched = File.ReadAllText(msf);

            // Web mode takes the runtime location and the partials flag from server placeholders
            // rather than fixed values.
            Assert.Contains("<script src='[[:ExecUrl:]]lorsaVex.main.js?version=[[:JSIVersion:]]&partials=[[:SavePartials:]]'", patched);
            Assert.Contains(".requires(['@<i>sample', 'boot', 'styles.css'], '<<i>>', '[[:ExecUrl:]]');", patched);
            // Unlike local mode, the space in the <<i>> file name is left as it is.
            Assert.Contains("<img src='<<i>>smiley face.png'>", File.ReadAllText(Path.Combine(dir, "sample.js")));
        }

        [Fact]
        public void SecondRun_RebuildsJsAndLeavesPatchedMsfAlone()
        {
            string msf = Write(Sample);
            Run(msf, "local");
            string patched = File.ReadAllText(msf);
            string log = Run(msf, "local");

            // The second run detects the earlier patch and reports it, leaving the MSF text
            // unchanged and making no further backup, while sample.js is still regenerated.
            Assert.Contains("MSF file was already patched", log);
            Assert.Equal(patched, File.ReadAllText(msf));
            Assert.False(File.Exists(Path.Combine(dir, "sample.bak1")));
            Assert.Contains("vName: \"V1\"", File.ReadAllText(Path.Combine(dir, "sample.js")));
        }

        [Fact]
        public void UnusualLines_GiveValidJavaScript()
        {
            string msf = Write(new[]
            {
                "BODY=<body><table class=\\\"snWindow\\\" style=\\\"width:500px\\\"><tr><td>[[:FormTag:]]</td></tr></table></body>",
                "TITLE=<<L:T1>>",
                "SYS_VARS_START",
                "ID_X=L,900,30,,,N,,,,,,\"x\",,,\"plain\"",
                "SYS_VARS_END",
                "TEXT_SUB_START",
                "T1=0,\"Yes\"",
                "V2=0,\"<<L:T1>> yes\",\"no\"",
                "V3=0,\"<<L:T1>> yes\",\"no\"",
                "TEXT_SUB_END",
                "WEIGHTS_START",
                "V2=2,1,3,1.25,1,0",
                "WEIGHTS_END",
                "MESSAGE_START",
                "#2=EF,\"Answer a = b\"",
                "#30=EF,\"No such profile\"",
                "MESSAGE_END",
                "PAGE=\"1\",U",
                "V1=N,1,0,,,,,,,,,\"n1\",,,",
                "V2=C,2,2,,,N,,,,,,\"a\",,,\"a, b\"",
                "V3=C,3,2,,,N,,,,,,\"c\",,,\"<p>c</p>\"",
                "END_PAGES",
            });
            // A comma-decimal culture, so the weight value in the output shows whether formatting
            // ignores the thread culture.
            Run(msf, "local", "de-DE");
            string js = File.ReadAllText(Path.Combine(dir, "sample.js"));

            Assert.Contains("vName: \"V1\", type: \"N\", response: \"N\" });", js);               // empty html field
            Assert.Contains("labels: [\"<<T1,n>> yes\",\"no\"], html: \"a, b\" });", js);         // html found after the 14th comma
            Assert.Contains("labels: [\"<<T1,n>> yes\",\"no\"], html: \"<p>c</p>\" });", js);     // redirected labels converted too
            Assert.Contains("snap.data.error.make({ name: \"mustAnswer\", message: \"Answer a = b\" });", js);
            Assert.DoesNotContain("No such profile", js);                                          // unknown message profile skipped
            Assert.Contains("values: [{ type: 'R', value: 1.2 }, { type: 'M' }]", js);             // invariant culture
            Assert.Contains("vName: \"ID_X\"", js);                                                // SYS_VARS entry without id
            // containerStyle comes from the style attribute of the BODY table, and containerTTitle
            // comes from the TITLE line, with <<L:T1>> rewritten to <<T1,n>> as in the labels.
            Assert.Contains("containerStyle: \"width:500px\",  containerTTitle: \"<<T1,n>>\" });", js);
        }

        [Fact]
        public void MissingFile_GivesNonZeroExit()
        {
            // Called directly on the test thread with no console capture; a missing input gives
            // exit code 1 rather than an exception.
            Assert.Equal(1, Program.Main(new[] { Path.Combine(dir, "missing.msf"), "local" }));
        }
    }
}
