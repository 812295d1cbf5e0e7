/*
 * Tests the settings layer from the outside. SettingsSample is the data type that SsSettings and
 * SsEncryptSettings store. write_and_read writes changed values and then has a caller-supplied
 * factory reopen the file. Further facts parse older XML shapes through XmlSettings, run a
 * MessageWorker subclass through its chain of steps, and look up strings through
 * LanguageTranslator groups. Every temp path sits in a directory of its own, so no test reads
 * another test's file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Seal.DesignPattern;
using SsOutlook;
using SsSettings;
using Xunit;

namespace EvriLio.Tests
{
    public class SettingsSample
    {
        /// <summary>
        /// The default of 1 is what the no-file and broken-file tests expect to read back, so
        /// changing it means changing those asserts too.
        /// </summary>
        public SsType<int> Count { get; set; } = new SsType<int>(1);
        /// <summary>
        /// Starts out through the parameterless wrapper. write_and_read sets only its Value,
        /// whereas Count is replaced with a new wrapper.
        /// </summary>
        public SsType<List<string>> Words { get; set; } = new SsType<List<string>>();
        /// <summary>
        /// The read-back check compares ToArgb, so only the ARGB value has to survive storage, not
        /// the System.Drawing named-colour identity.
        /// </summary>
        public SerializableColor Color { get; set; } = new SerializableColor(System.Drawing.Color.Red);
    }

    public class SettingsTests
    {
        /// <summary>
        /// The Guid in "N" form (32 hex digits, no dashes) gives each call a new directory. The
        /// directory is not created here, so a test that writes the file itself must first create
        /// it, as the broken-file test does.
        /// </summary>
        static string temp_file(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "EvriLioSettingsTests", Guid.NewGuid().ToString("N"));
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Generic over the settings class so one round trip serves both the plain and the
        /// encrypted variant. open must build a new instance from the path, so the asserts see what
        /// came from disk and not the writer's own objects.
        /// </summary>
        static void write_and_read<TSettings>(TSettings settings, Func<string, TSettings> open) where TSettings : SsSettings<SettingsSample>
        {
            // The first argument true marks the value as fixed, so reading back Fixed as true
            // proves the flag is stored along with 42.
            settings.Data.Count = new SsType<int>(true, 42);
            settings.Data.Words.Value = new List<string> { "a", "b" };
            settings.Data.Color = new SerializableColor(System.Drawing.Color.Blue);
            // ErrorMessage is passed as the assertion message, so a failed write reports its
            // reason.
            Assert.True(settings.Write(), settings.ErrorMessage);

            var again = open(settings.FileName);
            Assert.Null(again.ErrorMessage);
            Assert.True(again.Data.Count.Fixed);
            Assert.Equal(42, again.Data.Count.Value);
            Assert.Equal(new[] { "a", "b" }, again.Data.Words.Value);
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), again.Data.Color.Value.ToArgb());
        }

        [Fact]
        public void PlainSettingsAreWrittenAndReadBack()
        {
            string file = temp_file("plain.xml");
            // With no file written yet, the constructor yields SettingsSample's defaults, so Count
            // is 1.
            Assert.Equal(1, new SsSettings<SettingsSample>(file).Data.Count.Value);   // no file yet: defaults
            write_and_read(new SsSettings<SettingsSample>(file), f => new SsSettings<SettingsSample>(f));
            Assert.StartsWith("<?xml", File.ReadAllText(file));
        }

        [Fact]
        public void EncryptedSettingsAreWrittenReadBackAndReadByReadAllText()
        {
            string file = temp_file("shared.dat");
            write_and_read(new SsEncryptSettings<SettingsSample>(file), f => new SsEncryptSettings<SettingsSample>(f));
            // With no '<' anywhere in the file, the encrypted variant does not store the XML as
            // readable text.
            Assert.DoesNotContain("<", File.ReadAllText(file));
            var doc = new XmlDocument();
            // ReadAllText returns the decrypted XML, so the stored value can be checked by XPath:
            // /SettingsSample/Count/Value gives "42".
            doc.LoadXml(SsEncryptSettings<SettingsSample>.ReadAllText(file));
            Assert.Equal("42", doc.SelectSingleNode("/SettingsSample/Count/Value").InnerText);
            // A plain XML file is not taken for an encrypted one.
            string plain = Path.Combine(Path.GetDirectoryName(file), "plain.xml");
            File.WriteAllText(plain, "<SettingsSample/>");
            // For a file that is not encrypted, ReadAllText gives null instead of returning its
            // content.
            Assert.Null(SsEncryptSettings<SettingsSample>.ReadAllText(plain));
        }

        [Fact]
        public void BrokenFileGivesDefaultsAndAnError()
        {
            string file = temp_file("broken.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Truncated XML: the constructor must not throw, but must set ErrorMessage and keep
            // the defaults (Count 1).
            File.WriteAllText(file, "<SettingsSample><Count>");
            var settings = new SsSettings<SettingsSample>(file);
            Assert.NotNull(settings.ErrorMessage);
            Assert.Equal(1, settings.Data.Count.Value);
        }

        /// <summary>
        /// Used by ParseSsType. "Bad" holds SLOW, which is not a member, to test rejection.
        /// </summary>
        public enum EMode { NONE, FAST }

        [Fact]
        public void PredecessorXmlIsParsed()
        {
            var doc = new XmlDocument();
            // SsType entries hold Fixed and Value children. A list value is a run of child
            // elements named by the extra argument, "string" here. Italic and Subject are bare
            // values read by ParseType.
            doc.LoadXml("<Root><Attachment>"
                + "<Mode><Fixed>true</Fixed><Value>FAST</Value></Mode>"
                + "<Limit><Fixed>false</Fixed><Value>25</Value></Limit>"
                + "<Words><Fixed>true</Fixed><Value><string>x</string><string>y</string></Value></Words>"
                + "<Bad><Fixed>true</Fixed><Value>SLOW</Value></Bad>"
                + "<Italic>true</Italic><Subject>Hello</Subject>"
                + "</Attachment></Root>");
            XmlNode node = doc.DocumentElement.SelectSingleNode("Attachment");

            // Reads Fixed and Value under the named child and converts Value to T, so the text
            // FAST becomes EMode.FAST.
            SsType<EMode> mode = XmlSettings.ParseSsType<EMode>(node, "Mode");
            Assert.True(mode.Fixed);
            Assert.Equal(EMode.FAST, mode.Value);
            Assert.Equal(25, XmlSettings.ParseSsType<int>(node, "Limit").Value);
            Assert.Equal(new[] { "x", "y" }, XmlSettings.ParseSsType<List<string>>(node, "Words", "string").Value);
            // The null cases are a value that is no enum member, an absent element and a null
            // parent node. Each gives null instead of throwing.
            Assert.Null(XmlSettings.ParseSsType<EMode>(node, "Bad"));
            Assert.Null(XmlSettings.ParseSsType<bool>(node, "Missing"));
            Assert.Null(XmlSettings.ParseSsType<bool>(null, "Mode"));

            // ParseType returns a nullable: a present element is parsed, and an absent one gives
            // HasValue false.
            bool? italic = XmlSettings.ParseType<bool>(node, "Italic");
            bool? bold = XmlSettings.ParseType<bool>(node, "Bold");
            Assert.True(italic.Value);
            Assert.False(bold.HasValue);
            Assert.Equal("Hello", XmlSettings.ParseType<string>(node, "Subject"));
            Assert.Null(XmlSettings.ParseType<List<string>>(node, "Missing", "string"));
        }

        /// <summary>
        /// Records every hook and step in Steps so the test can compare the exact order. _mode
        /// picks the ending: "skip" leaves in PreviousExecute, while "error" and "abort" run the
        /// step chain and end through ErrorExit or AbortExit.
        /// </summary>
        class StepWorker : MessageWorker
        {
            public readonly List<string> Steps = new List<string>();
            readonly string _mode;
            int _polls;

            public StepWorker(string mode) { _mode = mode; }
            /// <summary>
            /// Fixed volumes; the test checks only the order of steps.
            /// </summary>
            public override int getTotalVolume() => 1;
            public override int getProcessedVolume() => 0;

            protected override void PreviousExecute()
            {
                Steps.Add("previous");
                if (_mode == "skip") SuccessfullyExit();
            }
            /// <summary>
            /// Hands control to first through setNextStep, and first then hands it to wait. The
            /// current step is called again until one of them exits.
            /// </summary>
            protected override void WorkExecute() { Steps.Add("work"); setNextStep(first); }
            protected override void WorkExit() { Steps.Add("work-exit"); }
            /// <summary>
            /// Records WorkerResult, so the last entry shows how the run ended, for example
            /// exit:ERROR.
            /// </summary>
            protected override void ExitExit() { Steps.Add("exit:" + WorkerResult); }

            void first() { Steps.Add("first"); setNextStep(wait); }
            void wait()
            {
                // Polled until the third call, as a step waiting for an answer.
                if (++_polls < 3) return;
                Steps.Add("waited");
                // The error path clears the next step before ErrorExit, while the abort path
                // leaves wait set.
                if (_mode == "error") { setNextStep(null); ErrorExit(); }
                else AbortExit();
            }
        }

        /// <summary>
        /// In "skip", SuccessfullyExit inside PreviousExecute bypasses work and work-exit entirely
        /// and ends SUCCESSFULLY. The other two modes pass through work-exit before the exit hook.
        /// </summary>
        [Theory]
        [InlineData("error", "previous,work,first,waited,work-exit,exit:ERROR")]
        [InlineData("abort", "previous,work,first,waited,work-exit,exit:ABORTED")]
        [InlineData("skip", "previous,exit:SUCCESSFULLY")]
        public async Task WorkerRunsItsStepsInOrderAndEnds(string mode, string expected)
        {
            var worker = new StepWorker(mode);
            Task run = worker.RunAsync();
            // A 5000 ms delay bounds the wait. Assert.Same fails when the delay finishes first,
            // meaning the worker never ended.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(5000)));
            Assert.Equal(expected, string.Join(",", worker.Steps));
            Assert.True(worker.Terminated);
        }

        [Fact]
        public void TranslatorLooksInTheGroupThenUngroupedThenKeepsTheText()
        {
            // Loads strings for locale "xx" under the name "SettingsTests" from this test
            // assembly.
            var tr = new LanguageTranslator(typeof(SettingsTests).Assembly, "SettingsTests", "xx");
            Assert.Contains("xx", tr.AvailableLocales);
            Assert.Equal("Über", tr.tr("About"));
            // Inside "Ribbons", About has its own entry, "Info". Error falls back to the ungrouped
            // "Fehler", and Missing, found nowhere, comes back unchanged.
            tr.beginGroup("Ribbons");
            Assert.Equal("Info", tr.tr("About"));
            Assert.Equal("Fehler", tr.tr("Error"));
            Assert.Equal("Missing", tr.tr("Missing"));
            tr.endGroup();
            Assert.Equal("Über", tr.tr("About"));
            // With locale "en" the key itself is returned.
            Assert.Equal("About", new LanguageTranslator(typeof(SettingsTests).Assembly, "SettingsTests", "en").tr("About"));
        }
    }
}
