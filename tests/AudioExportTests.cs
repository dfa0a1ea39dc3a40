/*
 * Exports theme 1's questions as audio files and checks that each file is the byte-for-byte
 * concatenation of the expected clips, with the question followed by two silences and the answer
 * by one. Questions without audio are reported in ErrorList instead of being written. The test
 * pumps a DispatcherFrame until ExportCompleted ends it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;

using FragenLernsoftware.Auswahldefinition;
using Fragenlernsoftware.Common.Audio;
using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.FragenkatalogTools;

using Xunit;

namespace Fragenlernsoftware.Tests
{
    public class AudioExportTests
    {
        /// <summary>
        /// Concatenates the named mp3 files from Daten/Audio under the test's base directory,
        /// giving the exact bytes an exported file must contain.
        /// </summary>
        private static byte[] Audio(params string[] namen)
        {
            return namen.SelectMany(name => File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Daten", "Audio", name + ".mp3"))).ToArray();
        }

        [Fact]
        public void ExportWritesEachQuestionWithAudioAndReportsTheOthers()
        {
            var definition = new Fragendefinition();
            definition.ThemenNr.Add(1);
            FragenKatalog katalog = FragenkatalogGenerator.CreateFragenkatalog("Export", definition, eFragenControlMode.Abfragen);
            // A fresh directory under a unique GUID name keeps any earlier run's files from
            // affecting the file count.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);

            var frame = new DispatcherFrame();
            var exporter = new AudioExporter(katalog, frame) { PauseAfterQ = 2, PauseAfterA = 1, PlayQNumber = true, PlayStartAnswer = true };
            ExportCompleteState state = null;
            // The value starts as true, so the later assertion passes only if the handler ran and
            // saw IsRunning false.
            bool runningInHandler = true;
            exporter.ExportCompleted += completed =>
            {
                state = completed;
                runningInHandler = exporter.IsRunning;
                // Setting Continue to false makes PushFrame return once the completion has been
                // handled.
                frame.Continue = false;
            };
            Assert.True(exporter.IsAudioExportPossible);
            // The dialog starts the export from its message loop, where the owner has its Dispatcher.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => exporter.ExportAsync(dir)));
            // PushFrame runs a message loop, which executes the queued ExportAsync call and any
            // dispatcher work the export posts.
            Dispatcher.PushFrame(frame);

            Assert.False(runningInHandler);
            Assert.False(state.IsCanceled);
            Assert.Equal(dir, exporter.LastExportDirPath);
            Assert.Equal(Audio("Ton", "1_F", "Stille", "Stille", "Ton", "1_A", "Stille"), File.ReadAllBytes(Path.Combine(dir, "001.mp3")));
            Assert.Equal(Audio("Ton", "2_F", "Stille", "Stille", "Ton", "2_A", "Stille"), File.ReadAllBytes(Path.Combine(dir, "002.mp3")));
            // Questions 3 and 4 produce no file and appear in ErrorList, so only 001.mp3 and
            // 002.mp3 exist.
            Assert.Equal(new[] { 3, 4 }, state.ErrorList.Select(error => error.Frage.Nummer));
            Assert.Equal(2, Directory.GetFiles(dir).Length);
            // The directory is removed only when every assertion before this line passed.
            Directory.Delete(dir, true);
        }
    }
}
