/*
 * Small static helpers: a command-line switch check, opening Handbuch.html from the application
 * folder, showing an exception's message in an error box, and the audio folder location plus a
 * static vocabulary-mode flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using CommonLib.Generics;

namespace Fragenlernsoftware.Common.Helper
{
    public static class ArgsHelper
    {
        /// <summary>
        /// True when the program was started with /notheorie.
        /// </summary>
        public static bool IsTheorieDenied()
        {
            // Compares whole arguments, ignoring case: "/NOTHEORIE" counts, but "-notheorie" and
            // "/notheorie:1" do not.
            return Environment.GetCommandLineArgs().Any(arg => string.Equals(arg, "/notheorie", StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class ExtAppStarter
    {
        public static void OpenHandbuch()
        {
            string datei = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Handbuch.html");
            // Checked first, so a missing handbook gives a warning box instead of an exception
            // from Process.Start.
            if (File.Exists(datei))
            {
                Process.Start(datei);
            }
            else
            {
                NewMessageBox.Show("Das Handbuch wurde nicht gefunden.", "Handbuch", MessageBoxIcon.Warning);
            }
        }
    }

    public static class ErrorHandling
    {
        public static void CommonExceptionHandling(Exception exception)
        {
            // Shows only the top-level Message; inner exceptions and the stack trace are not
            // shown.
            NewMessageBox.Show("Es ist ein Fehler aufgetreten:\r\n" + exception.Message, "Fehler", MessageBoxIcon.Error);
        }
    }

    public static class AudioSupport
    {
        /// <summary>
        /// The folder with the questions' MP3 files.
        /// </summary>
        internal static readonly string AudioVerzeichnis = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Daten", "Audio");

        public static bool IsAudioSupportAvailable
        {
            // Only the folder's presence counts; the individual files are checked per question by
            // AudioExporter.HasAudio.
            get { return Directory.Exists(AudioVerzeichnis); }
        }

        public static bool IsVokabelMode { get; set; }
    }
}
