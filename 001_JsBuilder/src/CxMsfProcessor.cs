/*
 * Converts an MSF questionnaire script into a JavaScript module that rebuilds the questionnaire
 * through calls on a snap.quest.questionnaire object, then patches the MSF so it loads that
 * module. run calls the stages in a fixed order, and each stage reads state the earlier ones left
 * in the instance fields. open reads every line and fills the name-keyed dictionaries from
 * START/END sections and recognised script lines. capturePageBlocks collects each page's html,
 * writeJsSpecs assembles the js in fileOut and writes it, purgeMsf blanks recorded legacy lines,
 * and addMsfMarkup inserts the loader and rewrites the MSF with a backup. fileIn is edited in
 * place throughout, so later stages see lines already commented out or blanked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;

namespace JsBuilder
{
    public class CxMsfProcessor
    {
        private string mInFileName;
        /// <summary>
        /// Same path as the input with its last extension swapped for .js, e.g. dir/survey.msf
        /// gives dir/survey.js.
        /// </summary>
        private string mOutFileName;
        /// <summary>
        /// Input name without directory or extension, e.g. survey; used in button image names and
        /// in the module reference written into the MSF boot call.
        /// </summary>
        private string fileTitle;

        /// <summary>
        /// Opened in open and held until replaceMsfFile closes it before moving the MSF; finish
        /// closes it again.
        /// </summary>
        private StreamReader fIn;
        /// <summary>
        /// Created only at the end of open, so finish must allow it to be null when discovery
        /// throws.
        /// </summary>
        private StreamWriter fOut;
        /// <summary>
        /// Every MSF line in file order; discovery comments out, rewrites or blanks entries in
        /// place, and addMsfMarkup inserts lines before the list is written back.
        /// </summary>
        private List<string> fileIn;
        /// <summary>
        /// Lines of the generated js; some are inserted at remembered positions after later lines
        /// were already added.
        /// </summary>
        private List<string> fileOut;
        /// <summary>
        /// True points code at the image-location insert, turns partials off and enables the
        /// space-to-underscore rewrite of file names.
        /// </summary>
        private bool mLocalCode;
        /// <summary>
        /// Both texts are spliced into the script tag and the boot call built in addMsfMarkup.
        /// </summary>
        private string mCodeLocation;
        private string mCodePartials;

        /// <summary>
        /// Option name to js value text, written as one setOptions call; entries go in with Add, so
        /// a repeated option line throws ArgumentException.
        /// </summary>
        private Dictionary<string, string> questionnaireOptions = new Dictionary<string, string>();  //v 2.0
        /// <summary>
        /// Slot 0 takes html before the first counted page; capturePageBlocks and writeJsSpecs step
        /// through pages with the same counter so indexes line up.
        /// </summary>
        private List<string> pageBlocks;                       // each page's html text
        /// <summary>
        /// Filled from field 1 of page variable lines and SYS_VARS lines; evalSourcesFor maps
        /// source names to index numbers through it.
        /// </summary>
        private Dictionary<string, string> vNameToIndex;                     // vName to Index number
        private Dictionary<string, string> vNameToRaw;                     // vName to Raw paradata
        /// <summary>
        /// Field lists from SYS_VARS lines; an entry is removed when a page variable consumes it,
        /// and writeJsSpecs writes whatever remains as standalone variables.
        /// </summary>
        private Dictionary<string, List<string>> vNameToParadata;              // where we save complex elements
        private Dictionary<string, string> vNameToMasking;                 // masking data: used by yn, dy and datetime
        private Dictionary<string, string> vNameToTextSub;                 // labels for options
        private Dictionary<string, string> vNameToExclusives;              // source to dependent
        private Dictionary<string, string> vNameToRotation;                // instructions for rotation
        private Dictionary<string, HashSet<string>> vNameToSources;        // dependent to source - use HashSet<> to avoid duplicates
        private Dictionary<string, string> metadataList;                   // name to value, used for questionnaire metadata and category scoring

        private Dictionary<string, string> typeToImageBoxes;
        private Dictionary<string, string> styleToImageBoxes;              // box name to generated html values array spec
        private Dictionary<string, string> vNameToStyleBoxList;            // variable name to the value of box name used for it

        private Dictionary<string, List<string>> vNameToQuotas;            // name to quotas
        /// <summary>
        /// Marks names written as page variables by newVariable; insert redirection is skipped for
        /// these names.
        /// </summary>
        private Dictionary<string, bool> vNameIsVariable;                  // used for redirection stuff
        private Dictionary<string, string> vNameToSliderSpec;              // vName to slider spec
        private Dictionary<string, string> vNameToMapSpec;
        private Dictionary<string, string> vNameToDragDropSpec;
        private Dictionary<string, string> vNameToGeolocation;
        private Dictionary<string, string> vNameToGridLabel;
        private Dictionary<string, string> vNameToInitialValue;
        private Dictionary<string, string> surveyFeatures;                 // features by type
        private Dictionary<string, string> extraFeatures;                  // features by variable name
        /// <summary>
        /// Keyed by page number, so only the first timer call found on a page is kept.
        /// </summary>
        private Dictionary<int, PageTimerInfo> pageTimers;                 // pageNum -> timer info
        private HashSet<string> ratingChecks;                              // name of variables with rating checks
        private List<int> purgeLines;                                      // legacy script lines whose settings moved into the js
        /// <summary>
        /// Stays null unless a PATTERNS= line has a value, and then no addPatterns call is written.
        /// </summary>
        private string patterns = null;                                    // for free text input validations
        private List<string> weights;                                      // for category codes scoring
        private List<string> messageProfileList;                           // for message generation and assignment
        private Dictionary<int, string> messageList;                       // data from MSF file
        private string header;
        private string controlProgressBar;
        private List<string> controlButtons;
        private string controlToolBar;
        private string documentTitle;                                      // if specified in form <title>...</title> of msf, else null
        private string containerHTMLLanguage;                              // if specified in form <html> of msf, else null
        private string containerStyle;                                     // if specified in form <body> of msf, else null
        private string containerTitle;                                     // if specified in form TITLE= of msf, else null

        /// <summary>
        /// Set by any version 2 quota data line; makes writeJsSpecs add the quotas option.
        /// </summary>
        private bool hasQuotas = false;

        private Action<string> log;

        private int pageStart = 0;                                         // first markup line of pages, not pageblock defaults
        private int pageEnd = 0;                                           // last markup line of pages
        private int currentPageNum = 0;                                    // 1 to x

        /// <summary>
        /// Derives the three names from the input path and creates every collection; an input name
        /// without '.' makes Substring throw, and the logger is called at once, so it cannot be
        /// null.
        /// </summary>
        public CxMsfProcessor(string pInFileName, bool pLocalCode, Action<string> pLogger)
        {
            mInFileName = pInFileName;
            mLocalCode = pLocalCode;
            if (mLocalCode)
            {
                // Local builds use the image-location insert as code location and disable
                // partials; otherwise both are bracketed placeholders written into the MSF as
                // text.
                mCodeLocation = "<<i>>";
                mCodePartials = "false";
            }
            else
            {
                mCodeLocation = "[[:ExecUrl:]]";
                mCodePartials = "[[:SavePartials:]]";
            }
            // e.g. dir/survey.v2.msf gives dir/survey.v2, so the output is dir/survey.v2.js and,
            // after the last slash or backslash, fileTitle is survey.v2.
            fileTitle = mInFileName.Substring(0, mInFileName.LastIndexOf("."));
            mOutFileName = fileTitle + ".js";
            fileTitle = fileTitle.Substring(fileTitle.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            fileIn = new List<string>();
            fileOut = new List<string>();
            pageBlocks = new List<string>();
            vNameToParadata = new Dictionary<string, List<string>>();
            vNameToSources = new Dictionary<string, HashSet<string>>();
            vNameToIndex = new Dictionary<string, string>();
            vNameToRaw = new Dictionary<string, string>();
            vNameToMasking = new Dictionary<string, string>();
            vNameToTextSub = new Dictionary<string, string>();
            vNameToExclusives = new Dictionary<string, string>();
            vNameToRotation = new Dictionary<string, string>();
            metadataList = new Dictionary<string, string>();
            typeToImageBoxes = new Dictionary<string, string>();
            styleToImageBoxes = new Dictionary<string, string>();
            vNameToStyleBoxList = new Dictionary<string, string>();
            vNameToQuotas = new Dictionary<string, List<string>>();
            vNameIsVariable = new Dictionary<string, bool>();
            vNameToSliderSpec = new Dictionary<string, string>();
            vNameToMapSpec = new Dictionary<string, string>();
            vNameToDragDropSpec = new Dictionary<string, string>();
            vNameToGridLabel = new Dictionary<string, string>();
            vNameToInitialValue = new Dictionary<string, string>();
            surveyFeatures = new Dictionary<string, string>();
            extraFeatures = new Dictionary<string, string>();
            ratingChecks = new HashSet<string>();
            purgeLines = new List<int>();
            vNameToGeolocation = new Dictionary<string, string>();
            pageTimers = new Dictionary<int, PageTimerInfo>();
            weights = new List<string>();
            documentTitle = null;
            containerHTMLLanguage = null;
            containerStyle = null;
            containerTitle = null;
            // The message profiles must exist before open reads MESSAGE lines and writeJsSpecs
            // formats them.
            initMessages();
            header = "";
            patterns = null;
            controlProgressBar = "";
            controlButtons = new List<string>();
            controlToolBar = "";

            log = pLogger;
            log("Program started processing " + mInFileName + " into " + mOutFileName + ".");
        }

        /// <summary>
        /// The stages depend on each other's state, so their order is fixed; finish runs even when
        /// one throws, and the .js text is only written at the end of writeJsSpecs.
        /// </summary>
        public void run()
        {
            try
            {
                open();
                capturePageBlocks();
                writeJsSpecs();
                purgeMsf();
                addMsfMarkup();
            }
            finally
            {
                finish();
            }
        }

        // Pre : fileName specifies an MSF file
        // Post: contents will be extracted into the output file
        private void open()
        {
            string line;

            // Each flag marks being inside one START/END section. Tests run top to bottom, so the
            // first-page and ':' metadata tests apply even inside a section, while a section's own
            // lines outrank every test after it.
            bool inPages = false;
            bool inVariables = false;
            bool inRaw = false;
            bool inMask = false;
            bool inTextSub = false;
            bool inMessages = false;
            bool inQuota = false;
            bool inRotation = false;
            bool inControls = false;
            bool inWeights = false;
            bool inSurveyFeatures = false;
            bool inFeatures = false;
            bool inValues = false;
            bool inBoxes = false;
            bool inGridLabels = false;
            // Body of a BUTTON or ROTATION section, kept as line positions so the whole block can
            // be parsed once the END marker is seen.
            int posControlsStart = 0;
            int posRotationStart = 0;
            // Quota data lines are parsed as version 2 unless a version=N line in the quota
            // section changes this.
            int quotasVersion = 2;

            fIn = new StreamReader(mInFileName);

            while (!fIn.EndOfStream)
            {
                line = fIn.ReadLine();
                fileIn.Add(line);
            }
            log("Files opened: " + fileIn.Count + " lines read in");

            // These two passes run first because the main pass already calls changeLInsertToV,
            // whose redirection reads vNameToTextSub, on lines that may come before the TEXT_SUB
            // section.
            captureBoxes();
            discoverTextSub(fileIn);

            pageStart = 0;
            pageEnd = 0;
            for (int lineNum = 0; lineNum < fileIn.Count; lineNum++)
            {
                line = fileIn[lineNum];
                if (!inPages)
                {
                    // Only a PAGE="1" at column 0 starts page mode; pageStart stays 0 until then,
                    // which is what every pageStart == 0 test below relies on.
                    if (pageStart == 0 && line.IndexOf("PAGE=\"1\"") == 0)
                    {
                        inPages = true;
                        pageStart = lineNum;
                        currentPageNum = 1;
                    }
                    else if (line.IndexOf(":") == 0)
                    {
                        // Any line starting with ':' outside pages is metadata, even inside a
                        // section.
                        discoverMetadata(line);
                    }
                    else if (!inVariables && line.Equals("SYS_VARS_START"))
                    {
                        inVariables = true;
                    }
                    else if (inVariables)
                    {
                        if (line.Equals("SYS_VARS_END"))
                        {
                            inVariables = false;
                        }
                        else
                        {
                            discoverParadata(line);
                        }
                    }
                    else if (!inRaw && line.Equals("RAW_START"))
                    {
                        inRaw = true;
                    }
                    else if (inRaw)
                    {
                        if (line.Equals("RAW_END"))
                        {
                            inRaw = false;
                        }
                        else
                        {
                            discoverRaw(line);
                        }
                    }
                    else if (!inMask && line.Equals("MASK_START"))
                    {
                        inMask = true;
                    }
                    else if (inMask)
                    {
                        if (line.Equals("MASK_END"))
                        {
                            inMask = false;
                        }
                        else
                        {
                            // readSettingLine adds with Add, so a variable listed twice in the
                            // MASK section throws.
                            readSettingLine(line, vNameToMasking);
                        }
                    }
                    else if (!inTextSub && line.Equals("TEXT_SUB_START"))
                    {
                        inTextSub = true;
                    }
                    else if (inTextSub)
                    {
                        if (line.Equals("TEXT_SUB_END"))
                        {
                            inTextSub = false;
                        }
                        // already slurped these in by discoverTextSub
                    }
                    else if (!inQuota && line.Equals("QUOTA_START"))
                    {
                        inQuota = true;
                    }
                    else if (inQuota)
                    {
                        if (line.Equals("QUOTA_END"))
                        {
                            inQuota = false;
                        }
                        else if (line.Length > 0)
                        {
                            // Blank lines inside the quota section are skipped.
                            readQuotaLine(line, ref quotasVersion);
                        }
                    }
                    else if (!inControls && line.Equals("BUTTON_START"))
                    {
                        inControls = true;
                        posControlsStart = lineNum + 1;
                    }
                    else if (inControls)
                    {
                        if (line.Equals("BUTTON_END"))
                        {
                            inControls = false;
                            // lineNum - 1 is the last line before BUTTON_END, so the parser sees
                            // only the section body.
                            discoverControls(posControlsStart, lineNum - 1);
                        }
                    }
                    else if (!inRotation && line.Equals("ROTATION_START"))
                    {
                        inRotation = true;
                        posRotationStart = lineNum + 1;
                    }
                    else if (inRotation)
                    {
                        if (line.Equals("ROTATION_END"))
                        {
                            inRotation = false;
                            discoverRotations(posRotationStart, lineNum - 1);
                        }
                    }
                    else if (!inGridLabels && line.Equals("GRIDLABELS_START"))
                    {
                        inGridLabels = true;
                    }
                    else if (inGridLabels)
                    {
                        if (line.Equals("GRIDLABELS_END"))
                        {
                            inGridLabels = false;
                        }
                        else
                        {
                            getGridLabelFrom(line);
                        }
                    }
                    else if (!inWeights && line.Equals("WEIGHTS_START"))
                    {
                        inWeights = true;
                    }
                    else if (inWeights)
                    {
                        if (line.Equals("WEIGHTS_END"))
                        {
                            inWeights = false;
                        }
                        else
                        {
                            getWeightFrom(line);
                        }
                    }
                    else if (!inSurveyFeatures && line.Equals("SURVEY_FEATURES_START"))
                    {
                        inSurveyFeatures = true;
                    }
                    else if (inSurveyFeatures)
                    {
                        if (line.Equals("SURVEY_FEATURES_END"))
                        {
                            inSurveyFeatures = false;
                        }
                        else
                        {
                            getFeaturesFrom(line, surveyFeatures);
                        }
                    }
                    else if (!inFeatures && line.Equals("FEATURES_START"))
                    {
                        inFeatures = true;
                    }
                    else if (inFeatures)
                    {
                        if (line.Equals("FEATURES_END"))
                        {
                            inFeatures = false;
                        }
                        else
                        {
                            getFeaturesFrom(line, extraFeatures);
                        }
                    }
                    else if (!inValues && line.Equals("VALUES_START"))
                    {
                        inValues = true;
                    }
                    else if (inValues)
                    {
                        if (line.Equals("VALUES_END"))
                        {
                            inValues = false;
                        }
                        else
                        {
                            getInitialValueFrom(line);
                        }
                    }
                    else if (pageStart == 0 && line.IndexOf("OPTIONS=") == 0)
                    {
                        // Matched only before pages. Each quoted flag found after column 0 adds
                        // one option, and a quoted Y enables the TITLE=V header capture below.
                        if (line.IndexOf("\"Y\"") > 0)
                        {
                            inBoxes = true;
                        }
                        if (line.IndexOf("\"Detable\"") > 0)
                        {
                            questionnaireOptions.Add("detable", "true");
                        }
                        if (line.IndexOf("\"Plain\"") > 0)
                        {
                            questionnaireOptions.Add("plain", "true");
                        }
                        if (line.IndexOf("\"nodynamic\"") > 0)
                        {
                            questionnaireOptions.Add("nodynamic", "true");
                        }

                    }
                    else if (pageStart == 0 && inBoxes != false && line.IndexOf("TITLE=V") == 0)
                    {
                        var lineParts = line.Split('=').ToList();
                        header = lineParts[1];

                    }
                    else if (pageStart == 0 && line.IndexOf("QWIZARD=") == 0)
                    {
                        var lineParts = line.Split('=').ToList();
                        questionnaireOptions.Add("qwizard", lineParts[1]);
                    }
                    else if (pageStart == 0 && line.IndexOf("UKDATE=") == 0)   //v2.0
                    {
                        List<string> lineParts = line.Split('=').ToList();
                        questionnaireOptions.Add("isUK", "\"" + lineParts[1] + "\"");
                    }
                    else if (pageStart == 0 && line.IndexOf("BASEYEAR=") == 0)   //v2.0
                    {
                        List<string> lineParts = line.Split('=').ToList();
                        questionnaireOptions.Add("baseYear", lineParts[1]);
                    }
                    else if (pageStart == 0 && line.IndexOf("AUTOSUBMIT=") == 0)
                    {
                        List<string> lineParts = line.Split('=').ToList();
                        questionnaireOptions.Add("autoSubmitOnLastPage", "\"" + lineParts[1] + "\"");
                    }
                    else if (pageStart == 0 && line.IndexOf("InitCookieUse(") >= 0 && line.IndexOf(" InitCookieUse(") == -1)
                    {
                        questionnaireOptions.Add("dropCookie", "true");
                        if (line.IndexOf("InitCookieUse(true)") >= 0)
                        {
                            questionnaireOptions.Add("cookieWarning", "true");
                        }
                        fileIn[lineNum] = "//" + line;
                    }
                    else if (pageStart == 0 && line.IndexOf("initDataPickers();") >= 0)
                    {
                        fileIn[lineNum] = "//" + line;
                        questionnaireOptions.Add("dataPickers", "true");
                    }
                    else if (pageStart == 0 && line.IndexOf("new snapVariable(") >= 0)
                    {
                        discoverExclusives(line);
                    }
                    else if (pageStart > 0 && line.IndexOf("SnapCaptureLocation(") >= 0) //v2.0
                    {
                        fileIn[lineNum] = discoverGeolocationOptions(line);
                    }
                    else if (line.IndexOf("dependents['V") >= 0 && line.IndexOf("']=new Array(") > 0) //v2.0
                    {
                        discoverSources(line);
                    }
                    else if (!inMessages && line.IndexOf("MESSAGE_START") >= 0)
                    {
                        inMessages = true;
                    }
                    else if (inMessages)
                    {
                        if (line.Equals("MESSAGE_END"))
                        {
                            inMessages = false;
                        }
                        else
                        {
                            readMessageLine(line);
                        }
                    }
                    else
                    {
                        // Slider setup comes in two spellings, picked by the line's prefix, and
                        // the flag tells getSliderFrom which constructor and label array names to
                        // look for. It blanks the lines it consumes, so the main loop later reads
                        // them as empty; continue skips the map and other tests.
                        if (line.IndexOf("var www") == 0 || line.IndexOf("www[") == 0)
                        {
                            if (line.IndexOf("function initSliders(){") > 0)
                            {
                                getSliderFrom(line, lineNum, true);
                                continue;
                            }
                        }
                        if (line.IndexOf("var cLabels") == 0 || line.IndexOf("cLabels[") == 0)
                        {
                            if (line.IndexOf("function initSliders(){") > 0)
                            {
                                getSliderFrom(line, lineNum, false);
                                continue;
                            }
                        }
                        if (line.IndexOf("var currMap = imaps[") >= 0)
                        {
                            getMapFrom(line, lineNum);
                        }
                        else if (line.IndexOf("snapDragDropControlList.add") >= 0)
                        {
                            getDragDropFrom(line, lineNum);
                        }
                        else if (line.IndexOf("rc_initRatingCheck") >= 0)
                        {
                            getRatingCheckFrom(line, lineNum);
                        }
                        else if (line.IndexOf("PATTERNS=") >= 0)
                        {
                            getPatternsFrom(line);
                        }
                        else if (line.IndexOf("HEAD=") >= 0)
                        {
                            getHTMLLanguageFrom(line);
                            getDocumentTitleFrom(line);
                        }
                        else if (line.IndexOf("BODY=") >= 0)
                        {
                            getContainerStyleFrom(line);
                            // The loader div is added only when the intro has none, so rerunning
                            // on a patched file does not add a second one.
                            if (line.IndexOf("id='snapIntro'") >= 0 && line.IndexOf("snap-loader") == -1)    //v2.0
                            {
                                fileIn[lineNum] = addLoadingSpinner(line);
                            }
                        }
                        else if (line.IndexOf("TITLE=") >= 0)
                        {
                            getTitleFrom(line);
                        }
                        else if (line.IndexOf("snapInclude(") >= 0 && line.IndexOf("SnapForm") >= 0)
                        {
                            // Wrapping happens once; the check for the wrapper keeps a second run
                            // from nesting it.
                            if (line.IndexOf("function snapShowLegacyPage(){") == -1)
                            {
                                fileIn[lineNum] = "function snapShowLegacyPage(){" + line + "};";
                            }
                        }
                        else if (line.IndexOf("snapRemoveNode(") >= 0 && line.IndexOf("snapIntro") >= 0
                            && line.IndexOf("function snapHideLegacyIntro(){") == -1)
                        {
                            // Like the include call above, the removal call is wrapped once in a
                            // named function and left alone on later runs.
                            fileIn[lineNum] = "function snapHideLegacyIntro(){" + line + "} ";
                        }
                    }
                }
                else if (pageStart != 0 && line.IndexOf("PAGE=\"") == 0)
                {
                    // Inside pages only page numbers and timer calls are read; page lines
                    // themselves are processed later by walking pageStart to pageEnd.
                    currentPageNum = getPageNum(line);
                }
                else if(pageStart > 0 && line.Equals("END_PAGES"))
                {
                    inPages = false;
                    // pageEnd is one past END_PAGES, so the page loops also visit the END_PAGES
                    // line, which starts with E and matches none of their tests.
                    pageEnd = lineNum + 1;
                }
                else
                {
                    // timerStart + 18 is just past the 18 characters of snapInitPageTimer(, where
                    // the arguments begin; a call at column 0 is ignored.
                    int timerStart = line.IndexOf("snapInitPageTimer(");
                    if (timerStart > 0)
                    {
                        getTimerFrom(line, timerStart + 18);
                    }
                }
            }
            // qwizard is always set, so setOptions always carries it.
            if (!questionnaireOptions.ContainsKey("qwizard"))
            {
                questionnaireOptions.Add("qwizard", "false");
            }
            log("Finished discovery phase");
            fOut = new StreamWriter(mOutFileName);
        }

        /// <summary>
        /// Separate pass over the TEXT_SUB section so all label lists exist before the main pass,
        /// which skips these lines.
        /// </summary>
        private void discoverTextSub(List<string> fileIn)
        {
            bool inTextSub = false;
            for (int lineNum = 0; lineNum < fileIn.Count; lineNum++)
            {
                string line = fileIn[lineNum];
                if (!inTextSub && line.Equals("TEXT_SUB_START"))
                {
                    inTextSub = true;
                }
                else if (inTextSub)
                {
                    if (line.Equals("TEXT_SUB_END"))
                    {
                        inTextSub = false;
                    }
                    else
                    {
                        readTextSub(line);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the text between PAGE=" and the next quote, e.g. PAGE="12",U gives 12; non-numeric
        /// text makes Convert throw.
        /// </summary>
        private int getPageNum(string line)
        {
            int start = line.IndexOf("PAGE=\"");
            int length = line.Substring(start + 6).IndexOf("\"");
            return Convert.ToInt32(line.Substring(start + 6, length));
        }

        /// <summary>
        /// Inserts the loader div before the first '&lt;' after the snapIntro id, e.g. &lt;div
        /// id='snapIntro'&gt;&lt;p&gt;Hi&lt;/p&gt;&lt;/div&gt; becomes &lt;div
        /// id='snapIntro'&gt;&lt;div
        /// class='snap-loader'&gt;&lt;/div&gt;&lt;p&gt;Hi&lt;/p&gt;&lt;/div&gt;.
        /// </summary>
        private string addLoadingSpinner(string line)
        {
            int posIntro = line.IndexOf("id='snapIntro'");
            int tagStart = line.IndexOf('<', posIntro);

            if (posIntro > -1 && tagStart > -1)
            {
                return line.Substring(0, tagStart) + "<div class='snap-loader'></div>" + line.Substring(tagStart);
            }
            return line;
        }

        /// <summary>
        /// Walks the page lines with the same V/X/P first-letter scheme as writeJsSpecs, so
        /// pageBlocks[n] is the html of the nth counted page. Each run of V lines becomes one
        /// numbered placeholder div, and each run of X lines adds its text.
        /// </summary>
        private void capturePageBlocks()
        {
            // captures blocks of html that go together, with controls in place of variables
            int pageNum = 0;
            string s;
            // Placeholder number within a page, reset on each counted page; e.g. lines V,V,X,V
            // give snapBlock1 for the first two, the X text, then snapBlock2.
            int k = 0;
            pageBlocks.Add("");   // for bootQuestionnaire to easily get block 1
            for (int lineNum = pageStart; lineNum < pageEnd; lineNum++)
            {
                if (fileIn[lineNum].IndexOf('V') == 0)
                {
                    k += 1;
                    pageBlocks[pageNum] += "<div id='snapBlock" + k + "'></div>";
                    string line;
                    do
                    {
                        line = fileIn[lineNum];
                        registerVariable(line);  // <<<<<<<< also called out of order
                        lineNum += 1;
                    } while ((fileIn[lineNum].IndexOf('V') == 0) || (fileIn[lineNum].Trim() == ""));
                    lineNum -= 1;
                }
                else if (fileIn[lineNum].IndexOf('X') == 0)
                {
                    s = "";
                    do
                    {
                        if (fileIn[lineNum].IndexOf('X') == 0)
                        {
                            // Drops the first three characters and the last one, so a line shaped
                            // like X="<p>Hi</p>" contributes <p>Hi</p>.
                            s += fileIn[lineNum].Substring(3, fileIn[lineNum].Length - 4);
                        }
                        lineNum += 1;
                    } while ((fileIn[lineNum].IndexOf('X') == 0) || (fileIn[lineNum].IndexOf("fStartTimer") == 0));
                    lineNum -= 1;
                    pageBlocks[pageNum] += s;
                }
                else if (fileIn[lineNum].IndexOf('P') == 0)
                {
                    pageBlocks.Add("");   // overshoots by one, but that makes page num a 1 based index
                    // Only page lines containing ,U advance the counter, so content after other
                    // page lines keeps adding to the current block.
                    if (fileIn[lineNum].IndexOf(",U") > 0)
                    {
                        pageNum += 1;
                        k = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Only lines with more than 14 comma fields count; e.g. V5=S,12,... registers V5 with
        /// index 12, and the first registration of a name wins.
        /// </summary>
        private void registerVariable(string line)
        {
            // NOTE: this method will also be called when variables are found out of order
            List<string> item = line.Split(',').ToList();
            if (item.Count > 14)
            {
                List<string> vNameParts = item[0].Split('=').ToList();
                string vName = vNameParts[0];
                if (!vNameToIndex.ContainsKey(vName))
                {
                    vNameToIndex.Add(vName, item[1]);  // used for sources
                }
            }
        }

        // Post: Writes the js containing all of the snap data to the output file
        private void writeJsSpecs()
        {
            int pageNum = 0;
            int vNum = 0;
            int posLanguageLabels = 0;
            int posQuestionnaireStart = 0;

            log("Now writing output ...");

            // Opens the snap.define wrapper; the four closing lines after the variables must match
            // these.
            fileOut.Add("; (function (snap) {");
            fileOut.Add("\tsnap.define({");
            fileOut.Add("\t\tname: \"questionnaireBuild\",");
            fileOut.Add("\t\tprototypeName: \"-\",");
            // requires always lists the same two names; the feature checks in between only add
            // options.
            string reqStr = "[\"data\", \"quest\"";
            if (vNameToSliderSpec.Count > 0)
            {
                questionnaireOptions.Add("sliders", "true");
            }
            if (vNameToMapSpec.Count > 0)
            {
                questionnaireOptions.Add("maps", "true");
            }
            if (vNameToDragDropSpec.Count > 0)
            {
                questionnaireOptions.Add("dragDrop", "true");
            }
            reqStr += "]";
            fileOut.Add("\t\trequires: " + reqStr + ",");
            fileOut.Add("\t\tbody: function (fNode, qNode, server, service) {");
            // Message setup lines come before the questionnaire object is created.
            writeMessages();
            if (header.Length == 0)
            {
                // A pair of quote characters never equals a vName, so no variable gets isHeader
                // when no TITLE=V was seen.
                header = "\"\"";
            }
            fileOut.Add("\t\t\tvar questionnaire = new snap.quest.questionnaire(fNode, qNode, server, service);");
            if (hasQuotas)
            {
                questionnaireOptions.Add("quotas", "true");
            }
            // Every option must be added before writeQuestionnaireOptions, which writes them all
            // in one setOptions line.
            questionnaireOptions.Add("metadata", getMetadata());
            writeQuestionnaireOptions();
            writePatterns();
            writeWeights();


            // Variables start here; leftover paradata variables and then language labels are
            // inserted at this point later, so the final order is labels, leftover variables, page
            // variables.
            posQuestionnaireStart = fileOut.Count;
            posLanguageLabels = posQuestionnaireStart;

            log("Finished preamble, now writing variables out.");
            // Set after an X run so the next variable is preceded by addBlock, separating
            // variables that html splits; cleared by a variable or a counted page.
            bool writePageBlock = false;
            for (int i = pageStart; i < pageEnd; i++)
            {
                if (fileIn[i].IndexOf('V') == 0)
                {
                    if (writePageBlock)
                    {
                        fileOut.Add("\t\t\tquestionnaire.addBlock();");
                    }
                    fileOut.Add("\t\t\t" + newVariable(fileIn[i]));
                    writeQuotasFor(fileIn[i]);
                    vNum += 1;
                    // Every tenth variable the progress is logged and Application.DoEvents lets
                    // the Windows Forms message loop run during long conversions.
                    if (vNum % 10 == 0)
                    {
                        log(vNum + " variables written out.");
                        Application.DoEvents();
                    }
                    writePageBlock = false;
                }
                else if (fileIn[i].IndexOf('X') == 0)
                {
                    writePageBlock = true;
                    do
                    {
                        // Skips an X run exactly as capturePageBlocks does, so both walks stay in
                        // step.
                        i += 1;
                    } while ((fileIn[i].IndexOf('X') == 0) || (fileIn[i].IndexOf("fStartTimer") == 0));
                    i -= 1;
                }
                else if (fileIn[i].IndexOf('P') == 0)
                {
                    if(fileIn[i].IndexOf(",U") > 0)
                    {
                        pageNum += 1;
                        currentPageNum = getPageNum(fileIn[i]);
                        // A page without a timer yields null: SingleOrDefault on an empty sequence
                        // returns a default pair whose Value is null.
                        PageTimerInfo info = pageTimers.Where(n => n.Key == currentPageNum).SingleOrDefault().Value;
                        if (info != null)
                        {
                            string timerString = "vName: \"{0}\", duration: {1}, autoNextPage: {2}, disableNextSubmit: {3}, show: {4}";
                            // Booleans are lower-cased so they read as js literals true and false.
                            timerString = string.Format(timerString, info.vNameID, info.seconds, info.autoNextPage.ToString().ToLower(), info.disableButtons.ToString().ToLower(), info.showTimer.ToString().ToLower());
                            // pageNum counts ,U pages exactly as capturePageBlocks did, so the
                            // block index matches this page's html.
                            fileOut.Add("\t\t\tquestionnaire.addPage({ timer: { " + timerString + " }, html: \"" + pageBlocks[pageNum] + "\" });");
                        }
                        else
                        {
                            fileOut.Add("\t\t\tquestionnaire.addPage({ html: \"" + pageBlocks[pageNum] + "\" });");
                        }
                        writePageBlock = false;
                    }
                }
            }
            // Parameter variables that no page variable consumed are inserted at the top of the
            // variable list, ahead of the page variables. Each pass removes the first entry:
            // makeParadataBlock removes it when it has a parameter id, the loop otherwise.
            // Clearing item 14 drops their html.
            while (vNameToParadata.Count > 0)
            {
                KeyValuePair<string, List<string>> entry = vNameToParadata.First();
                entry.Value[14] = "";
                fileOut.Insert(posQuestionnaireStart++, "\t\t\t" + makeVariable(entry.Key, entry.Value));
                vNameToParadata.Remove(entry.Key);
            }
            // Inserted at the saved start, ahead of the leftover variables just inserted there.
            writeLanguageLabels(posLanguageLabels);

            writeControls();
            writeContainerSettings();
            fileOut.Add("\t\t\tquestionnaire.start();");
            fileOut.Add("\t\t}");
            fileOut.Add("\t});");
            // LORSAVEX is handed in as snap, matching the loader name used in addMsfMarkup.
            fileOut.Add("})(LORSAVEX);");

            // The js is written in one go only after everything is assembled, so an earlier throw
            // leaves the created .js file empty.
            for (int i = 0; i < fileOut.Count; i++)
            {
                fOut.WriteLine(fileOut[i]);
            }
            log(vNum + " variables written out.");
        }

        /// <summary>
        /// Parses the BUTTON section body in three passes: the first P0 to P5 line becomes the
        /// progress bar control, every B line naming a known button becomes a button control, and
        /// the C/P lines from the first table or div line onward become the toolbar, split around
        /// the button node.
        /// </summary>
        private void discoverControls(int start, int end)
        {
            bool foundProgressBar = false;
            bool foundButton = false;
            bool foundClosingTag = false;
            string line;
            string html;
            string action;
            char visibility;
            string progress1Html = "";
            string progress2Html = "";
            bool progress2 = false;

            // Names are tested in list order and matched as a prefix of the name attribute, so
            // name='nextPage' counts as next and the first listed name found wins.
            List<string> mButtons = new List<string>();
            mButtons.Add("back");
            mButtons.Add("reset");
            mButtons.Add("restart");
            mButtons.Add("print");
            mButtons.Add("pause");
            mButtons.Add("next");
            mButtons.Add("submit");

            for (int i = start; (!foundProgressBar) && (i <= end); i++)
            {
                line = fileIn[i];
                if ((line.Length > 0) && (line[0] == 'P'))
                {
                    // The digit after P is copied as the position; other letters after P leave the
                    // line to the toolbar pass.
                    if ((line[1] == '0') || (line[1] == '1') || (line[1] == '2') || (line[1] == '3') || (line[1] == '4') || (line[1] == '5'))
                    {
                        html = changeLInsertToV(line.Substring(line.IndexOf('=') + 1));
                        // count comes from the first numbered progress insert, e.g. <<p10>> gives
                        // count 10, and none gives 0.
                        string searchTerm = @"<<p(\d+)>>";
                        Match match = Regex.Match(html, searchTerm);
                        string numCodesStr = match.Groups[1].Value;
                        if (numCodesStr.Length == 0)
                        {
                            numCodesStr = "0";
                        }
                        html = convertProgressInserts(html);
                        // Position 2 also puts a progress node at the start of the toolbar html.
                        progress2 = line[1] == '2';
                        // html is written as it stands after the '=', without extra quoting.
                        controlProgressBar = "questionnaire.addControl({ type: \"P\", position: " + line[1] + ", count: " + numCodesStr + ", html: " + html + " });";
                        foundProgressBar = true;
                    }
                }
            }
            foundButton = false;
            int posDone = start;
            for (int i = start; i <= end; i++)
            {
                line = fileIn[i];
                if ((line.Length > 0) && (line[0] == 'B'))
                {
                    // The character after B is copied unquoted as the visibility value.
                    visibility = line[1];
                    html = line.Substring(line.IndexOf('=') + 1);
                    foundButton = false;
                    action = "";
                    for (int buttonType = 0; (!foundButton) && (buttonType < mButtons.Count); buttonType++)
                    {
                        // "> 0" means a name attribute at column 0 does not match.
                        if (html.IndexOf("name='" + mButtons[buttonType]) > 0)
                        {
                            action = mButtons[buttonType];
                            foundButton = true;
                        }
                    }
                    if (foundButton)
                    {
                        if (action.Equals("pause"))
                        {
                            action = "save";
                            // Replace changes every "pause" in the html, labels included, not only
                            // the name attribute.
                            html = html.Replace("pause", "save");
                        }

                        controlButtons.Add("questionnaire.addControl({ type: \"B\", action: \"" + action + "\", visibility: " + visibility + ", html: " + html + " });");
                    }
                }
            }
            foundClosingTag = false;
            posDone = end;
            for (int i = start; (!foundClosingTag) && (i <= end); i++)
            {
                line = fileIn[i];
                if ((line.Length > 0) && (line[0] == 'C'))
                {
                    // The toolbar starts at the first C line whose html begins with <table or <div
                    // at column 3, right after the three-character prefix.
                    if ((line.IndexOf("<table ") == 3) || (line.IndexOf("<div ") == 3))
                    {
                        posDone = i;
                        foundClosingTag = true;
                    }
                }
            }
            if (foundClosingTag)
            {
                int i = posDone;
                if (progress2)
                {
                    progress1Html += convertProgressInserts("<span id='snapProgressNode'></span>");
                }
                // First run of C, P or blank lines forms the html before the buttons: each C line
                // keeps the text from two characters after '=' minus its last character, and each
                // P line becomes a progress node.
                for (; ((fileIn[i].Length == 0) || (fileIn[i][0] == 'C') || (fileIn[i][0] == 'P')) && (i <= end); i++)
                {
                    line = fileIn[i];
                    if (line.Length > 0)
                    {
                        if (fileIn[i][0] == 'C')
                        {
                            html = line.Substring(line.IndexOf("=") + 2);
                            html = html.Substring(0, html.Length - 1);
                        }
                        else
                        {
                            html = "<span id='snapProgressNode'></span>";
                        }
                        progress1Html += convertProgressInserts(html);
                    }
                }
                // Lines that are neither C nor P separate the html before the buttons from the
                // html after them.
                for (; ((fileIn[i].Length == 0) || ((fileIn[i][0] != 'C') && (fileIn[i][0] != 'P'))) && (i <= end); i++)
                {
                    ;
                }
                for (; ((fileIn[i].Length == 0) || (fileIn[i][0] == 'C') || (fileIn[i][0] == 'P')) && (i <= end); i++)
                {
                    line = fileIn[i];
                    if (line.Length > 0)
                    {
                        if (fileIn[i][0] == 'C')
                        {
                            html = line.Substring(line.IndexOf("=") + 2);
                            html = html.Substring(0, html.Length - 1);
                        }
                        else
                        {
                            html = "<span id='snapProgressNode'></span>";
                        }
                        progress2Html += convertProgressInserts(html);
                    }
                }
                // e.g. a first run <table><tr><td> and second run </td></tr></table> wrap the
                // button div, giving one toolbar control.
                html = progress1Html + "<div id='snapButtonNode'></div>" + progress2Html;
                controlToolBar = "questionnaire.addControl({ type: \"T\", html: \"" + changeLInsertToV(html) + "\" });";  
            }
        }
        
        /// <summary>
        /// Rewrites progress inserts into variable-insert form: &lt;&lt;pc&gt;&gt; becomes
        /// &lt;&lt;Vpc,n&gt;&gt;, &lt;&lt;pn&gt;&gt; becomes &lt;&lt;Vpn,n&gt;&gt;, and every
        /// numbered insert such as &lt;&lt;p7&gt;&gt; becomes &lt;&lt;Vpi,n&gt;&gt;, dropping the
        /// number.
        /// </summary>
        private string convertProgressInserts(string html)
        {
            html = html.Replace("<<pc>>", "<<Vpc,n>>");
            html = html.Replace("<<pn>>", "<<Vpn,n>>");
            string searchTerm = @"<<p(\d+)>>";
            Regex myRegex = new Regex(searchTerm);
            html = myRegex.Replace(html, "<<Vpi,n>>");
            return html;

        }

        /// <summary>
        /// Writes the addQuota calls straight after the variable they are keyed on, in the order
        /// the quota lines were read.
        /// </summary>
        private void writeQuotasFor(string line)
        {
            List<string> item = line.Split(',').ToList();
            List<string> vNameParts = item[0].Split('=').ToList();
            string vName = vNameParts[0];
            if (vNameToQuotas.ContainsKey(vName))
            {
                foreach (string quota in vNameToQuotas[vName])
                {
                    fileOut.Add("\t\t\tquestionnaire.addQuota(" + quota + ");");
                }
            }
        }

        private void writeControls()
        {
            // Added even when no toolbar was found, in which case the line holds only the indent.
            fileOut.Add("\t\t\t" + controlToolBar);
            if (controlProgressBar.Length > 0)
            {
                fileOut.Add("\t\t\t" + controlProgressBar);
            }
            for (int i = 0; i < controlButtons.Count; i++)
            {
                // Button html gets its L inserts converted here, not when the buttons were
                // captured.
                fileOut.Add("\t\t\t" + changeLInsertToV(controlButtons[i]));
            }
        }


        private string makeButton(string type, string label, string legend)
        {
            return "<input type=\"image\" class='tools_1' src=\"<<i>>" + fileTitle + "_" + type + ".gif\" alt=\"" + label
                + "\" title=\"" + label + "\" name='" + type + "' id='b_" + type + "' value=\""
                + legend + "\"> ";
        }

        /// <summary>
        /// Emits addText for every text-sub entry that is neither an @ pointer nor holds &lt;&lt;L:
        /// inserts, e.g. V7 with "Yes","No" gives addText({vName: "V7", labels: ["Yes","No"]});
        /// each insert lands after the previous one, keeping enumeration order.
        /// </summary>
        private void writeLanguageLabels(int languageLabelsPos)
        {
            foreach (KeyValuePair<string, string> entry in vNameToTextSub)
            {
                if ((entry.Value.IndexOf("<<L:") < 0) && (entry.Value.IndexOf("@") != 0))
                {
                    string languageVName = "vName: \"" + entry.Key + "\"";
                    string languageLabels = "labels: [" + entry.Value + "]";
                    fileOut.Insert(languageLabelsPos++, "\t\t\tquestionnaire.addText({" + languageVName + ", " + languageLabels + "});");
                }
            }
        }

        // v 2.0
        private string newVariable(string line)
        {
            List<string> item = line.Split(',').ToList();
            List<string> vNameParts = item[0].Split('=').ToList();
            string vName = vNameParts[0];
            item[0] = vNameParts[1];
            if (item.Count > 14)
            {
                // Item 14 is re-taken as the rest of the line after the 14th comma, so html
                // containing commas stays whole.
                item[14] = string.Join(",", line.Split(',').Skip(14));
            }
            vNameIsVariable.Add(vName, true);
            return makeVariable(vName, item);
        }

        // v 2.0
        private string makeVariable(string vName, List<string> item)
        {
            string progLine = "";
            string response = "N";
            string itemZero;
            string sources, labels, boxes,masking;
            sources = "";
            labels = "";
            masking = "";
            string hidden = "false";

            //preset for the rest of the variables
            string answerRules = "";
            string length = "";
            string extra = "";
            string rotation = "";
            string slider = "";
            string map = "";
            string dragDrop = "";
            string raw = "";
            string initialValue = "";
            string grid = null;

            bool mustAnswer = false;
            bool isHeader = false;
            bool isGridHeader = false;
            bool forceAnswer = true;
            // A second letter H marks a hidden header, e.g. SH becomes type S with hidden: true
            // and quoted html.
            if (item[0].Length > 1)
            {
                if (item[0][1].Equals('H'))
                {
                    isHeader = true;
                    hidden = "true";
                    item[0] = item[0].Substring(0, 1);
                }
            }
            // L, Q, D and T types are treated as open types by makeAnswerRules, get no boxes and
            // never get numCodes.
            bool isExcluded = (item[0] == "L" || item[0] == "Q" || item[0] == "D" || item[0] == "T");
            boxes = "";
            labels = evalLabelsFor(vName);
            if (item.Count > 14)  //Q
            {
                // Spaces in image names and timer markup are handled before the html is used
                // anywhere else.
                item[14] = convertSpacesInFileNamesToUnderscores(item[14]);
                item[14] = replaceTimerPart(item[14]);
                // Registers the index here as well, for variables first met outside
                // capturePageBlocks.
                if (!vNameToIndex.ContainsKey(vName))
                {
                    vNameToIndex.Add(vName, item[1]);
                }
                sources = evalSourcesFor(vName);
                response = "N";
                forceAnswer = true;

                if (isHeader)
                {
                    // Header html becomes a js string, e.g. <p class="a"> becomes "<p
                    // class=\"a\">".
                    item[14] = "\"" + findAndReplace(item[14], "\"", "\\\"") + "\"";
                }
                itemZero = item[0];
                // Any name containing GRID is a grid header: response G, no response, numCodes or
                // masking, and only grid answer rules.
                if (vName.IndexOf("GRID") >= 0)
                {
                    response = "G";
                    isGridHeader = true;
                    forceAnswer = false;
                }
                else if (!itemZero.Equals("N"))                //create response for given item
                {
                    // For field 5 D the html moves into field 8, so it is written as okExpr, and
                    // html becomes an empty js string.
                    if (item[5].Equals("D"))
                    {
                        forceAnswer = false;
                        response = item[5];
                        boxes = "";
                        item[8] = item[14];
                        item[14] = "\"\"";
                    }
                    else
                    {
                        response = "Q";
                        forceAnswer = false;
                        if (!isExcluded)
                        {
                            // The box style comes from the variable's AddCheckImg mapping; a
                            // missing mapping or unknown style throws KeyNotFoundException, caught
                            // here as no boxes.
                            if (styleToImageBoxes.Count > 0)
                            {
                                try
                                {
                                    boxes = styleToImageBoxes[vNameToStyleBoxList[vName]];
                                }
                                catch
                                {
                                    boxes = "";
                                }
                            }
                        }
                        item[8] = "";
                    }
                    // e.g. field 5 starting y or Y makes the answer required, unless the variable
                    // is a hidden header.
                    if ((item[5].Substring(0, 1).ToUpper().Equals("Y")) && (!isHeader))
                    {
                        mustAnswer = true;
                    }
                    masking = evalMaskingFor(vName, item[5]);
                }

                length = item[2];
                // The original field 5 has already fed mustAnswer and masking, so it can now be
                // replaced by the response kind.
                item[5] = response;
                answerRules = makeAnswerRules(vName, item, itemZero, mustAnswer, isExcluded);
                rotation = vNameToRotation.ContainsKey(vName) ? vNameToRotation[vName] : "";
                slider = vNameToSliderSpec.ContainsKey(vName) ? vNameToSliderSpec[vName] : "";
                map = vNameToMapSpec.ContainsKey(vName) ? vNameToMapSpec[vName] : "";
                dragDrop = vNameToDragDropSpec.ContainsKey(vName) ? vNameToDragDropSpec[vName] : "";
                extra = extraFeatures.ContainsKey(vName) ? extraFeatures[vName] : "";
                grid = vNameToGridLabel.ContainsKey(vName) ? vNameToGridLabel[vName] : null;
                initialValue = vNameToInitialValue.ContainsKey(vName) ? vNameToInitialValue[vName] : "";
                raw = vNameToRaw.ContainsKey(vName) ? vNameToRaw[vName] : "";

            }

            // Names with EGRID after the first character get only vName and field 0 as html,
            // skipping every other property.
            if (vName.IndexOf("EGRID") > 0)
            {
                progLine = string.Format("questionnaire.addVariable({{ vName: \"{0}\", html: {1} }});",
                    vName,
                    item[0]
                );
            }
            else
            {
                progLine = string.Format("questionnaire.addVariable({{ index: {2}, name: {12}, vName: \"{0}\", type: \"{6}\"",
                     vName,
                     item[0],
                     item[1],
                     item[2],
                     item[3],
                     item[4],
                     item[5],
                     item[6],
                     item[7],
                     item[8],
                     item[9],
                     item[10],
                     item[11],
                     item[12],
                     item[13],
                     item[14]
                 );
                if (!isGridHeader) //header row for EGRID
                {
                    itemZero = item[0];
                    // C, and O with a slider, become S; other O become M; other letters pass
                    // through, e.g. M stays M.
                    if (itemZero.Equals("C") || (itemZero.Equals("O") && slider.Length > 0))
                    {
                        itemZero = "S";
                    }
                    else if (itemZero.Equals("O"))
                    {
                        itemZero = "M";
                    }
                    progLine += string.Format(", response: \"{0}\"", itemZero);
                }

                if (isHeader)
                {
                    progLine += ", hidden: " + hidden;
                }
                if (header.Equals(vName))
                {
                    progLine += ", isHeader: true";
                }
                if (initialValue.Length > 0)
                {
                    progLine += ", " + initialValue;
                }
                if (rotation.Length > 0)
                {
                    progLine += ", rotation: " + changeLInsertToV(rotation);
                }
                if (!isGridHeader)
                {
                    // numCodes needs forceAnswer cleared, so N types and short field lists never
                    // get it.
                    if (!forceAnswer && !isExcluded && length.Length > 0)
                    {
                        progLine += ", numCodes: " + length;
                    }

                    if (item[3].Length > 0)
                    {
                        progLine += ", naExpr: \"" + item[3] + "\"";
                    }

                    if (item[8].Length > 0)
                    {
                        progLine += ", okExpr: \"" + item[8] + "\"";
                    }
                    // makeParadataBlock also removes the SYS_VARS entry, which keeps the leftover
                    // loop in writeJsSpecs from writing this variable again.
                    progLine += makeParadataBlock(vName);

                    if (answerRules.Length > 0)
                    {
                        progLine += ", answerRules: " + answerRules;
                    }
                    if (sources.Length > 0)
                    {
                        progLine += ", sources: " + sources;
                    }
                    if (labels.Length > 0)
                    {
                        progLine += ", labels: " + labels;
                    }
                    if (boxes.Length > 0)
                    {
                        progLine += ", boxes: " + boxes;
                    }
                    if (masking.Length > 0)
                    {
                        progLine += ", masking: " + masking;
                    }
                }
                else
                {
                    string gridAnswerRules = makeGridAnswerRules(vName);
                    if (gridAnswerRules.Length > 0)
                    {
                        progLine += ", answerRules: " + gridAnswerRules;
                    }
                }
                if (vNameToGeolocation.ContainsKey(vName) && vNameToGeolocation[vName].Length > 0)
                {
                    progLine += ", " + vNameToGeolocation[vName];
                }
                // html is written after the core properties, with L inserts converted.
                if (item[14].Length > 0)
                {
                    progLine += ", html: " + changeLInsertToV(item[14]);
                }
                if (slider.Length > 0)
                {
                    progLine += ", slider: " + slider;
                }
                if (map.Length > 0)
                {
                    progLine += ", map: " + map;
                }
                if (dragDrop.Length > 0)
                {
                    progLine += ", dragDrop: " + dragDrop;
                }
                if (extra.Length > 0)
                {
                    progLine += extra;
                }
                if (!string.IsNullOrEmpty(grid))
                {
                    // The grid label is wrapped in single quotes after insert conversion.
                    progLine += string.Format(", gridLabel: '{0}'", changeLInsertToV(grid));
                }
                if (raw.Length > 0)
                {
                    progLine += ", raw: " + raw;
                }
                progLine += " });";
            }
            return progLine;
        }

        // v2.0
        private string makeAnswerRules(string vName, List<string> item, string response, bool mustAnswer, bool isOpen)
        {
            string expr = "";
            string answerRules = "";
            string options = "";
            string exclusives = "";
            string pattern = "";
            if (mustAnswer)
            {
                answerRules = "mustAnswer: true";
            }
            if (isOpen)
            {
                // For type Q the length field is length:decimals, e.g. 8:2 gives length: 8,
                // decimals: 2; other open types use the field whole.
                var lenSplit = item[2].IndexOf(":");
                if (response.Equals("Q"))
                {
                    options = "length: " + item[2].Substring(0, lenSplit);
                    options += ", decimals: " + item[2].Substring(lenSplit + 1);
                }
                else
                {
                    options = "length: " + item[2];
                }
                if (item[4].Length > 0)
                {
                    // The initial value is quoted; the pattern below is written bare.
                    options += ", value: \"" + item[4] + "\"";
                }
                if (answerRules.Length > 0)
                {
                    answerRules += ", ";
                }
                answerRules += options;
                if (item[10].Length > 0)
                {
                    pattern = item[10];
                    if (answerRules.Length > 0)
                    {
                        answerRules += ", ";
                    }
                    answerRules += "pattern: " + pattern;
                }
            }
            else
            {
                // Only M types read field 4 as min:max. e.g. 2:5 gives numReplies: {min: 2, max:
                // 5}, 1:3 drops the min of 1 and gives {max: 3}, 3 gives {min: 3}, and 1 alone
                // gives nothing.
                if (item[4].Length > 0 && item[0].Equals("M"))
                {
                    var numReplies = item[4].Split(':').ToList();
                    if (numReplies.Count > 0)
                    {
                        if (numReplies[0].Equals("1"))
                        {
                            if (numReplies.Count > 1 && numReplies[1].Equals("1"))
                            {
                                // do nothing - same as default
                            }
                            else
                            {
                                numReplies[0] = "";
                            }
                        }
                        if (!(mustAnswer && numReplies.Count == 1 && numReplies[0].Equals("1")))
                        {
                            if (numReplies[0].Length > 0 || (numReplies.Count > 1 && numReplies[1].Length > 0))
                            {
                                expr = "";
                                if (numReplies[0].Length > 0)
                                {
                                    expr = "min: " + numReplies[0];
                                }
                                if (numReplies.Count > 1 && numReplies[1].Length > 0)
                                {
                                    if (expr.Length > 0)
                                    {
                                        expr += ", ";
                                    }
                                    expr += "max: " + numReplies[1];
                                }
                                if (answerRules.Length > 0)
                                {
                                    answerRules += ", ";
                                }
                                answerRules = answerRules + "numReplies: {" + expr + "}";
                            }
                        }
                    }
                }
                // Exclusive codes come from the snapVariable line discovered in open.
                exclusives = evalExclusivesFor(vName);
                if (exclusives.Length > 0)
                {
                    if (answerRules.Length > 0)
                    {
                        answerRules += ", ";
                    }
                    answerRules = answerRules + "exclusive: " + exclusives;
                }

            }
            if (answerRules.Length > 0)
            {
                answerRules = "{" + answerRules + "}";
            }
            return answerRules;
        }

        /// <summary>
        /// The only grid rule is ratingCheck, for grid names recorded from rc_initRatingCheck;
        /// returns {ratingCheck: true} or an empty string.
        /// </summary>
        private string makeGridAnswerRules(string vGridName)
        {
            string rule = "";
            if (ratingChecks.Contains(vGridName))
            {
                if (rule.Length > 0)
                {
                    rule += ", ";
                }
                rule += "ratingCheck: true";
            }
            if (rule.Length > 0)
            {
                rule = "{" + rule + "}";
            }
            return rule;
        }

        private string addTo(string result, string toAdd)
        {
            if (result[result.Length - 1] != '{')
            {
                result += ",";
            }
            result += " " + toAdd;
            return result;
        }

        /// <summary>
        /// Cuts from the first sntimer span (not at position 0) through the end of the following
        /// &lt;/script&gt;; when that timer is shown, a &lt;&lt;name,n&gt;&gt; insert for its
        /// variable takes its place.
        /// </summary>
        private string replaceTimerPart(string html)
        {
            int posLink = html.IndexOf("<span id='sntimer");
            if (posLink > 0)
            {
                int posClose = html.Substring(posLink).IndexOf("'>");
                // Skips the 10 characters of <span id=' so the name runs to the closing quote,
                // e.g. <span id='sntimer1'> gives sntimer1, then quoted to match the stored timer
                // id.
                string timerName = html.Substring(posLink + 10, posClose - 10);
                string quotedTimerName = string.Format("'{0}'", timerName);

                int posEndTimer = html.Substring(posLink).IndexOf("</script>");
                PageTimerInfo info = pageTimers.Where(n => n.Value.timerID == quotedTimerName).SingleOrDefault().Value;
                if (info == null || (info != null && !info.showTimer))
                {
                    // + 9 is the length of </script>, so the cut ends right after that tag.
                    html = html.Substring(0, posLink) + html.Substring(posLink + posEndTimer + 9);
                }
                else
                {
                    html = html.Substring(0, posLink) + "<<" + info.vNameID + ",n>>" + html.Substring(posLink + posEndTimer + 9);
                }
            }
            return html;
        }

        /// <summary>
        /// For each &lt;&lt;i&gt;&gt; insert the file name runs to the nearest following quote of
        /// either kind; with local code, spaces become underscores, e.g. &lt;&lt;i&gt;&gt;my
        /// pic.png' becomes &lt;&lt;i&gt;&gt;my_pic.png'. An insert with no quote after it throws.
        /// </summary>
        private string convertSpacesInFileNamesToUnderscores(string html)
        {
            string htmlNew = html;
            int startIndex = 0;
            while ((startIndex = htmlNew.IndexOf("<<i>>", startIndex)) >= 0)
            {
                startIndex += 5;
                int closingIndex = htmlNew.IndexOf("'", startIndex);
                int closingIndex2 = htmlNew.IndexOf('"', startIndex);
                if (closingIndex < 0 && closingIndex2 < 0)
                {
                    throw new Exception("No filename found after <<i>>");
                }
                // Takes the nearer of the two quotes, ignoring whichever was not found (-1).
                int firstClosingIndex = closingIndex < 0
                    ? closingIndex2 : closingIndex2 < 0
                    ? closingIndex : closingIndex < closingIndex2
                    ? closingIndex : closingIndex2;
                string fileName = htmlNew.Substring(startIndex, firstClosingIndex - startIndex);
                if (mLocalCode && fileName.IndexOf(' ') >= 0)
                {
                    fileName = fileName.Replace(' ', '_');
                    // The new name has the same length, so startIndex stays valid for the next
                    // search.
                    htmlNew = htmlNew.Remove(startIndex, fileName.Length).Insert(startIndex, fileName);
                }
            }
            return htmlNew;
        }

        private string removeIdReferences(string html, string Id, int numCodes)
        {
            string htmlNew = html;
            htmlNew = findAndReplace(htmlNew, "id=\\\"" + Id + "\\\"", "");
            htmlNew = findAndReplace(htmlNew, "id=\\\"" + Id + "_SPACER\\\"", "");
            for (int i = 0; i < numCodes; i++)
            {
                htmlNew = findAndReplace(htmlNew, "id=\\\"" + Id + "_" + i + "\\\"", "");
            }
            return htmlNew;
        }

        /// <summary>
        /// Replaces every occurrence, resuming after each inserted replacement so text inside it is
        /// not matched again; e.g. replacing " with \" in a"b gives a\"b and stops.
        /// </summary>
        private string findAndReplace(string target, string find, string replace)
        {
            for (int index = -replace.Length; (index = target.IndexOf(find, index + replace.Length)) >= 0;
                target = target.Substring(0, index) + replace + target.Substring(index + find.Length))
            {
                ;
            }
            return target;
        }

        // v2.0
        private bool isVariable(string vName)
        {
            bool result = false;
            if (vNameIsVariable.ContainsKey(vName))
            {
                if (vNameIsVariable[vName])
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Stores the fields after '=' for each SYS_VARS line, overwriting repeats, and takes field
        /// 1 as the index. A field 14 ending in '&gt;' is cleared and its text without the '&gt;'
        /// appended, as field 15 when the line has exactly 15 fields; makeParadataBlock reads field
        /// 15 as the paradata id.
        /// </summary>
        private void discoverParadata(string line)
        {
            List<string> item;
            string vName;
            int pos = line.IndexOf('=');
            if (pos > 0)
            {
                vName = line.Substring(0, pos);
                vNameToParadata[vName] = line.Substring(pos + 1).Split(',').ToList();
                vNameToIndex[vName] = vNameToParadata[vName][1];

                //v2.0
                item = vNameToParadata[vName];
                string html = item[14];
                if (html.Substring(html.Length - 1).Equals(">"))
                {
                    html = html.Substring(0, html.Length - 1);
                    item[14] = "";
                    item.Add(html);
                }
            }
        }

        // v2.0
        private void discoverMetadata(string line)
        {
            int pos = line.IndexOf('=');
            if (pos > 0)
            {
                string name = line.Substring(0, pos);
                metadataList[name] = line.Substring(pos + 1);
            }
        }

        // v2.0
        private string getMetadata()
        {
            string metadata = "";
            foreach (KeyValuePair<string, string> entry in metadataList)
            {
                if (metadata.Length > 0)
                {
                    metadata += ", ";
                }
                metadata += "\"" + entry.Key + "\": " + entry.Value;
            }
            metadata = "{" + metadata + "}";
            return metadata;
        }

        /// <summary>
        /// The value is quoted as a js string; the rawver entry also goes into setOptions, where a
        /// repeat would make Add throw.
        /// </summary>
        private void discoverRaw(string line)
        {
            int pos = line.IndexOf('=');
            if (pos > 0)
            {
                string vName = line.Substring(0, pos);
                vNameToRaw[vName] = "\"" + line.Substring(pos + 1) + "\"";
                if (vName.Equals("rawver"))
                {
                    questionnaireOptions.Add(vName, vNameToRaw[vName]);
                }
            }
        }

        /// <summary>
        /// Parses SnapCaptureLocation('V3',50,10000): the first argument without its closing quote
        /// is the name, the second accuracy and the third timeout, giving paradata with
        /// timeout:10000, accuracy:50. Returns the line commented out.
        /// </summary>
        private string discoverGeolocationOptions(string line)
        {
            string searchTerm = "SnapCaptureLocation('";
            string html = line.Substring(line.IndexOf(searchTerm) + searchTerm.Length);
            html = html.Substring(0, html.IndexOf(')'));
            List<string> item = html.Split(',').ToList();
            vNameToGeolocation[item[0].Substring(0, item[0].Length - 1)] = "paradata: {id: \"ID.location\", options: {timeout:" + item[2] + ", accuracy:" + item[1] + "}}";
            return "//" + line;
        }
        /// <summary>
        /// Adds value from field 9 when not empty and the paradata id from field 15, then drops the
        /// entry. A name without SYS_VARS data gives an empty string; a list too short for field 15
        /// stops before removal but returns the value part already built.
        /// </summary>
        private string makeParadataBlock(string vName)
        {
            string paraData = "";
            try
            {
                if (vNameToParadata[vName][9].Length > 0)
                {
                    paraData += string.Format(", value: {0}", vNameToParadata[vName][9]);
                }
                paraData = paraData + ", paradata: {" + string.Format("id: {0}", vNameToParadata[vName][15]) + "}";
                vNameToParadata.Remove(vName);
            }
            catch
            {
                ;
            }
            return paraData;
        }

        // v 2.0
        private void discoverExclusives(string line)
        {
            string searchTerm = "new Array(";
            string result = "";
            int start = line.IndexOf(searchTerm);
            if (start > 0)
            {
                start = start + searchTerm.Length;
                int length = line.Substring(start).IndexOf(")");
                result = line.Substring(start, length);
                result = "[" + findAndReplace(result, "\"", "") + "]";

                searchTerm = "new snapVariable(\"";
                start = line.IndexOf(searchTerm) + searchTerm.Length;
                string vName = line.Substring(start);
                length = line.Substring(start).IndexOf("\"");
                vName = line.Substring(start, length);
                vNameToExclusives.Add(vName, result);
            }
        }

        // v 2.0
        private string evalExclusivesFor(string vName)
        {
            string result = "";
            if (vNameToExclusives.ContainsKey(vName))
            {
                result = vNameToExclusives[vName];
            }
            return result;
        }

        // v2.0
        private void discoverSources(string line)    //v2.0
                                                     // dependents['V1_1']=new Array("V1_2","V1_3",...);
        {
            int posSource = line.IndexOf("dependents['V");
            int posClose = line.IndexOf("']=new Array(\"V");
            if (posSource >= 0 && posClose > posSource)
            {
                // 12 is the length of dependents[' so the source name starts at its V.
                string sourceName = line.Substring(posSource + 12, posClose - posSource - 12);
                // 14 is the length of ']=new Array(" so the first dependent name starts here.
                posSource = posClose + 14;
                while ((posClose = line.IndexOf('"', posSource)) > 0)
                {
                    string destName = line.Substring(posSource, posClose - posSource);
                    if (!vNameToSources.ContainsKey(destName))
                    {
                        try
                        {
                            vNameToSources.Add(destName, new HashSet<string>());
                        }
                        catch (ArgumentException)
                        { }
                    }
                    vNameToSources[destName].Add(sourceName);
                    // + 3 steps over the closing quote, comma and next opening quote, so names are
                    // expected to be separated by "," with no spaces.
                    posSource = posClose + 3;
                }
            }
        }

        // v2.0
        private string evalSourcesFor(string vName) //used for dependents flag: the sources indexes
        {
            string result = "";
            try
            {
                HashSet<string> sources = vNameToSources[vName];
                foreach (string source in sources)
                {
                    if (vNameToIndex.ContainsKey(source))
                    {
                        if (result.Length > 0)
                        {
                            result += ",";
                        }
                        result += vNameToIndex[source];
                    }
                }
                result = "[" + result + "]";
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Splits at the first '=' only; lines without a name before '=' are ignored and a repeated
        /// name throws.
        /// </summary>
        private void readSettingLine(string line, Dictionary<string, string> dictionary)
        {
            int pos = line.IndexOf('=');
            if (pos > 0)
            {
                string vName = line.Substring(0, pos);
                dictionary.Add(vName, line.Substring(pos + 1));
            }
        }

        private void readTextSub(string line)
        {
            int pos = line.IndexOf('=');
            if (pos > 0)
            {
                string vName = line.Substring(0, pos);
                string labels = line.Substring(line.IndexOf(",") + 1);

                //optimization
                foreach (KeyValuePair<string, string> entry in vNameToTextSub)
                {
                    if (entry.Value.Equals(labels))
                    {
                        labels = "@" + entry.Key;
                        break;
                    }
                }
                vNameToTextSub.Add(vName, labels);
            }
        }

        // v2.0
        private string changeLInsertToV(string line)
        {
            for (int start = line.IndexOf("<<L:"); start >= 0; start = line.IndexOf("<<L:"))
            {
                int close = line.IndexOf(">>", start);
                if (close > 0)
                {
                    line = line.Substring(0, start + 2) + line.Substring(start + 4, close - start - 4) + ",n" + line.Substring(close);
                }
                else
                {
                    // No ">>" follows, so no later "<<L:" can close either.
                    break;
                }
            }
            line = changeVInsertRedirection(line);
            return line;
        }

        // v2.0
        private string changeVInsertRedirection(string line)
        {
            for (int start = line.IndexOf("<<V"); start >= 0; start = line.IndexOf("<<V", start + 1))
            {
                int close = line.IndexOf(">>", start);
                if (close > 0)
                {
                    string vName = line.Substring(start + 2, close - start - 4);
                    try
                    {
                        if (!isVariable(vName))
                        {
                            string labels = vNameToTextSub[vName];
                            if (labels.IndexOf("@") == 0)
                            {
                                string redirVName = labels.Substring(1);
                                // Only text-sub entries stored as "@name" pointers are redirected.
                                // Every "<<" + vName + "," insert in the line is switched to the
                                // target; longer names that begin with the same text are not.
                                line = line.Replace("<<" + vName + ",", "<<" + redirVName + ",");
                            }
                        }
                    }
                    catch { }
                }
            }
            return line;
        }

        // v 2.0
        private string resolveLabels(string labels)
        {
            int pos;
            string pointerVName = null;
            if (labels.Length > 0)
            {
                pos = labels.IndexOf("@");
                //language redirections
                if (pos == 0)
                {
                    pointerVName = labels.Substring(1);
                    try
                    {
                        labels = vNameToTextSub[pointerVName];
                    }
                    catch
                    {

                    }
                }
            }
            return labels;

        }

        /// <summary>
        /// The list position is the message number: a MESSAGE line #2=... picks the mustAnswer
        /// entry. Each entry names the target object, whether to make a named message or assign it,
        /// and an optional name.
        /// </summary>
        private void initMessages()
        {
            messageProfileList = new List<string>();
            messageProfileList.Add("snap.data.na, assign");
            messageProfileList.Add("snap.data.nr, assign");
            messageProfileList.Add("snap.data.error, make, mustAnswer");
            messageProfileList.Add("snap.data.error, make, unknown");
            messageProfileList.Add("snap.data.error.badResponseCount, assign, betweenMinMax");
            messageProfileList.Add("snap.data.error.badResponseCount, assign, atLeastOne");
            messageProfileList.Add("snap.data.error.badResponseCount, assign, atLeastMin");
            messageProfileList.Add("snap.data.error.badResponseCount, assign, atMostOne");
            messageProfileList.Add("snap.data.error.badResponseCount, assign, atMostMax");
            messageProfileList.Add("snap.data.error.badResponseCount, assign, exactlyOne");
            messageProfileList.Add("snap.data.error.badResponseCount, assign, exactlyNum");
            messageProfileList.Add("snap.data.error, make, badNumber");
            messageProfileList.Add("snap.data.error, make, badDate");
            messageProfileList.Add("snap.data.error, make, badTime");
            messageProfileList.Add("snap.data.error, make, badResponse");
            messageProfileList.Add("snap.data.error, make, andJoinWord");
            messageProfileList.Add("snap.data.error, make, badPattern");
            messageProfileList.Add("snap.data.error, make, badRatingCheck");
            messageList = new Dictionary<int, string>();
        }

        // v 2.0
        private void readMessageLine(string line)
        {
            int pos = line.IndexOf('=');
            if (pos > 0)
            {
                // Keyed by arrival order, so writeMessages can walk numbers 0 to Count - 1.
                messageList.Add(messageList.Count, line);
            }
        }
        /// <summary>
        /// The digits after the first character of the name pick the profile and the text after the
        /// first comma is the message: #2=EF,"Please answer" gives snap.data.error.make({ name:
        /// "mustAnswer", message: "Please answer" }); and #0=EF,"N/A" gives
        /// snap.data.na.assign("N/A");.
        /// </summary>
        private void writeMessages()
        {
            List<string> tokens;
            List<string> fields;
            int index;
            string code;
            string msgInsert;


            for (int i = 0; i < messageList.Count; i++)
            {
                tokens = messageList[i].Split(new[] { '=' }, 2).ToList();//  #0=EF,"E101",This is a valid entry!
                index = int.Parse(tokens[0].Substring(1));  // get index of message type in list above
                msgInsert = tokens[1].Substring(tokens[1].IndexOf(',') + 1);  //rem EF
                code = string.Empty;

                // Several quoted parts become an array, e.g. "a","b" gives ["a","b"].
                if (msgInsert.IndexOf("\",\"") > 0)   //deal with errors unknown and bad responses
                {
                    msgInsert = "[" + msgInsert + "]";
                }
                // Numbers outside the profile list are ignored; text that is not a number makes
                // int.Parse throw.
                if (0 <= index && index < messageProfileList.Count)
                {
                    fields = messageProfileList[index].Split(',').ToList(); // cases for line above 0) snap.data.na, assign
                    for (int j = 0; j < fields.Count; j++)
                    {
                        fields[j] = fields[j].Trim();
                    }
                    if (fields[1].Equals("make"))
                    {
                        code = string.Format("{0}.{1}({{ name: \"{2}\", message: {3} }});",
                            fields[0],
                            fields[1],
                            fields[2],
                            msgInsert
                        );
                    }
                    else if (fields[1].Equals("assign"))
                    {
                        if (fields.Count == 2)
                        {
                            code = string.Format("{0}.{1}({2});",
                            fields[0],
                            fields[1],
                            msgInsert   // part after comma in file
                            );
                        }
                        else if (fields.Count == 3)
                        {
                            code = string.Format("{0}.{1}({{ {2}: {3} }});",
                            fields[0],
                            fields[1],
                            fields[2],
                            msgInsert
                        );
                        }
                    }
                    if (code.Length > 0)
                    {
                        fileOut.Add("\t\t\t" + code);
                    }
                }
            }
        }

        /**
         * Generate mask information from the MASK_START/MASK_END section.
         * @param vName
         * @param expr Mask expression starting with type indicator followed by the actual mask parameters
         * @return JSON or empty string, e.g., { type: 'C', expr: '..', numCodes: 0, ... }
         */
        private string evalMaskingFor(string vName, string expr)
        {
            string masking = "";
            string autoAnswer = "false";
            string labels = "\"\"";
            string response = "C";

            {
                string maskPar;
                List<string> tokens;
                string options, numCodes, numCols, codeHTML;
                int ixLast;

                try
                {
                    if (vNameToMasking.ContainsKey(vName))
                    {
                        maskPar = vNameToMasking[vName];
                        // Mask settings are numCodes, numCols and options followed by code html,
                        // split keeping quoted commas; codeHTML is everything from the first
                        // occurrence of the fourth token.
                        tokens = SplitStringWithQuotes(maskPar, ',');
                        numCodes = tokens[0];
                        numCols = tokens[1];
                        options = tokens[2];
                        codeHTML = maskPar.Substring(maskPar.IndexOf(tokens[3]));
                        if (codeHTML.IndexOf("\"<option value") == 0)  // This happens with numeric mask
                        {
                            response = "D";
                            labels = "\"\"";
                        }
                        else if (tokens.Count < int.Parse(numCodes) + 4)
                        {
                            labels = "\"\"";
                        }
                        else
                        {
                            // The last quoted item is the blank label, e.g. "<a>","<b>","--"
                            // splits into codeHTML "<a>","<b>" and labels "--".
                            ixLast = codeHTML.LastIndexOf("\",\"");
                            labels = codeHTML.Substring(ixLast + 2);
                            codeHTML = codeHTML.Substring(0, ixLast + 1);
                        }

                        // Only a lowercase n or y turns on autoAns, while mustAnswer in
                        // makeVariable accepts either case; the first character is dropped
                        // afterwards, e.g. yA1 gives expr A1.
                        if (expr.Substring(0, 1) == "n" || expr.Substring(0, 1) == "y")
                        {
                            autoAnswer = "true";
                        }

                        expr = expr.Substring(1);
                        codeHTML = changeLInsertToV(codeHTML);
                        labels = changeLInsertToV(labels);
                        masking = string.Format("{{ type: \"{0}\", expr: \"{1}\", autoAns: {2}, numCodes: {3}, numCols: {4}, options: \"{5}\", codeHTML: [{6}], codeBlankHTML: {7} }}",
                            response,
                            expr,
                            autoAnswer,
                            numCodes,
                            numCols,
                            options,
                            codeHTML,
                            labels

                        );
                    }
                    else if (expr.Length > 1)
                    {
                        // Without a MASK entry, any expression longer than one character still
                        // gives a short mask, e.g. nX gives { expr: "X", autoAns: true }.
                        if (expr.Substring(0, 1) == "n" || expr.Substring(0, 1) == "y")
                        {
                            autoAnswer = "true";
                        }

                        expr = expr.Substring(1);
                        masking = string.Format("{{ expr: \"{0}\", autoAns: {1} }}",
                            expr,
                            autoAnswer
                        );
                    }
                }
                catch (Exception e)
                {
                    // A malformed mask is logged and the variable is written without masking.
                    log("Mask for " + vName + " not written: " + e.Message);
                }
            }
            return masking.Length > 0 ? masking : "";
        }

        /**
         * Generate answer labels for single coded variables that come from the TEXT_SUB section.
         * @param vName
         * @return JSON spec text, or empty string
         */
        private string evalLabelsFor(string vName)
        {
            string redirLabels;
            string resolvLabels;
            string result = "";

            try
            {
                // A variable with no text subs throws KeyNotFoundException here and gets no
                // labels.
                redirLabels = vNameToTextSub[vName];
                resolvLabels = resolveLabels(redirLabels);
                resolvLabels = changeLInsertToV(resolvLabels);
                result = "[" + resolvLabels + "]";
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Each ROTATION line is name=settings; names containing 'l' are label lines read by
        /// discoverCodeRotationsFor. Settings split at the first comma; a first part with c is a
        /// code rotation, and one with g a grid rotation keyed under name + GRID.
        /// </summary>
        private void discoverRotations(int start, int end)
        {
            string[] item;
            List<string> settingsList;
            int posClose;
            for (int i = start; i <= end; i++)
            {
                item = fileIn[i].Split('=');
                if (item.Length == 2)
                {
                    if (item[0].IndexOf('l') < 0)
                    {
                        {
                            posClose = item[1].IndexOf(',');
                            settingsList = new List<string>();
                            if (posClose > -1)
                            {
                                settingsList.Add(item[1].Substring(0, posClose));
                                settingsList.Add(item[1].Substring(posClose + 1));
                            }
                            else
                            {
                                settingsList.Add(item[1]);
                            }
                        }
                        if (settingsList[0].IndexOf('c') >= 0)
                        {
                            discoverCodeRotationsFor(start, end, item[0], settingsList);
                        }
                        else if (settingsList[0].IndexOf('g') >= 0)
                        {
                            vNameToRotation[item[0] + "GRID"] = interpretRotationsFor("grid", settingsList, "", "");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Scans the whole section for names containing name + 'l' (labels) or name + 'g' (gotos);
        /// the last match of each wins, and a rotation is stored only if at least one was found.
        /// </summary>
        private void discoverCodeRotationsFor(int start, int end, string vNum, List<string> settingsList)
        {
            int pos = -1;
            string cNum = vNum + 'l';
            string gNum = vNum + 'g';
            string labels = "";
            string gotos = "";
            bool isSpecial = false;
            string[] item = new string[2];
            for (int i = start; i <= end; i++)
            {
                pos = fileIn[i].IndexOf('=');
                if (pos > 0)
                {
                    item[0] = fileIn[i].Substring(0, pos);
                    item[1] = fileIn[i].Substring(pos + 1);
                    if (item[0].IndexOf(cNum) >= 0)
                    {
                        isSpecial = true;
                        labels = item[1];
                    }
                    if (item[0].IndexOf(gNum) >= 0)
                    {
                        isSpecial = true;
                        gotos = item[1];
                    }
                }
            }
            if (isSpecial)
            {
                vNameToRotation[vNum] = interpretRotationsFor("code", settingsList, labels, gotos);
            }
        }
        /// <summary>
        /// The second character of the first setting is the method and the rest the size, e.g. cr3
        /// gives { type: 'code', method: 'r', size: 3 }; with an ex: setting the type gains Exclude
        /// and exclude replaces size. Labels and gotos keep only the text from their first quote.
        /// </summary>
        private string interpretRotationsFor(string type, List<string> settingsList, string labels, string gotos)
        {
            string rotations = "";

            char method = settingsList[0][1];
            string size = settingsList[0].Substring(2);
            string exclusions = getRotationExcludeSetting(settingsList);

            if (string.IsNullOrEmpty(exclusions))
            {
                rotations = "{ type: '" + type + "', method: '" + method + "', size: " + size;
            }
            else
            {
                rotations = "{ type: '" + type + "Exclude', method: '" + method + "', exclude: " + exclusions;
            }

            if (!string.IsNullOrEmpty(labels))
            {
                labels = labels.Substring(labels.IndexOf('"'));
                rotations += ", labels: [" + labels + "]";
            }
            if (!string.IsNullOrEmpty(gotos))
            {
                gotos = gotos.Substring(gotos.IndexOf('"'));
                rotations += ", gotos: [" + gotos + "]";
            }
            rotations += " }";

            return rotations;
        }

        /// <summary>
        /// Takes the text after ex: in a setting after the first, quotes removed; a later match
        /// replaces an earlier one.
        /// </summary>
        private string getRotationExcludeSetting(List<string> settingsList)
        {
            string setting = "";
            if (settingsList.Count > 1)
            {
                for (int i = 1; i < settingsList.Count; ++i)
                {
                    int excludeStart = settingsList[i].IndexOf("ex:");
                    if (excludeStart > -1)
                    {
                        setting = settingsList[i].Substring(excludeStart + 3).Replace("\"", "");
                    }
                }
            }

            return setting;
        }


        /// <summary>
        /// Quota data lines need at least two characters before '='. For the example below, uuid
        /// becomes the braces-free lower-case id, vName V4, message "Quota already full" and url 0;
        /// the second token is not read, and message and url stay as written, quotes included.
        /// </summary>
        private void readQuotaLine(string line, ref int rQuotasVersion)
        {
            int pos = line.IndexOf("=");
            string quotaData;
            string uuid, vName, message, url;
            if (pos > 1)
            {
                string name = line.Substring(0, pos);
                if (name == "version")
                {
                    // Found the version number.  This affects how we interpret subsequent quota lines.
                    int versionNum = -1;
                    if (int.TryParse(line.Substring(pos + 1), out versionNum))
                    {
                        rQuotasVersion = versionNum;
                        return;
                    }
                }
                else if (rQuotasVersion == 2)
                {
                    // This line contains quota data e.g. {bb4f0f86-57b8-8ea2-b7bb-8178e160d04b}=V4,8,"Quota already full",0
                    hasQuotas = true;
                    // Braces are removed and the id lower-cased.
                    uuid = Regex.Replace(name.ToLower(), "\\{|}", "");
                    List<string> tokens = SplitStringWithQuotes(line.Substring(pos + 1), ',');
                    vName = tokens[0];
                    message = tokens[2];
                    if (message.IndexOf("<<") >= 0)
                    {
                        message /* labels */ = changeLInsertToV(message);
                    }
                    url = tokens[3];
                    if (url.IndexOf("<<") >= 0)
                    {
                        url = changeLInsertToV(url);
                    }
                    quotaData = "{ uuid: \"" + uuid + "\", vName: \"" + vName + "\", message: " + message + ", url: " + url + " }";

                    if (!vNameToQuotas.ContainsKey(vName))
                    {
                        try
                        {
                            vNameToQuotas.Add(vName, new List<string>());
                        }
                        catch (ArgumentException)
                        { }
                    }
                    vNameToQuotas[vName].Add(quotaData);
                }
            }
        }

        /**
         * Search for and capture information for image boxes and mercuries
         */
        private void captureBoxes()
        {
            bool done = false;
            int lineNumber;
            for (lineNumber = 0; !done && lineNumber < fileIn.Count; ++lineNumber)
            {
                // Lines containing function are skipped, so only calls register box styles and
                // variable mappings.
                if (fileIn[lineNumber].IndexOf("snapRegCheck(") >= 0 && fileIn[lineNumber].IndexOf("function") < 0)
                {
                    setBoxesFrom(fileIn[lineNumber]);
                }
                else if (fileIn[lineNumber].IndexOf("AddCheckImg(") >= 0 && fileIn[lineNumber].IndexOf("function") < 0)
                {
                    setBoxIndexForVar(fileIn[lineNumber]);
                }
            }
        }

        /**
         * Capture box spec from a snapRegCheck call
         * @param line has format of snapRegisterCheck("fixedbox", ["<<i>>box_5.png", "<<i>>box_spc2.png", "<<i>>box_t5.png"], -12, 0, 5);
         */
        private void setBoxesFrom(string line)
        {
            int start = line.IndexOf('(') + 1;
            int count = line.IndexOf(',', start) - start;
            // start is position of name in quotes; count is length of name +2 for quotes
            string boxName = line.Substring(start, count);
            // A later call with the same name replaces the earlier spec.
            styleToImageBoxes[boxName] = getBoxesFrom(line);
        }

        /**
         * Picks up the  UP, DOWN, NA position values after the second comma on the line
         * @param line
         * @return UP, DOWN, NA as an array spec w/o box name EX: [<<i>>check2_sp2.gif',<<i>>check2_sp3.gif',<<i>>check2_sp1.gif]
         */
        private string getBoxesFrom(string line)
        {
            // Format of the line is snapRegisterCheck("name",['box1','box2','box3'], a, b, c);
            string boxes;
            // Takes the text between the second and third commas, then the text between the first
            // and second, joins them in that order in brackets, and strips every <<i>>.
            int boxesStart = line.IndexOf(',') + 1;
            int boxNumStart = line.IndexOf(',', boxesStart) + 1;
            int boxNumEnd = line.IndexOf(',', boxNumStart);
            boxes = "[" + line.Substring(boxNumStart, boxNumEnd - boxNumStart)
                + "," + line.Substring(boxesStart, boxNumStart - boxesStart - 1) + "]";
            boxes = findAndReplace(boxes, "<<i>>", "");
            return boxes;
        }

        /**
         * Search for the style of handler there is for a variable
         * @param line has format of ay("V4", live.boxes);
         */
        private void setBoxIndexForVar(string line)
        {
            // Format of the line is ay("V4", live.boxes);
            int start = line.IndexOf('"') + 1;
            int count = line.IndexOf('"', start) - start;
            int pos = line.IndexOf(",") + 2;
            int end = line.IndexOf(")") - pos;
            // e.g. a line with ("V4", live.boxes) maps V4 to live.boxes, which makeVariable then
            // looks up in styleToImageBoxes.
            vNameToStyleBoxList[line.Substring(start, count)] = line.Substring(pos, end);
        }

        /// <summary>
        /// Parses the four arguments after snapInitPageTimer( for the current page: seconds,
        /// variable name, auto next page, show timer. Only the first timer per page is kept, and
        /// calls with another argument count are ignored.
        /// </summary>
        private void getTimerFrom(string line, int pos)
        {
            if (!pageTimers.ContainsKey(currentPageNum))
            {
                int secs;
                string vName;
                bool autoNextPage;
                bool showTimer;
                bool disableButtons = true;

                int posEnd;

                posEnd = line.Substring(pos).IndexOf(")");

                if (pos > 0)
                {
                    string[] tokens; // part relevant to snapLoadPageTimers
                    tokens = line.Substring(pos, posEnd).Split(',');

                    if ((tokens).Count() == 4)
                    {
                        secs = Convert.ToInt32(tokens[0]);    //convert to number
                        vName = tokens[1];  //varName
                        // A 'null' variable leaves the buttons enabled and takes the name from the
                        // sntimer span: skipping <span id= keeps the quotes, e.g. 'sntimer1', the
                        // same form replaceTimerPart matches.
                        if (vName == " 'null'")
                        {
                            disableButtons = false;
                            pos = line.IndexOf("<span id='sntimer");
                            posEnd = line.Substring(pos).IndexOf("'>");
                            vName = line.Substring(pos + 9, posEnd - 8);

                        }
                        autoNextPage = Convert.ToBoolean(tokens[2]);
                        showTimer = Convert.ToBoolean(tokens[3]);
                        pageTimers.Add(currentPageNum, new PageTimerInfo(secs, vName.TrimStart(), autoNextPage, showTimer, disableButtons));
                    }
                }
            }
        }

        /// <summary>
        /// Turns each slider constructor on the line into a spec keyed by its variable name; the
        /// third argument selects which constructor and label array names are searched. After each
        /// slider three lines from lineNumber are blanked and the search continues on the line
        /// three further on, which is blanked at the end.
        /// </summary>
        private void getSliderFrom(string line, int lineNumber, bool obfuscated)
        {
            string slider, vName;
            int sliderNum = 0;
            int searchPos;
            List<string> labelList = getSliderLabels(line, obfuscated);
            string searchTerm = obfuscated ? "new ck(" : "new sliderItem(";
            int searchTermLength = searchTerm.Length;
            sliderNum = 0;
            do
            {
                searchPos = line.IndexOf(searchTerm);
                if (searchPos > 0)
                {
                    int pos2 = line.IndexOf(")", searchPos);
                    string tempLine = line.Substring(searchPos + searchTermLength, pos2 - searchPos - searchTermLength);
                    List<string> item = tempLine.Split(',').ToList();
                    vName = findAndReplace(item[5], "\"", "");
                    // indexes are based on obfuscated property of slider object
                    slider = "minResponse: " + item[0];             // e.g. minResponse: "100",
                    slider += ", maxResponse: " + item[1];          // maxResponse: "300",
                    slider += ", numPoints: " + item[2];            // numPoints: 3,
                    slider += ", useStops: " + item[3];             // useStops: true,
                    slider += ", isVertical: " + item[4];           // isVertical: true,
                    slider += ", vName: " + item[5];                // vName: "V10",
                    slider += ", dFaultValue: " + item[6];          // dFaultValue: "11",
                    slider += ", decPlaces: " + item[7];            // decPlaces: 5,
                    slider += ", scaleStart: " + item[8];           // scaleStart: 5,
                    slider += ", scaleEnd: " + item[9];             // scaleEnd: 5,
                    slider += ", codeDirReverse: " + item[11];      // codeDirReverse: false,
                    slider += ", isQuantity: " + item[12];          // isQuantity: true,
                    slider += ", topOffset: " + item[13];           // topOffset: 10,
                    slider += ", isThermStyle: " + item[15];        // isThermStyle: true,
                    slider += ", mercuryBaseOffset: " + item[16];   // mercuryBaseOffset: 14,
                    slider += ", imgOffset: " + item[17];           // imgOffset: [0, 0, 10],
                    slider += ", defaultHtml: " + item[18];         // defaultHtml: "<img src='<<i>>NA_0_0.jpg' alt=\"Missing Response 1\" title=\"Missing Response 1\">",

                    if (labelList.Count > 0)
                    {
                        // Field 14 ends with a bracketed number, e.g. name[2] gives 2, which picks
                        // label array 2 from getSliderLabels.
                        string indexString = item[14].Substring(0, item[14].Length - 1);
                        indexString = indexString.Substring(indexString.IndexOf("[") + 1);

                        int index = int.Parse(indexString);
                        slider += ", codeLabels: [" + changeLInsertToV(labelList[index]) + "]";
                    }
                    else
                    {
                        slider += ", codeLabels: []";
                    }
                    string newHtml = ", newHtml: \"";
                    int htmlStart = line.IndexOf("\tay(\"");
                    if (htmlStart <= 0)
                    {
                        htmlStart = line.IndexOf("replaceHtmlWithSlider(\"");
                    }
                    // newHtml is the quoted html from the replacement call up to ");fixPng(,
                    // quotes excluded; it stays empty when either marker is missing.
                    if (htmlStart > 0)
                    {
                        htmlStart = line.IndexOf("\"<", htmlStart);
                        if (htmlStart > 0)
                        {
                            int htmlEnd = line.IndexOf("\");fixPng(", htmlStart);
                            if (htmlEnd > 0)
                            {
                                newHtml += line.Substring(htmlStart + 1, htmlEnd - htmlStart - 1);
                            }
                        }
                    }
                    slider += newHtml + "\"";
                    // Ids are renamed to the variable using this slider's position on the line.
                    vNameToSliderSpec[vName] = "{" + patchUpSliderObjectIds(slider, vName, sliderNum) + "}";
                    for (int j = 0; j < 3; ++j)
                    {
                        fileIn[j + lineNumber] = "";
                    }
                    lineNumber += 3;
                    line = fileIn[lineNumber];
                    sliderNum++;
                }
            }
            while (searchPos > 0);
            fileIn[lineNumber] = "";
        }


        /// <summary>
        /// Collects label arrays numbered 0, 1, 2, ... each found after the previous one; an empty
        /// '' assignment counts as an empty list. The first number with neither form ends the
        /// search, so list position matches array number.
        /// </summary>
        private List<string> getSliderLabels(string line, bool obfuscated)
        {
            List<string> labels = new List<string>();
            int index = 0;
            int searchPos = -1;
            int lastSearchPos;
            string format = obfuscated ? "www[{0}]=new Array(" : "cLabels[{0}]=new Array(";
            string searchTerm;
            string emptyFormat = obfuscated ? "www[{0}]='';" : "cLabels[{0}]='';";
            string aLine = "";
            do
            {
                lastSearchPos = searchPos;
                searchTerm = string.Format(format, index);
                searchPos = line.IndexOf(searchTerm, lastSearchPos + 1);
                if (searchPos >= 0)
                {
                    int searchPos2 = line.IndexOf(");", searchPos);
                    if (searchPos2 >= 0)
                    {
                        aLine = line.Substring(searchPos + searchTerm.Length, searchPos2 - searchPos - searchTerm.Length);
                    }
                }
                else
                {
                    searchPos = line.IndexOf(string.Format(emptyFormat, index), lastSearchPos + 1);
                    aLine = "";
                }
                if (searchPos > 0)
                {
                    labels.Add(aLine);
                }
                index++;
            }
            while (searchPos >= 0);
            return labels;
        }


        /// <summary>
        /// Slider n (0-based) owns ids with suffix n + 1, renamed to the variable, e.g. bar_1
        /// becomes bar_V10 for the first slider on V10.
        /// </summary>
        private string patchUpSliderObjectIds(string line, string vName, int sliderNum)
        {
            string numStr = string.Format("{0}", sliderNum + 1);
            line = findAndReplace(line, "id='sliderNR_" + numStr + "'", "id='sliderNR_" + vName + "'");
            line = findAndReplace(line, "id='codelabel_" + numStr + "'", "id='codelabel_" + vName + "'");
            line = findAndReplace(line, "id='barbox_" + numStr + "'", "id='barbox_" + vName + "'");
            line = findAndReplace(line, "id='bar_" + numStr + "'", "id='bar_" + vName + "'");
            line = findAndReplace(line, "id='buttonbox_" + numStr + "'", "id='buttonbox_" + vName + "'");
            line = findAndReplace(line, "id='button_" + numStr + "'", "id='button_" + vName + "'");
            return line;
        }

        /// <summary>
        /// Consumes a fixed layout from the imaps line: two lines skipped, three property lines
        /// turned into fields, two skipped, then one initAreaDiv line per image, each followed by
        /// any imap_hookKeys lines, then two closing lines. Every consumed line is blanked.
        /// </summary>
        private void getMapFrom(string line, int lineNumber)
        {
            string searchTerm;
            int start;
            string vName;
            string map = "";
            int i;
            searchTerm = "var currMap = imaps['";
            start = line.IndexOf(searchTerm) + searchTerm.Length;
            vName = line.Substring(start, line.LastIndexOf("'") - start);
            string initMap = "initAreaDiv(currMap, ";
            string imapHookKeys = "imap_hookKeys(";
            List<string> item = new List<string>();
            for (i = 0; i < 2; i++)
            {
                fileIn[lineNumber] = "";
                lineNumber++;
            }
            map = "{";
            for (i = 0; i < 3; i++)
            {
                // Keeps the text after the first dot; below, e.g. currMap.width = 400; becomes
                // width: 400, .
                map += fileIn[lineNumber].Substring(fileIn[lineNumber].IndexOf(".") + 1);
                fileIn[lineNumber] = "";
                lineNumber++;
            }
            map = findAndReplace(map, " = ", ": ");
            map = findAndReplace(map, ";", ", ");
            fileIn[lineNumber] = "";
            lineNumber++;
            fileIn[lineNumber] = "";
            lineNumber++;
            map += "images: [";
            while (fileIn[lineNumber].IndexOf(initMap) >= 0)
            {
                if (item.Count > 0)
                {
                    map += ", ";
                }
                // e.g. initAreaDiv(currMap, 'a', 10, 20, 'x.png'); gives {id: 'a', left: 10, top:
                // 20, image: 'x.png'}.
                item = fileIn[lineNumber].Substring(fileIn[lineNumber].IndexOf(initMap) + initMap.Length).Split(',').ToList();
                map = map + "{id: " + item[0];
                map = map + ", left:" + item[1];
                map = map + ", top:" + item[2];
                map = map + ", image:" + item[3].Substring(0, item[3].LastIndexOf(')'));
                map += "}";
                fileIn[lineNumber] = "";
                lineNumber++;
                while (fileIn[lineNumber].IndexOf(imapHookKeys) >= 0)
                {
                    fileIn[lineNumber] = "";
                    lineNumber++;
                }
            }
            map += "]";
            map += "}";
            vNameToMapSpec[vName] = map;

            fileIn[lineNumber] = "";
            lineNumber++;
            fileIn[lineNumber] = "";
        }

        /// <summary>
        /// Reads new snapDragDropControl(type,name,index,source colour,target colour) after turning
        /// single quotes into double; the spec is keyed by name + GRID and index is kept only for
        /// rank types. The line is recorded for purgeMsf.
        /// </summary>
        private void getDragDropFrom(string line, int lineNumber)
        {
            string dragDrop;
            List<string> item = new List<string>();
            string searchTerm = "new snapDragDropControl(";
            string tempLine = findAndReplace(line, "'", "\"");
            item = tempLine.Substring(tempLine.IndexOf(searchTerm) + searchTerm.Length).Split(',').ToList();
            dragDrop = "{ type: " + item[0];
            dragDrop += ", sourceListBgColour:" + item[3];
            dragDrop += ", targetListBgColour:" + item[4].Substring(0, item[4].IndexOf(')'));
            if (item[0].IndexOf("rank") >= 0)
            {
                dragDrop += ", index:" + item[2];
            }
            dragDrop += " }";
            string vName = findAndReplace(item[1], "\"", "").Trim() + "GRID";
            vNameToDragDropSpec[vName] = dragDrop;
            purgeLines.Add(lineNumber);
        }

        private void getRatingCheckFrom(string line, int lineNumber)
        {
            List<string> item = new List<string>();
            string searchTerm = "rc_initRatingCheck(";
            string tempLine = line.Replace("'", "\"");
            // The first argument without quotes, plus GRID, names the grid, e.g. 'V6' records
            // V6GRID.
            item = tempLine.Substring(tempLine.IndexOf(searchTerm) + searchTerm.Length).Split(',').ToList();
            if (item.Count > 0)
            {
                string vName = item[0];
                vName = vName.Replace("\"", "");
                vName = vName.Trim() + "GRID";
                ratingChecks.Add(vName);
                purgeLines.Add(lineNumber);
            }
        }

        /// <summary>
        /// name=labels; the name loses quotes and both sides are trimmed, and a later line for the
        /// same name replaces the earlier one.
        /// </summary>
        private void getGridLabelFrom(string line)
        {
            if (line.Length > 0)
            {
                int pos = line.IndexOf('=');
                if (pos > 0)
                {
                    string vName = line.Substring(0, pos);
                    string labels = line.Substring(pos + 1);
                    vName = vName.Replace("\"", "");
                    vName = vName.Trim();
                    labels = labels.Trim();
                    vNameToGridLabel[vName] = labels;
                }
            }
        }
        /// <summary>
        /// Each name=feature line appends ", feature" to that name's text, so several lines
        /// accumulate; lines with a second '=' are ignored.
        /// </summary>
        private void getFeaturesFrom(string line, Dictionary<string, string> features)
        {
            if (line.Length > 0)
            {
                List<string> item = line.Split('=').ToList();
                if (item.Count == 2)
                {
                    string vName = findAndReplace(item[0], "\"", "").Trim();
                    string feature = ", " + item[1];
                    if (features.ContainsKey(vName))
                    {
                        features[vName] += feature;
                    }
                    else
                    {
                        features[vName] = feature;
                    }
                }
            }
        }

        // v2.0
        private void getWeightFrom(string line)
        {
            if (line.Length > 0)
            {
                List<string> item = line.Split('=').ToList();
                string vName = item[0];
                string index = vName.Substring(1);
                item = item[1].Split(',').ToList();
                int length = int.Parse(item[0]);
                int decPlaces = int.Parse(item[1]);
                int combinedLength = length * 2 + 2;
                string values = "";
                for (int i = 2; i < combinedLength; values += " }", i += 2)
                {
                    if (i > 2)
                    {
                        values += ", ";
                    }
                    values += "{ ";
                    int type = int.Parse(item[i]);
                    switch (type)
                    {
                        case 1: values += "type: 'M'"; break;
                        // Invariant culture keeps '.' as the decimal point both when reading and
                        // writing.
                        case 3: values += "type: 'R', value: " + Math.Round(double.Parse(item[i + 1], CultureInfo.InvariantCulture), decPlaces).ToString(CultureInfo.InvariantCulture); break;
                        case 4: values += "type: 'I', value: " + item[i + 1]; break;
                        default: break;
                    }
                }
                string rule;
                rule = "index: " + index + ", ";
                rule += "vName: \"" + vName + "\", ";
                rule += "length: " + length + ", ";
                rule += "decPlaces: " + decPlaces + ", ";
                rule += "values: [" + values + "]";
                weights.Add(rule);
            }
        }

        private void writeWeights()
        {
            for (int i = 0; i < weights.Count; ++i)
            {
                fileOut.Add("\t\t\tquestionnaire.addWeight({" + weights[i] + "});");
            }
        }
        /// <summary>
        /// name=readOnly,isConstant,expr with 1 meaning true, e.g. V8=1,0,V2+1 gives initial: {
        /// expr: "V2+1", isConstant: false }, readOnly: true; text after a further comma is not
        /// kept.
        /// </summary>
        private void getInitialValueFrom(string line)
        {
            if (line.Length > 0)
            {
                string vName, expr;
                bool readOnly;
                bool isConstant;
                List<string> item = line.Split('=').ToList();
                vName = item[0].Trim();
                item = item[1].Split(',').ToList();
                readOnly = item[0] == "1";
                isConstant = item[1] == "1";
                expr = item[2].Trim();
                string setting;
                setting = "initial: { expr: \"" + expr + "\", isConstant: " + isConstant.ToString().ToLower() + " }";
                if (readOnly)
                {
                    setting += ", readOnly: true";
                }
                vNameToInitialValue[vName] = setting;
            }
        }

        private void getPatternsFrom(string line)
        {
            // Runs only when something follows the first '='; e.g. PATTERNS=a,"x" gives "a","x".
            if (1 < line.Length - line.IndexOf("="))
            {
                string temp = line.Substring(line.IndexOf("=") + 1);
                // A character absent from the list means the value is unquoted. Only the first
                // character is then quoted, up to the first comma.
                if ("0123456789\"'".IndexOf(temp[0]) < 0)
                {
                    // user didn't surround his options with double quotes
                    patterns = "\"" + temp[0] + "\"" + temp.Substring(temp.IndexOf(','));
                }
                else
                {
                    patterns = temp;
                }
            }
        }

        /// <summary>
        /// Joins all options as key: value pairs; survey features keyed questionnaire append their
        /// ", ..." text before the closing brace.
        /// </summary>
        private void writeQuestionnaireOptions()
        {
            if (questionnaireOptions.Any())
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("\t\t\tquestionnaire.setOptions({");
                builder.Append(String.Join(", ", (questionnaireOptions.Select(n => string.Format("{0}: {1}", n.Key, n.Value)))));
                foreach (KeyValuePair<string, string> entry in surveyFeatures)
                {
                    if (entry.Key == "questionnaire")
                    {
                        builder.Append(entry.Value);
                    }
                }
                builder.Append(" });");
                fileOut.Add(builder.ToString());
            }
        }
        private void writePatterns()
        {
            if (patterns != null)
            {
                fileOut.Add("\t\t\tquestionnaire.addPatterns([" + patterns + "]);");
            }
        }

        /// <summary>
        /// Once any slider spec exists, every line calling initSliders() is blanked, and
        /// replaceMsfFile then leaves it out.
        /// </summary>
        private void removeSliderStartupIfNecessary()
        {
            if (vNameToSliderSpec.Count > 0)
            {
                for (int i = 0; i < fileIn.Count; i++)
                {
                    string line = fileIn[i];
                    if (line.IndexOf("initSliders()") >= 0)
                    {
                        fileIn[i] = "";
                    }
                }
            }
        }

        /// <summary>
        /// pos + 13 skips &lt;html lang= and two more characters; in the escaped form &lt;html
        /// lang=\"xx\"&gt; those are the backslash and quote, and the value ends one before the
        /// next quote. Only values holding an insert are kept.
        /// </summary>
        private void getHTMLLanguageFrom(string line)
        {
            int pos = line.IndexOf("<html lang=");
            string htmlLanguage = "";
            if (pos > 0)
            {
                pos += 13;
                htmlLanguage = line.Substring(pos);
                htmlLanguage = htmlLanguage.Substring(0, htmlLanguage.IndexOf(line[pos - 1]) - 1);
                if (htmlLanguage.IndexOf("<<") >= 0)
                {
                    containerHTMLLanguage = changeLInsertToV(htmlLanguage);
                }
            }
        }

        /// <summary>
        /// The text between &lt;title&gt; and &lt;/title&gt; is kept only when it holds an insert;
        /// progress and L inserts are both converted.
        /// </summary>
        private void getDocumentTitleFrom(string line)
        {
            int pos = line.IndexOf("<title>");
            if (pos > 0)
            {
                int end;
                if ((end = line.IndexOf("</title>")) > pos)
                {
                    pos += 7;
                    string title = line.Substring(pos);
                    title = title.Substring(0, end - pos);
                    if (title.IndexOf("<<") >= 0)
                    {
                        title = convertProgressInserts(title);
                        documentTitle = changeLInsertToV(title);
                    }
                }
            }

        }
        /// <summary>
        /// Finds the bounds of the tag around pos: back to a '&lt;' that is not part of a &lt;&lt;
        /// pair, forward to a '&gt;' that is not part of &gt;&gt;, then one further. Falls back to
        /// the next '&lt;' or 0 for start, and the last character for end.
        /// </summary>
        private List<int> findHTMLTagBoundaries(string line, int pos)
        {
            List<int> tagBoundaries = new List<int>();
            int end = pos - 1;
            int start = pos + 1;
            bool lineInRange;
            bool skippedOpenAngleBracket;
            bool skippedClosingAngleBracket;
            bool nextCharIsOpenAngleBracket;
            bool nextCharIsClosingAngleBracket;
            do
            {
                start--;
                start = line.LastIndexOf("<", start);
                lineInRange = start > 0 && start < line.Length;
                skippedOpenAngleBracket = lineInRange && line[start - 1] == '<';
                skippedClosingAngleBracket = lineInRange && line[start + 1] == '<' && line[start + 2] == '<';
                nextCharIsOpenAngleBracket = lineInRange && line[start + 1] == '<';
            }
            while (lineInRange && !skippedClosingAngleBracket && (skippedOpenAngleBracket || nextCharIsOpenAngleBracket));
            do
            {
                end++;
                end = line.IndexOf(">", end);
                lineInRange = end > 0 && end < line.Length;
                skippedClosingAngleBracket = lineInRange && line[end - 2] == '>' && line[end - 1] == '>';
                nextCharIsClosingAngleBracket = lineInRange && line[end + 1] == '>';
                skippedOpenAngleBracket = lineInRange && line[end - 1] == '>';
            }
            while (lineInRange && !skippedClosingAngleBracket && (nextCharIsClosingAngleBracket || skippedOpenAngleBracket));
            end++; // one extra for slash
            if (start < 0)
            {
                start = line.IndexOf("<", pos);
                if (start < 0)
                {
                    start = 0;
                }
            }
            if (end < 0 || end < start)
            {
                end = line.Length - 1;
            }
            tagBoundaries.Add(start);
            tagBoundaries.Add(end);
            return tagBoundaries;
        }
        /// <summary>
        /// Finds the first of the plain class, &lt;table or escaped class markers, in that order of
        /// preference, and reads the style attribute of the tag around it, else its width attribute
        /// as width:...;, e.g. &lt;table class='snWindow' width='600'&gt; gives width:600;.
        /// </summary>
        private void getContainerStyleFrom(string line)
        {
            string styleTag = "style=";
            string widthTag = "width=";
            string cssPropertyToken = "";
            string endProperty = "";
            string styleValue = "";
            int pos = 0;
            int end, stylePos, widthPos;
            bool found = false;
            List<int> boundaries;
            List<string> classList = new List<string>();
            classList.Add("class='snWindow'");
            classList.Add("<table");
            classList.Add("class=\\\"snWindow\\\"");
            for (int i = 0; !found && i < classList.Count; ++i)
            {
                pos = line.IndexOf(classList[i]);
                if (pos > -1)
                {
                    found = true;
                }
            }
            if (found)
            {
                found = false;
                boundaries = findHTMLTagBoundaries(line, pos);
                pos = boundaries[0];
                end = boundaries[1];
                stylePos = line.IndexOf(styleTag, pos);
                if (stylePos > -1 && stylePos >= pos && stylePos <= end)
                {
                    found = true;
                }
                else
                {
                    widthPos = line.IndexOf(widthTag, pos);
                    if (widthPos > -1 && widthPos >= pos && widthPos <= end)
                    {
                        found = true;
                        styleTag = widthTag;
                        stylePos = widthPos;
                        cssPropertyToken = "width:";
                        endProperty = ";";
                    }
                }
                if (found)
                {
                    stylePos += styleTag.Length + 1;
                    styleValue = line.Substring(stylePos);
                    // The value runs up to the next occurrence of the quote character that opens
                    // it. In the escaped form \"...\" that character is the backslash, and the
                    // quote after it is trimmed.
                    styleValue = styleValue.Substring(0, styleValue.IndexOf(line[stylePos - 1])).TrimStart('"');
                    containerStyle = cssPropertyToken + styleValue + endProperty;
                    if (containerStyle.IndexOf("<<") >= 0)
                    {
                        containerStyle = changeLInsertToV(containerStyle);
                    }
                }
            }
        }

        private void getTitleFrom(string line)
        {
            // Everything after TITLE= is kept, but only when it holds an insert.
            string tempTitle = line.Substring(line.IndexOf("TITLE=") + 6);
            if (tempTitle.IndexOf("<<") >= 0)
            {
                containerTitle = changeLInsertToV(tempTitle);
            }
        }

        /// <summary>
        /// Joins whichever container values were found; nothing is written when none was.
        /// </summary>
        private void writeContainerSettings()
        {
            string containerConfig = "";
            if (documentTitle != null)
            {
                if (containerConfig.Length > 0)
                {
                    containerConfig += ", ";
                }
                containerConfig += " documentTitle: \"" + documentTitle + "\"";
            }
            if (containerHTMLLanguage != null)
            {
                if (containerConfig.Length > 0)
                {
                    containerConfig += ", ";
                }
                containerConfig += " htmlLanguage: \"" + containerHTMLLanguage + "\"";
            }
            if (containerStyle != null)
            {
                if (containerConfig.Length > 0)
                {
                    containerConfig += ", ";
                }
                containerConfig += " containerStyle: \"" + containerStyle + "\"";
            }
            if (containerTitle != null)
            {
                if (containerConfig.Length > 0)
                {
                    containerConfig += ", ";
                }
                containerConfig += " containerTTitle: \"" + containerTitle + "\"";
            }
            if (containerConfig.Length > 0)
            {

                fileOut.Add("\t\t\tquestionnaire.containerSettings({ " + containerConfig + " });");

            }
        }

        private void purgeMsf()
        {
            // The drag-drop and rating-check calls now travel in the js, so their legacy lines are
            // blanked, like the slider and map lines, and replaceMsfFile drops them. This runs
            // before addMsfMarkup inserts lines, while the recorded line numbers still hold.
            foreach (int lineNumber in purgeLines)
            {
                fileIn[lineNumber] = "";
            }
        }

        /// <summary>
        /// The loader script goes straight after the first line with a script tag for
        /// &lt;&lt;i&gt;&gt;SnapScriptVariables.js, and an ONLOAD block calling bootQuestionnaire
        /// before the next line starting with ONLOAD. The MSF is rewritten only when both are
        /// found.
        /// </summary>
        private void addMsfMarkup()
        {
            bool done = false;
            int i;
            // The bracketed placeholders in both strings are written as plain text.
            string SNAP_INIT = "<script src='" + mCodeLocation + "lorsaVex.main.js?version=[[:JSIVersion:]]&partials=" + mCodePartials + "' charset='utf-8' type='text/javascript'></script>";
            string SNAP_EXEC = "LORSAVEX.onload(function () { bootQuestionnaire('<<i>>', { config: '[[:JSIConfig:]]', upload: { path: '<<u:p>>', surveyId: '<<u:s>>', caseId: '<<u:c>>', domain: '<<u:d>>' }, transferPost: '[[:TransferPost:]]' }); }).requires(['@<i>" + fileTitle + "', 'boot', 'styles.css'], '<<i>>', '" + mCodeLocation + "');";
            removeSliderStartupIfNecessary();
            for (i = 0; !done && i < fileIn.Count; ++i)
            {
                done = fileIn[i].IndexOf("<script") >= 0 && fileIn[i].IndexOf("<<i>>SnapScriptVariables.js") >= 0;
            }
            // Only the line right after the script tag is checked for an earlier patch.
            done = done && fileIn[i].IndexOf(SNAP_INIT) < 0;
            if (done)
            {
                fileIn.Insert(i, SNAP_INIT);
                done = false;
                // The loop leaves i one past the match; inserting in reverse at one index puts
                // ONLOAD, the boot call and ONLOAD_END in file order ahead of the existing ONLOAD
                // line.
                for (; !done && i < fileIn.Count; done = fileIn[i].IndexOf("ONLOAD") == 0, ++i) ;
                if (done)
                {
                    --i;
                    fileIn.Insert(i, "ONLOAD_END");
                    fileIn.Insert(i, SNAP_EXEC);
                    fileIn.Insert(i, "ONLOAD");
                    replaceMsfFile();
                }
            }
            if (!done)
            {
                log("MSF file was already patched");
            }
        }

        /// <summary>
        /// Closes the reader so the file can be moved, renames the MSF to the first free .bak name
        /// (x.bak, x.bak1, x.bak2, ...), and writes fileIn back under the original name without any
        /// empty line, so lines blanked earlier disappear.
        /// </summary>
        private void replaceMsfFile()
        {
            fIn.Close();
            int count = 0;
            string bakFileName = mInFileName.Replace(".msf", ".bak");
            string baseFileName = bakFileName;
            while (File.Exists(bakFileName))
            {
                count += 1;
                bakFileName = baseFileName + count;
            }
            File.Move(mInFileName, bakFileName);
            StreamWriter msfFile = new StreamWriter(mInFileName);
            foreach (string line in fileIn)
            {
                if (line.Length > 0)
                {
                    msfFile.WriteLine(line);
                }
            }
            msfFile.Close();
        }

        /// <summary>
        /// Closes the open streams.
        /// </summary>
        private void finish()
        {
            // After replaceMsfFile fIn is closed a second time, which StreamReader allows; the
            // null checks cover a failure before either stream was created.
            fIn?.Close();
            fOut?.Close();
            log("Files closed");
        }

        /// <summary>
        /// Matches a comma only when an even number of double quotes follows it to the end, i.e.
        /// when the comma is outside any quoted part.
        /// </summary>
        private static Regex csvSplit = new Regex(",(?=([^\"]*\"[^\"]*\")*[^\"]*$)", RegexOptions.Compiled);

        /**
         * Tokenize a string while preserving double quoted substrings, e.g. {1, 2, "3, 4", 5} => {1, 2, "3, 4", 5}
         * @param content String to split.
         * @param token Character token to use as delineator.
         * @return Returns split substrings
         */
        private List<string> SplitStringWithQuotes(string content, char token)
        {
            // Each matching comma becomes a cut point and quotes stay in the tokens, e.g.
            // 1,"a,b",2 gives 1, "a,b" and 2.
            List<int> indexes = new List<int>();
            foreach (Match match in csvSplit.Matches(content))
            {
                indexes.Add(match.Index);
            }
            return SplitStringAt(content, indexes);
        }

        /// <summary>
        /// Splits string at given index positions.
        /// </summary>
        /// <param name="content">String to split</param>
        /// <param name="indexes">The indexes where the string should be splitted</param>
        /// <returns></returns>
        private List<string> SplitStringAt(string content, List<int> indexes)
        {
            string subString;
            List<string> result = new List<string>();
            int start = 0;
            for (int i = 0; i < indexes.Count; i++)
            {
                subString = content.Substring(start, indexes[i] - start);
                result.Add(subString);
                if (indexes[i] < content.Length - 1)
                {
                    start = indexes[i] + 1;
                }
                else
                {
                    start = indexes[i];
                }
            }
            subString = content.Substring(start);
            result.Add(subString);
            return result;
        }
    }
}
