/*
 * Builds one MP3 per question of a FragenKatalog by joining fixed audio snippets from the audio
 * folder. It either exports every question on a background thread or writes a single preview into
 * the temp folder. ExportAsync sets IsRunning, clears the cancel flag and starts Export on a new
 * thread; CancelExport only sets that flag, which the loop checks before each question. Progress
 * and completion are posted to the owner's Dispatcher, and IsRunning is cleared there just before
 * ExportCompleted. A question lacking its _F or _A file becomes an error entry rather than being
 * skipped silently.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.Common.Helper;

namespace Fragenlernsoftware.Common.Audio
{
    /// <summary>
    /// Writes one MP3 file per question of a catalogue, on a worker thread. Its events reach the
    /// owner's thread through the owner's Dispatcher.
    /// </summary>
    public class AudioExporter
    {
        /// <summary>
        /// Its Dispatcher receives every event, so handlers of ProgressChanged and ExportCompleted
        /// run on the owner's thread and not on the worker.
        /// </summary>
        private readonly DispatcherObject _owner;
        /// <summary>
        /// volatile so the worker thread sees a CancelExport made on the UI thread without further
        /// locking.
        /// </summary>
        private volatile bool _cancel;

        public AudioExporter(FragenKatalog katalog, DispatcherObject owner)
        {
            Katalog = katalog;
            _owner = owner;
        }

        public event Action<ProgressChangedEventArgs> ProgressChanged;

        public event Action<ExportCompleteState> ExportCompleted;

        public FragenKatalog Katalog { get; }

        public bool IsVokabelModus { get; set; }

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Seconds of silence after the question.
        /// </summary>
        public int PauseAfterQ { get; set; }

        /// <summary>
        /// Seconds of silence after the answer.
        /// </summary>
        public int PauseAfterA { get; set; }

        public bool PlayQNumber { get; set; }

        public bool PlayStartAnswer { get; set; }

        public string LastExportDirPath { get; private set; }

        public bool IsAudioExportPossible
        {
            // True as soon as one question has both its question and answer file; an empty
            // catalogue gives false.
            get { return Katalog.AlleFragen.Any(HasAudio); }
        }

        public void ExportAsync(string dirPath)
        {
            // Set before the thread starts, so a caller checking IsRunning right after ExportAsync
            // already sees true.
            IsRunning = true;
            _cancel = false;
            LastExportDirPath = dirPath;
            // A background thread does not keep the process alive when the program exits
            // mid-export.
            new Thread(() => Export(dirPath)) { IsBackground = true }.Start();
        }

        public void CancelExport()
        {
            // Takes effect only between questions: the file being written is finished, and
            // ExportCompleted still fires, with IsCanceled true.
            _cancel = true;
        }

        /// <summary>
        /// The first question that has audio, as one file the way the export writes it; null when
        /// no question has audio.
        /// </summary>
        public AudioObject GetPreviewAudio()
        {
            Frage frage = Katalog.AlleFragen.FirstOrDefault(HasAudio);
            if (frage == null)
            {
                return null;
            }
            // Every preview reuses the same temp file name and overwrites it;
            // AudioObject.StopPlaying releases the file so it can be written again.
            string datei = Path.Combine(Path.GetTempPath(), "Probehoeren.mp3");
            // Unlike in Export, an exception from WriteAudio is not caught here and reaches the
            // caller.
            WriteAudio(frage, datei);
            return new AudioObject(datei);
        }

        private void Export(string dirPath)
        {
            var state = new ExportCompleteState();
            string art = IsVokabelModus ? "Vokabel" : "Aufgabe";
            for (int i = 0; i < Katalog.AnzahlFragen && !_cancel; i++)
            {
                Frage frage = Katalog.AlleFragen[i];
                // Success text by default; the catch replaces it with the failure text and the
                // exception's message.
                string meldung = string.Format("{0} {1} exportiert.", art, frage.Nummer);
                try
                {
                    if (!HasAudio(frage))
                    {
                        // Missing audio goes through the same catch as I/O errors, so it ends in
                        // ErrorList with a failure message.
                        throw new FileNotFoundException("Keine Audiodaten vorhanden.");
                    }
                    // Zero-padded to at least three digits: Nummer 7 gives 007.mp3, and 1234 gives
                    // 1234.mp3.
                    WriteAudio(frage, Path.Combine(dirPath, frage.Nummer.ToString("000") + ".mp3"));
                }
                catch (Exception ex)
                {
                    state.ErrorList.Add(new ErrorReport { Frage = frage });
                    meldung = string.Format("{0} {1} nicht exportiert: {2}", art, frage.Nummer, ex.Message);
                }
                // Integer percentage: the 5th of 10 questions (i = 4) gives 5 * 100 / 10 = 50, and
                // the last one gives 100. The args object is created inside the loop body, so each
                // posted action keeps its own value.
                var args = new ProgressChangedEventArgs((i + 1) * 100 / Katalog.AnzahlFragen, meldung);
                Invoke(() => ProgressChanged?.Invoke(args));
            }
            // Read once after the loop, so a cancel that arrives after the last question still
            // marks the run as canceled.
            state.IsCanceled = _cancel;
            Invoke(() =>
            {
                // Cleared in the same posted action that raises ExportCompleted, so handlers
                // already see IsRunning false.
                IsRunning = false;
                ExportCompleted?.Invoke(state);
            });
        }

        private void Invoke(Action action)
        {
            // BeginInvoke returns without waiting, so the worker never blocks on the UI. Actions
            // at the same priority run in the order they were posted, so every progress report
            // comes before completion.
            _owner.Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        /// <summary>
        /// [Ton] + question + Stille x PauseAfterQ + [Ton] + answer + Stille x PauseAfterA: MP3
        /// frames join by plain concatenation.
        /// </summary>
        private void WriteAudio(Frage frage, string datei)
        {
            // Example: with PlayQNumber on, PauseAfterQ 2, PlayStartAnswer off, PauseAfterA 1 and
            // Nummer 12, the parts are Ton, 12_F, Stille, Stille, 12_A, Stille.
            var teile = new List<string>();
            if (PlayQNumber)
            {
                teile.Add("Ton");
            }
            teile.Add(frage.Nummer + "_F");
            // A pause of 0 adds nothing; a negative value makes Enumerable.Repeat throw
            // ArgumentOutOfRangeException.
            teile.AddRange(Enumerable.Repeat("Stille", PauseAfterQ));
            if (PlayStartAnswer)
            {
                teile.Add("Ton");
            }
            teile.Add(frage.Nummer + "_A");
            teile.AddRange(Enumerable.Repeat("Stille", PauseAfterA));
            // File.Create truncates an existing target. If a part file is missing, the target
            // stays partly written and the exception propagates.
            using (FileStream ziel = File.Create(datei))
            {
                foreach (string teil in teile)
                {
                    using (FileStream quelle = File.OpenRead(AudioDatei(teil)))
                    {
                        quelle.CopyTo(ziel);
                    }
                }
            }
        }

        private static string AudioDatei(string name)
        {
            return Path.Combine(AudioSupport.AudioVerzeichnis, name + ".mp3");
        }

        private static bool HasAudio(Frage frage)
        {
            // Only the question's own two files are checked; a missing Ton or Stille file shows up
            // later as an exception in WriteAudio.
            return File.Exists(AudioDatei(frage.Nummer + "_F")) && File.Exists(AudioDatei(frage.Nummer + "_A"));
        }
    }

    /// <summary>
    /// Handed to ExportCompleted: the questions that failed, and whether the loop stopped because
    /// of a cancel.
    /// </summary>
    public class ExportCompleteState
    {
        public List<ErrorReport> ErrorList { get; } = new List<ErrorReport>();

        public bool IsCanceled { get; set; }
    }

    /// <summary>
    /// A question that could not be exported.
    /// </summary>
    public class ErrorReport
    {
        public Frage Frage { get; set; }
    }
}
