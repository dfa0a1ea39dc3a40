/*
 * Shows a modal WPF dialog that exports the audio of a question catalog to MP3 files through an
 * AudioExporter and lets the user preview it first. The catalog constructor wires the exporter's
 * progress and completion events, loads per-user pause and announcement settings into the
 * controls, and then pushes them back to the exporter. The export button either asks for a target
 * folder, prepares a subfolder and starts an asynchronous export, or cancels the export that is
 * running. On completion the log is filled, the numbers of failed questions are recorded, and
 * links to open the folder or reselect the failed questions are shown. Callers use the static Show
 * method and read NotExportedAufgabenNummern and SelectNotExportedRequested after the dialog
 * closes.
 */
using CommonLib.Generics;
using CommonLib.Shared;
using Fragenlernsoftware.Common.Audio;
using Fragenlernsoftware.Common.Fragen;
using FragenLernsoftware.Benutzer;
using FragenLernsoftware.Datenbank;
using System;
using System.ComponentModel;
using System.IO;
using static System.String;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;

namespace Fragenlernsoftware.Windows
{
    public partial class WindowAudioExport : Window
    {
        /// <summary>
        /// Created only by the catalog constructor, which Show always uses. Every handler below
        /// dereferences it without a null check.
        /// </summary>
        private readonly AudioExporter Exporter;
        /// <summary>
        /// With System.Windows.Forms imported, this is the Windows Forms timer, so Tick runs on the
        /// UI thread. It blinks the speaker icon during a preview and notices when playback ends.
        /// </summary>
        private readonly Timer Timer;

        private const string MsgNoAudio = "Für die aktuelle Fragenauswahl liegen keine Audiodaten vor!";

        /// <summary>
        /// Holds the comma-separated numbers of the questions that failed, for example "3, 7". It
        /// is set only when some but not all questions fail, and it is emptied each time a new
        /// export starts.
        /// </summary>
        public string NotExportedAufgabenNummern { get; private set; }

        /// <summary>
        /// Becomes true only through the reselect link, just before the window closes. The caller
        /// reads it after ShowDialog returns.
        /// </summary>
        public bool SelectNotExportedRequested { get; private set; }

        #region ctor

        private WindowAudioExport()
        {
            InitializeComponent();

            // The 600 ms interval sets how fast the speaker icon blinks during a preview.
            Timer = new Timer();
            Timer.Tick += Timer_Tick;
            Timer.Interval = 600;
        }

        private WindowAudioExport(FragenKatalog katalog)
            : this()
        {
            // The slider handlers check DataContext. Until it is set here, any ValueChanged raised
            // earlier returns before touching the still-null Exporter.
            DataContext = katalog;

            Exporter = new AudioExporter(katalog, this);
            Exporter.ExportCompleted += Exporter_ExportCompleted;
            Exporter.ProgressChanged += Exporter_ProgressChanged;
            // The mode must be known before the labels and settings below are set, because it
            // picks both the wording and the settings key suffix.
            Exporter.IsVokabelModus = Datenbankverwaltung.GetInstance().IsVokabelEnabled;

            gbAbfrageRichtung.Header = string.Format("Optionen für {0} Aufgaben", katalog.AnzahlFragen);

            if (Exporter.IsVokabelModus)
            {
                cbPlayNumber.Content = "Jede Vokabel mit einem Ton ankündigen";
                cbPlayStartAnswer.Content = "Jede Übersetzung der Vokabel ankündigen";
            }

            // Setting the slider values raises ValueChanged only when a value actually changes.
            // The next call invokes both handlers directly, so the labels and the exporter are
            // filled either way, and the loaded values are saved back.
            LoadUserSettings();
            WriteUserInputDataToExporter();
        }

        #endregion ctor

        #region User Settings

        private void LoadUserSettings()
        {
            Benutzerdaten data = Benutzerverwaltung.Instance.Benutzerdaten;

            // Vocabulary mode and question mode keep separate settings, for example
            // "SETTING_Mp3ExportPauseAfterQ_vok". This suffix must match the one used when saving
            // in WriteUserInputDataToExporter.
            var propKey = Exporter.IsVokabelModus ? "_vok" : Empty;

            // With no stored values, the defaults are a 1 s pause after the question, a 3 s pause
            // after the answer, and both announcements on.
            sliderPauseAfterQ.Value = data.GetDaten("SETTING_Mp3ExportPauseAfterQ" + propKey, 1);
            sliderPauseAfterA.Value = data.GetDaten("SETTING_Mp3ExportPauseAfterA" + propKey, 3);
            cbPlayNumber.IsChecked = data.GetDaten("SETTING_Mp3ExportPlayQuestionNumber" + propKey, true);
            cbPlayStartAnswer.IsChecked = data.GetDaten("SETTING_Mp3ExportPauseStartAnswer" + propKey, true);
        }

        #endregion User Settings

        #region Exporter Events

        private void Exporter_ProgressChanged(ProgressChangedEventArgs status)
        {
            // A UserState that is not a string becomes null, and WriteLog then writes an empty
            // line.
            WriteLog(status.UserState as string);
            progressBar.Value = status.ProgressPercentage;
        }

        private void Exporter_ExportCompleted(ExportCompleteState state)
        {
            // Log lines and message boxes appear only while the window is visible. The link and
            // button updates at the end run in every case.
            if (IsVisible)
            {
                // Reset ProgressBar
                progressBar.Value = 0;

                WriteLog("---------------------------------------------------------");

                if (state.ErrorList.Count > 0)
                {
                    // If the error count equals the catalog's question count, the export counts as
                    // a total failure. For example, with 10 questions, 3 errors list the failed
                    // numbers, but 10 errors show the failure message instead. In that case
                    // NotExportedAufgabenNummern stays empty, so the reselect link stays hidden.
                    if (state.ErrorList.Count != Exporter.Katalog.AnzahlFragen)
                    {
                        WriteLog("Folgenden Aufgaben konnten nicht exportiert werden:");

                        string tmpstr = String.Empty;
                        foreach (ErrorReport s in state.ErrorList)
                        {
                            // Builds "3, 7, ", and TrimEnd then strips the trailing comma and
                            // space to leave "3, 7".
                            tmpstr += s.Frage.Nummer + ", ";
                        }
                        NotExportedAufgabenNummern = tmpstr.TrimEnd(new[] { ' ', ',' });

                        WriteLog(NotExportedAufgabenNummern);
                        WriteLog("Bitte berücksichtigen Sie ggf. die fehlenden Aufgaben.");

                        NewMessageBox.Show("Es konnten nicht alle ausgewählten Aufgaben exportiert werden!"
                                                 + "\r\nBitte beachten Sie die Hinweise im Protokollfenster.",
                                                 "Export unvollständig",
                                                 MessageBoxIcon.Warning);
                    }
                    else
                    {
                        WriteLog("Leider konnten keine Aufgaben im Mp3-Format exportiert werden.");
                        WriteLog("Versuchen Sie es ggf. erneut oder wenden Sie sich an Elsarix Software.");

                        NewMessageBox.Show("Der Export ist Fehlgeschlagen!"
                                                 + "\r\nBitte beachten Sie die Hinweise im Protokollfenster.",
                                                 "Export unvollständig",
                                                 MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // A cancellation is reported only when no errors were collected.
                    if (state.IsCanceled)
                    {
                        WriteLog("Der Export der Aufgaben wurde abgebrochen!");
                    }
                    else
                    {
                        WriteLog("Alle ausgewählten Aufgaben wurden erfolgreich im Mp3-Format exportiert.");
                    }
                }
            }

            ShowOpenLinkIfPossible();
            SetExportBtnState();
        }

        #endregion Exporter Events

        #region Helpers

        private void WriteLog(string message)
        {
            tbLogs.AppendText(message + Environment.NewLine);
            // Scrolling after each append keeps the newest line in view.
            tbLogs.ScrollToEnd();
        }

        private void SetExportBtnState()
        {
            if (Exporter.IsRunning)
            {
                btnExport.Content = "Abbrechen";
            }
            else
            {
                btnExport.Content = "Exportieren";
            }
        }

        #endregion Helpers

        #region Static EntryPoint

        /// <summary>
        /// A null catalog returns null without showing anything. Otherwise ShowDialog blocks until
        /// the window closes, and the closed window is returned so the caller can read its public
        /// properties.
        /// </summary>
        public static WindowAudioExport Show(Window ownerWindow, FragenKatalog katalog)
        {
            if (katalog != null)
            {
                WindowAudioExport window = new WindowAudioExport(katalog) { Owner = ownerWindow };
                window.ShowDialog();
                return window;
            }
            return null;
        }

        #endregion Static EntryPoint

        #region Click btnExport

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The one button toggles: it starts an export when none is running and cancels the one
            // that is.
            if (!Exporter.IsRunning)
            {
                if (Exporter.IsAudioExportPossible)
                {
                    try
                    {
                        FolderBrowserDialog folderDlg = new FolderBrowserDialog();
                        folderDlg.ShowNewFolderButton = true;

                        // FolderBrowserDialog comes from Windows Forms, so the result is compared
                        // with the Forms DialogResult.
                        if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // clear existing logs
                            tbLogs.Clear();
                            NotExportedAufgabenNummern = Empty;

                            // Pushes the current checkbox and slider values into the exporter and
                            // saves them, so the export uses what is on screen right now.
                            WriteUserInputDataToExporter();

                            // The files go into a named subfolder of the folder the user chose,
                            // not into that folder itself.
                            string exportPath = Path.Combine(folderDlg.SelectedPath, GetExportDirName());

                            // If the subfolder already exists, the user must agree to delete it.
                            // Answering No, or a failed delete, ends the method before anything is
                            // exported.
                            if (Directory.Exists(exportPath))
                            {
                                if (NewMessageBox.Show(
                                    string.Format("Im angegebenen Verzeichnis befinden sich bereits die Audiodateien von {0}." +
                                                  "\r\n\r\nWollen Sie die bestehenden Dateien löschen und mit dem Export fortsetzen?", DiagnosticInfo.ProductTitleByDesign),
                                                   "Verzeichnis vorhanden...",
                                                   MessageBoxButtons.YesNo,
                                                   MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    try
                                    {
                                        Directory.Delete(exportPath, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        NewMessageBox.Show("Das Verzeichnis konnte nicht gelöscht werden! Export wird abgebrochen." +
                                                                 "\r\n\r\n" + ex.Message,
                                                                 "Fehler",
                                                                 MessageBoxIcon.Hand);
                                        return;
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }

                            // Whether the folder never existed or was just deleted, it is created
                            // here, so the exporter receives an existing directory.
                            if (!Directory.Exists(exportPath))
                            {
                                Directory.CreateDirectory(exportPath);
                            }

                            // ExportAsync returns at once, so the label update that follows relies
                            // on IsRunning already being true, which switches the button to its
                            // cancel text.
                            Exporter.ExportAsync(exportPath);

                            SetExportBtnState();
                        }
                    }
                    catch (Exception exc)
                    {
                        // Reached for exceptions from the folder dialog, folder creation or
                        // starting the export. A failed delete is handled by its own message
                        // above.
                        NewMessageBox.Show("Aufgrund eines technischen Fehlers kann der Export nicht durchgeführt werden!"
                                                 + "\r\n\r\n" + exc.Message,
                                                 "Export nicht möglich",
                                                 MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    NewMessageBox.Show(MsgNoAudio, "Export nicht möglich", MessageBoxIcon.Warning);
                }
            }
            else
            {
                Exporter.CancelExport();
            }
        }

        /// <summary>
        /// Builds the folder name from the product title plus " Audio", with characters that are
        /// invalid in file names removed. The fixed name below is used when that result is empty or
        /// any exception occurs.
        /// </summary>
        private string GetExportDirName()
        {
            try
            {
                string textProps = DiagnosticInfo.ProductTitleByDesign + " Audio";
                foreach (char ic in Path.GetInvalidFileNameChars())
                {
                    textProps = textProps.Replace(ic.ToString(), Empty);
                }
                if (!IsNullOrEmpty(textProps))
                {
                    return textProps;
                }
            }
            catch { }
            return "LernSoftware AudioExport";
        }

        #endregion Click btnExport

        #region Click btnTest

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            // Previewing needs an active audio output device. Otherwise only a warning is shown.
            if (AudioObject.IsPlayingPossible)
            {
                // Settings are pushed first so the preview reflects the current pauses and
                // announcements.
                WriteUserInputDataToExporter();

                if (!AudioObject.IsPlayerPlaying)
                {
                    AudioObject obj = Exporter.GetPreviewAudio();

                    if (obj != null)
                    {
                        obj.Play();

                        // Starting the timer after Play lets each tick toggle the speaker icon
                        // until playback ends.
                        Timer.Start();
                        btnTest.Content = "Anhalten";
                    }
                    else
                    {
                        NewMessageBox.Show(MsgNoAudio, "Probehören nicht möglich", MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // Only stops the audio. The timer's next tick sees that nothing is playing,
                    // stops itself, hides the icon and restores the button text.
                    AudioObject.StopPlaying();
                }
            }
            else
            {
                NewMessageBox.Show(
                    "Wiedergabe nicht möglich, da keine Audiowiedergabegeräte an Ihrem Computer aktiviert sind.\r\n",
                    "Probehören nicht möglich", MessageBoxIcon.Warning);
            }
        }

        #endregion Click btnTest

        #region User Input Events

        /// <summary>
        /// Also called with null arguments from WriteUserInputDataToExporter, which is why e is
        /// never used.
        /// </summary>
        private void sliderPauseAfterQ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (DataContext != null)
            {
                string questionArtName = Exporter.IsVokabelModus
                                             ? "vorgelesenen Vokabel"
                                             : "Fragestellung";

                string tmpTextProp = "Pause nach der " + questionArtName + ": {0} Sekunden";

                // The double value is truncated to whole seconds. For example, 2 gives "...: 2
                // Sekunden", 0 gives the "Keine!" text, and 1 drops the final character to give
                // the singular "...: 1 Sekunde".
                int value = (int)sliderPauseAfterQ.Value;

                if (value == 0)
                    tmpTextProp = "Pause nach der " + questionArtName + ": Keine!";

                else if (value == 1)
                    tmpTextProp = tmpTextProp.Substring(0, tmpTextProp.Length - 1);

                labelPauseAfterQ.Content = string.Format(tmpTextProp, value);
                // The label and the exporter are updated together, so the value shown is the value
                // exported.
                Exporter.PauseAfterQ = value;
            }
        }

        private void sliderPauseAfterA_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (DataContext != null)
            {
                string answerArtName = Exporter.IsVokabelModus
                                           ? "Übersetzung"
                                           : "Antwort";

                // Replace swaps in the vocabulary wording. The 1-second singular trim below then
                // works the same way as for the question slider.
                string tmpTextProp = "Pause nach einer Antwort: {0} Sekunden"
                    .Replace("Antwort", answerArtName);

                int value = (int)sliderPauseAfterA.Value;

                if (value == 0)
                    tmpTextProp = "Pause nach einer Antwort: Keine!"
                        .Replace("Antwort", answerArtName);

                else if (value == 1)
                    tmpTextProp = tmpTextProp.Substring(0, tmpTextProp.Length - 1);

                labelPauseAfterA.Content = string.Format(tmpTextProp, value);
                Exporter.PauseAfterA = value;
            }
        }

        private void WriteUserInputDataToExporter()
        {
            // IsChecked is a nullable bool, and .Value expects each checkbox to hold true or false
            // rather than null.
            Exporter.PlayQNumber = cbPlayNumber.IsChecked.Value;
            Exporter.PlayStartAnswer = cbPlayStartAnswer.IsChecked.Value;
            sliderPauseAfterQ_ValueChanged(this, null);
            sliderPauseAfterA_ValueChanged(this, null);

            // save user settings
            Benutzerdaten data = Benutzerverwaltung.Instance.Benutzerdaten;

            // The suffix must match the one in LoadUserSettings, so that vocabulary and question
            // settings load from the keys they were saved under.
            var propKey = Exporter.IsVokabelModus ? "_vok" : Empty;

            data.SaveDaten("SETTING_Mp3ExportPauseAfterQ" + propKey, Exporter.PauseAfterQ);
            data.SaveDaten("SETTING_Mp3ExportPauseAfterA" + propKey, Exporter.PauseAfterA);
            data.SaveDaten("SETTING_Mp3ExportPlayQuestionNumber" + propKey, Exporter.PlayQNumber);
            data.SaveDaten("SETTING_Mp3ExportPauseStartAnswer" + propKey, Exporter.PlayStartAnswer);
        }

        #endregion User Input Events

        private void Timer_Tick(object sender, EventArgs e)
        {
            // While audio plays, each tick flips the icon, giving one blink phase every 600 ms.
            if (AudioObject.IsPlayerPlaying)
            {
                if (imgSpeaker.Visibility == Visibility.Hidden)
                {
                    imgSpeaker.Visibility = Visibility.Visible;
                }
                else
                {
                    imgSpeaker.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                Timer.Stop();
                imgSpeaker.Visibility = Visibility.Hidden;
                btnTest.Content = "Probehören";
            }
        }

        /// <summary>
        /// Closing the window stops the blink timer and any preview, and cancels an export that is
        /// still running.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Timer.Stop();

            if (AudioObject.IsPlayerPlaying)
            {
                AudioObject.StopPlaying();
            }

            if (Exporter.IsRunning)
            {
                Exporter.CancelExport();
            }
        }

        private void linkOpenDirPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing a directory path to Process.Start opens it in the shell. Any failure,
                // including an empty path, shows the notice instead.
                System.Diagnostics.Process.Start(Exporter.LastExportDirPath);
            }
            catch
            {
                NewMessageBox.Show("Das Exportverzeichnis konnte nicht geöffnet werden!", "Hinweis", MessageBoxIcon.Hand);
            }
        }

        private void ShowOpenLinkIfPossible()
        {
            // The folder link is shown only when the last export path is set and still exists on
            // disk.
            if (IsNullOrEmpty(Exporter.LastExportDirPath) || !Directory.Exists(Exporter.LastExportDirPath))
            {
                linkOpenDirPath.Visibility = Visibility.Hidden;
            }
            else
            {
                linkOpenDirPath.Visibility = Visibility.Visible;
            }

            // The reselect link is shown only when a partial failure recorded question numbers.
            if (IsNullOrEmpty(NotExportedAufgabenNummern))
            {
                linkEditNotExported.Visibility = Visibility.Hidden;
            }
            else
            {
                linkEditNotExported.Visibility = Visibility.Visible;
            }
        }

        private void linkEditNotExported_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the flag and closes the window. Selecting the failed questions is left
            // to the code that opened the dialog.
            SelectNotExportedRequested = true;
            Close();
        }
    }
}
