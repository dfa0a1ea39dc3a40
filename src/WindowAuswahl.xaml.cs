/*
 * The main selection window: it gathers questions from one of several tabs and opens the query,
 * learning, exam, print and audio-export windows for them. The constructor starts a
 * BackgroundWorker, loads window settings and data, sets tab visibility from license rights and
 * the database, and then selects the first visible tab. On the Fragen tab, every selection change
 * queues a Fragendefinition in a locked list and signals an AutoResetEvent. The worker computes a
 * catalog only for the newest definition and reports it through ProgressChanged on the UI thread,
 * which stores it and updates the status text. CheckButtonEnabled then sets each action button
 * from the selected tab and from that stored result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using CommonLib.Generics;

using FLPrinting;

using FragenLernsoftware.Auswahldefinition;
using FragenLernsoftware.Datenbank;
using Fragenlernsoftware.Common.Helper;
using Fragenlernsoftware.Controls.Controls;
using Fragenlernsoftware.Database.Database;
using Fragenlernsoftware.Database.Gruppen;
using Fragenlernsoftware.Design;
using Fragenlernsoftware.FragenControls.Auswahl;
using Fragenlernsoftware.FragenControls.FragenControls;
using Fragenlernsoftware.FragenkatalogTools;
using Fragenlernsoftware.License;
using Fragenlernsoftware.Properties;
using Fragenlernsoftware.Pruefung;
using Fragenlernsoftware.Statistic.Manager;
using Fragenlernsoftware.Statistic.Windows;
using Fragenlernsoftware.Theorie.Controls;

using Fragenlernsoftware.Common.Auswertung;
using Fragenlernsoftware.Common.Fragen;

using FlCommon.Generics;

using Application = System.Windows.Application;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.Forms.MessageBox;
using Settings = Fragenlernsoftware.Properties.Settings;

namespace Fragenlernsoftware.Windows
{
	public partial class WindowAuswahl
	{
		#region Properties

		/// <summary>
		/// Holds the most recent query or learning window; it is replaced in every round of
		/// RunAbfragenLoop and on every Lernen click.
		/// </summary>
		private WindowAbfrage AbfrageWindow { get; set; }

		#endregion Properties

		#region Variables

		/// <summary>
		/// Runs workerCreateFragenkatalog_DoWork for the lifetime of the window and reports each
		/// computed catalog back through ProgressChanged.
		/// </summary>
		private readonly BackgroundWorker workerCreateFragenkatalog;
		/// <summary>
		/// The last worker result that held at least one question, or null; in the code shown it is
		/// only read for its question count, to enable Abfragen and Lernen on the Fragen tab.
		/// </summary>
		private FragenKatalog _calcResultFragenKatalog;
		/// <summary>
		/// Pending definitions, newest first: CalcFragenkatalog inserts at index 0, and the worker
		/// takes element 0 and clears the rest. Example: three quick changes A, B, C leave [C, B,
		/// A], and only C is computed.
		/// </summary>
		private readonly List<Fragendefinition> _calcFragenDefList = new List<Fragendefinition>();
		/// <summary>
		/// Guards _calcFragenDefList and _calcIsWorking, which are shared by the UI thread and the
		/// worker thread.
		/// </summary>
		private readonly object _calcFragendefLock = new object();
		/// <summary>
		/// While true, ProgressChanged ignores incoming results. It starts true, and only the
		/// worker clears it, and only when no newer definition is waiting, so a result for an
		/// outdated selection is dropped.
		/// </summary>
		private bool _calcIsWorking = true;
		/// <summary>
		/// Wakes the worker. Because it resets automatically, several Set calls made before the
		/// worker waits release it only once, which fits taking just the newest definition.
		/// </summary>
		private readonly System.Threading.AutoResetEvent _calcEvent = new System.Threading.AutoResetEvent(false);

		#endregion Variables

		#region Public functions

		#endregion Public functions

		#region Private functions

		/// <summary>
		/// CTOR
		/// </summary>
		public WindowAuswahl()
		{
			// The splash screen stays up while settings and tooltips are applied, and is closed
			// before the first-start welcome window and the data load.
			var splash = KundenDesignLoader.Splash;
			splash.Show();
			try
			{
				InitializeComponent();
				KundenDesignLoader.SetWindowIcon(this);
				// The worker is started before any data exists; it immediately blocks in WaitOne
				// until CalcFragenkatalog queues the first definition.
				workerCreateFragenkatalog = new BackgroundWorker();
				workerCreateFragenkatalog.DoWork += workerCreateFragenkatalog_DoWork;
				workerCreateFragenkatalog.ProgressChanged += workerCreateFragenkatalog_ProgressChanged;
				workerCreateFragenkatalog.WorkerReportsProgress = true;
				workerCreateFragenkatalog.RunWorkerAsync();

				LoadUserSettings();
				InitToolTips();
				Title = KundenDesignLoader.ProductName;
				splash.Close();
				WindowFirstWelcome.ShowFirstTime();
				// InitData collapses tabs according to data and license, so it must run before
				// SetFirstTab, which picks the first tab still visible.
				InitData();
				//init tablist selection, selectes first item if any visible
				SetFirstTab();
			}
			catch (Exception e)
			{
				// Any exception during construction goes to the common handler; the window object
				// then exists but may be only partly initialised.
				ErrorHandling.CommonExceptionHandling(e);
			}

        }

        /// <summary>
        /// Moves and renames the Extras tab from the settings row, and swallows every exception so
        /// a bad row never stops the window from showing. A position of 0 or less leaves the XAML
        /// order unchanged.
        /// </summary>
        private void WindowAuswahl_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DataRow row = Datenbankverwaltung.GetInstance().GetEinstellungenRow();
                if (row == null)
                {
                    // Without a settings row, the caption and tab order from the XAML stay as they
                    // are.
                    return;
                }

                int tabPosition = row.GetDataAsInt("TabExtraPos");            
                string tabName = row.GetDataAsString("TabExtraName");
                if (!string.IsNullOrEmpty(tabName))
                {
                    tiExtrasCaption.Text = tabName;
                }
                if (tabPosition > 0)
                {
                    // The clamp uses the count before removal, so the largest index equals the
                    // count after removal and Insert appends the tab. Example: with 7 tabs,
                    // TabExtraPos 10 becomes 6; after Remove, 6 tabs remain and Insert(6) puts
                    // Extras last.
                    if (tabPosition > tcTabs.Items.Count - 1)
                    {
                        tabPosition = tcTabs.Items.Count - 1;
                    }
                    tcTabs.Items.Remove(tiExtras);
                    tcTabs.Items.Insert(tabPosition, tiExtras);
                }
            }           
            catch (Exception)
            {
            }            
        }

        /// <summary>
        /// Settings laden
        /// </summary>
        private void LoadUserSettings()
		{
			// WindowSettings
			Width = Settings.Default.WinAuswahl_Size.Width;
			Height = Settings.Default.WinAuswahl_Size.Height;
		    // A stored size of exactly 600×600, compared with a tolerance because the values are
		    // doubles, is treated as the default and enlarged to 800×700 when Theorie is licensed.
		    if (Math.Abs(Width-600) < 0.001 && Math.Abs(Height-600) < 0.001 && LicenseRightsManager.IsTheorieAllowed)
		    {
		        Width = 800;
		        Height = 700;
		    }
			// WindowState suchen
			if (Settings.Default.WinAuswahl_WindowState == WindowState.Maximized.ToString())
				WindowState = WindowState.Maximized;
			else
				WindowState = WindowState.Normal;
		}

		/// <summary>
		/// Alle Daten laden
		/// </summary>
		private void InitData()
		{
			// This branch only switches vocabulary mode on; a later call with vocabulary disabled
			// leaves the selection control, the search panels and AudioSupport as they are.
			if (Datenbankverwaltung.GetInstance().IsVokabelEnabled)
			{
				auswahlControl.IsVokabelnEnabled = true;
				auswahlSuche.Visibility = Visibility.Collapsed;
				auswahlSucheVokabeln.Visibility = Visibility.Visible;
				AudioSupport.IsVokabelMode = true;
			}
			// Everything is reread from the database on each call. InitData also runs after query
			// runs, exams and the settings dialog, so topic lists and statistics show the new
			// state.
			var themen = Datenbankverwaltung.GetInstance().GetThemen();
			var pruefungenThemen = Datenbankverwaltung.GetInstance().GetPruefungen();
			var minNr = Datenbankverwaltung.GetInstance().GetMinimaleFragenNr();
			var maxNr = Datenbankverwaltung.GetInstance().GetMaximaleFragenNr();
			// Übergabe der Daten an die Ausgabe
			auswahlControl.SetData(themen, pruefungenThemen, minNr, maxNr);
			// The statistics control gets the same topic list as the selection control.
			ctrlStatistikThema.SetData(themen);
			// Nur bei Daten in der Tabelle Pruefung wird der TabItem geladen
			tiPruefung.Visibility = pruefungenThemen.Count == 0 || !LicenseRightsManager.IsAllowed(LicenseRights.Pruefungen) ? Visibility.Collapsed : Visibility.Visible;
			// Prüfungssimulation laden
			auswahlPruefung.SetData(pruefungenThemen);
			// Titel
			InitTitel();
			// License rules are applied after the data, because they can hide tabs that the data
			// made visible. CheckButtonEnabled then matches the buttons to the tab that is
			// currently selected.
			InitLicense();
			CheckButtonEnabled();
		}

		private void InitLicense()
		{
			// && binds tighter than ||, so both tabs are hidden when vocabulary mode is on and
			// Hide_Vokabeln_Non_Test is not allowed, or whenever Abfragen is not allowed.
			if (Datenbankverwaltung.GetInstance().IsVokabelEnabled && !LicenseRightsManager.IsAllowed(LicenseRights.Hide_Vokabeln_Non_Test) ||
				!LicenseRightsManager.IsAllowed(LicenseRights.Abfragen))
			{
				tiStatistikAbfragen.Visibility = Visibility.Collapsed;
				tiFragen.Visibility = Visibility.Collapsed;
			}

			BildInfoLoader.HasLicenseKartenRight = LicenseRightsManager.IsAllowed(LicenseRights.KartenVollzugriff);
            
			if (!LicenseRightsManager.IsAllowed(LicenseRights.Statistik))
			{
				tiStatistik.Visibility = Visibility.Collapsed;
			}
			// Theorie is enabled by license or by a theorieliste.xml file in the Theorie folder
			// under the application base. The browser is marked as licensed even when
			// ArgsHelper.IsTheorieDenied keeps the tab hidden.
			if (LicenseRightsManager.IsTheorieAllowed || IsTheorieFileAvailable())
			{
				if (!ArgsHelper.IsTheorieDenied())
				{
					tiExtras.Visibility = Visibility.Visible;
				}
				TheorieBrowser.IsLicenced = true;
				browser.InitByLicencing();
			}
		}

		/// <summary>
		/// Any exception while building the path or checking the file counts as "not available".
		/// </summary>
		private bool IsTheorieFileAvailable()
		{
			bool result = false;
			try
			{
				result = System.IO.File.Exists(System.IO.Path.Combine(
					System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Theorie"),
					"theorieliste.xml"));
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Set first visible tab selected
		/// </summary>
		private void SetFirstTab()
		{
			// Items are TabItems in tab order. If no tab is visible, the current selection is left
			// unchanged.
			foreach (TabItem tabItem in tcTabs.Items)
			{
				if (tabItem.Visibility == Visibility.Visible)
				{
					tcTabs.SelectedItem = tabItem;
					return;
				}
			}
		}

		/// <summary>
		/// Titel anzeigen
		/// </summary>
		private void InitTitel()
		{
            try
            {
                // If the subtitle lookup throws, the title is not set either, because it comes
                // after it in the same try block.
                ctrlTitel.UnterTitel = Gruppenverwaltung.Instance.ZielScheinDescription;
				ctrlTitel.Titel = KundenDesignLoader.ProductName;
			}
			catch
			{
			    //invalid gruppen config, do nothing
			}
		}

		/// <summary>
		/// Each tooltip appears after a 1500 ms initial delay, the unit of
		/// ToolTipService.InitialShowDelay.
		/// </summary>
		private void InitToolTips()
		{
			btnOptions.ToolTip = Properties.Resources.Str_Tt_BtnAppOptions;
			btnOptions.SetValue(ToolTipService.InitialShowDelayProperty, 1500);

			btnLernen.ToolTip = Properties.Resources.StrTt_BtnLernen;
			btnLernen.SetValue(ToolTipService.InitialShowDelayProperty, 1500);

			btnAbfragen.ToolTip = Properties.Resources.StrTt_BtnAbfragen;
			btnAbfragen.SetValue(ToolTipService.InitialShowDelayProperty, 1500);

			btnAudioExport.ToolTip = Properties.Resources.StrTt_BtnMP3Export;
			btnAudioExport.SetValue(ToolTipService.InitialShowDelayProperty, 1500);

			btnPruefung.ToolTip = Properties.Resources.StrTt_BtnPruefung;
			btnPruefung.SetValue(ToolTipService.InitialShowDelayProperty, 1500);

			btnClose.ToolTip = string.Format(Properties.Resources.StrTt_BtnCloseApplicationNamed, System.Windows.Forms.Application.ProductName);
			btnClose.SetValue(ToolTipService.InitialShowDelayProperty, 1500);

			iconInfofenster.ToolTip = Properties.Resources.StrTt_ImageInfo;
			iconInfofenster.SetValue(ToolTipService.InitialShowDelayProperty, 1500);

			iconHandbuch.ToolTip = Properties.Resources.StrTt_ImageHandbuch;
			iconHandbuch.SetValue(ToolTipService.InitialShowDelayProperty, 1500);
		}

		/// <summary>
		/// Hole gewählten Fragenkatalog
		/// </summary>
		/// <returns></returns>
		private FragenKatalog GetFragenkatalog(string title, eFragenControlMode startingMode)
		{
			// The catalog source depends on the selected tab; for tabs not listed here, such as
			// Statistik or Extras, the result is null. On the Fragen tab the catalog is rebuilt
			// synchronously rather than taken from _calcResultFragenKatalog.
			var selectedItem = tcTabs.SelectedItem as TabItem;
			if (selectedItem == tiFragen)
			{
				// Always evalutate the Fragendefintion, because the User may have changed it.
				Fragendefinition fraDef = auswahlControl.GetFragendefinition();
				return FragenkatalogGenerator.CreateFragenkatalog(title, fraDef, startingMode);
			}
				

			if (selectedItem == tiSuche)
			{
				var fragenSuchdefinition = listeSuche.GetFragendefinition();
				return FragenkatalogGenerator.CreateFragenkatalog(title, fragenSuchdefinition, startingMode);
			}

			if (selectedItem == tiStatistikAbfragen)
			{
				AuswertungsStand auswertung = ctrlStatistikAbfrage.SelectedAuswertungsStand;
				eKenntnisstandAuswahl kenntnisStand = ctrlStatistikAbfrage.SelectedKenntnisstandAuswahl;
				return FragenkatalogGeneratorWiederholung.CreateFragenKatalog(auswertung, kenntnisStand, startingMode);
			}
			
			if (selectedItem == tiPruefung)
			{
				// For the exam tab, title and startingMode are not passed on; the catalog comes
				// only from the selected topic number.
				return PruefungsRun.CreatePruefungsFragenkatalog(auswahlPruefung.GetSelectedThemaNr());
			}

			return null;
		}

		/// <summary>
		/// Pruefung-Button geklickt
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAbfragen_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// After the query rounds end, InitData reloads the data so the statistics include
				// the new results.
				FragenKatalog fragenkat = GetFragenkatalog("Abfrage", eFragenControlMode.Abfragen);
				RunAbfragenLoop(fragenkat);

				InitData();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Die aktuelle Auswahl ist zu umfangreich. Bitte ändern Sie Ihre Auswahl, da folgender Fehler aufgetreten ist: " + ex.Message,
					"Fragenauswahl",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Exclamation);
				throw;
            }
		}

        /// <summary>
        /// Export has no exception handling of its own. If the dialog asks for the questions that
        /// were not exported, they are selected and the Fragenauswahl tab is chosen.
        /// </summary>
        private void btnAudioExport_Click(object sender, RoutedEventArgs e)
        {
            // The export title names either vocabulary or questions, depending on the catalog
            // mode.
            var vokabelCatalog = Datenbankverwaltung.GetInstance().IsVokabelEnabled;
            string content = vokabelCatalog ? "Vokabeln" : "Fragen";            
            FragenKatalog fragenkat = GetFragenkatalog(string.Format("Export der {0} im Mp3-Format", content), eFragenControlMode.Abfragen);
            WindowAudioExport exportDialog = WindowAudioExport.Show(this, fragenkat);
            if (exportDialog != null && exportDialog.SelectNotExportedRequested)
            {
                auswahlControl.SetFragenSelectionByNumbers(exportDialog.NotExportedAufgabenNummern);
                tcTabs.SelectedItem = tiFragen;
            }
        }

		private void btnPruefung_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The license is checked on the click itself, even though the tab is already
				// hidden without it.
				if (!LicenseRightsManager.IsAllowed(LicenseRights.Pruefungen))
				{
					NewMessageBox.Show("Es liegt keine Lizenz hierfür vor!", "Lizenz", System.Windows.Forms.MessageBoxIcon.Exclamation);
					return;
				}
				bool showAbfrage;
				FragenKatalog catalog;
				// Start runs the exam, then reports through its out parameters whether a query
				// loop should follow and with which catalog.
				PruefungsRun.Start(auswahlPruefung.GetSelectedThemaNr(), this, out showAbfrage, out catalog);
				if (showAbfrage)
				{
					RunAbfragenLoop(catalog);
				}

				InitData();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Die aktuelle Auswahl ist zu umfangreich. Bitte ändern Sie Ihre Auswahl, da folgender Fehler aufgetreten ist: " + ex, 
					"Fragenauswahl", 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
		}

        /// <summary>
        /// Repeats query rounds until the user ends them. Each round shows a modal WindowAbfrage.
        /// If it closes without an evaluation, the loop stops. Otherwise the evaluation is recorded
        /// and the evaluation dialog is shown. Unless that dialog returns BeendenDialog, a repeat
        /// catalog is built from the chosen knowledge level and mode, and the next round starts
        /// with it.
        /// </summary>
        private void RunAbfragenLoop(FragenKatalog a_startFragenkatalog)
        {
            eAuswertungDialogResult result;
            AuswertungsStand newAuswertungsStand;
            do
            {
                AbfrageWindow = new WindowAbfrage(a_startFragenkatalog)
                {
                    Owner = this
                };
                AbfrageWindow.ShowDialog();
                // Cancelling leaves through break before result is assigned, so the loop condition
                // is never evaluated without a dialog result.
                if (!AbfrageWindow.BeendetMitAuswertung)
                {
                    // Abbrechen
                    break;
                }
                newAuswertungsStand = a_startFragenkatalog.GetAuswertungsstand();
                // Every completed round is added separately, so each repeat round becomes its own
                // evaluation entry.
                AuswertungsstandManager.Instance.Add(newAuswertungsStand);
                eKenntnisstandAuswahl kenntnisStand;
                eFragenControlMode wiederholungsMode;
                result = WindowAuswertung.ShowDialog(this, ref newAuswertungsStand, out kenntnisStand, out wiederholungsMode);
                if (result != eAuswertungDialogResult.BeendenDialog)
                {
                    // The repeat catalog uses a fresh GetAuswertungsstand call on the current
                    // catalog, not the value the dialog may have returned through ref.
                    a_startFragenkatalog = FragenkatalogGeneratorWiederholung
                        .CreateFragenKatalog(a_startFragenkatalog.GetAuswertungsstand(), kenntnisStand, wiederholungsMode);
                }
            } while (result != eAuswertungDialogResult.BeendenDialog);
        }

        /// <summary>
        /// Button Lernen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLernen_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Unlike the query path, learning does not reload the data afterwards.
				FragenKatalog fragenkat = GetFragenkatalog("Lernen", eFragenControlMode.Lernen);
				// Anwendung einstellen
				AbfrageWindow = new WindowAbfrage(fragenkat)
				{
					Owner = this
				};
				AbfrageWindow.ShowDialog();
			}
			catch (Exception)
			{
				throw;
			}
		}

        /// <summary>
        /// Button Drucken
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDrucken_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!LicenseRightsManager.IsAllowed(LicenseRights.Druck))
				{
					NewMessageBox.Show("Es liegt keine Lizenz hierfür vor!", "Lizenz", System.Windows.Forms.MessageBoxIcon.Exclamation);
					return;
				}
                // The print catalog gets an empty title and is handed to the dialog through
                // PrintFactory before the dialog is shown.
                FragenKatalog fragenkat = GetFragenkatalog(string.Empty, eFragenControlMode.Abfragen);
                var dialog = new WindowPrinting
                {
                    Owner = this
                };
                PrintFactory.SetFragenkatalog(dialog, fragenkat);
                dialog.ShowDialog();
            }
			catch (Exception ex)
			{
				MessageBox.Show("Die aktuelle Auswahl ist zu umfangreich. Bitte ändern Sie Ihre Auswahl, da folgender Fehler aufgetreten ist: " + ex.Message,
					"Fragenauswahl",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
		}

		#region set katalog worker

		/// <summary>
		/// double buffered database execution
		/// </summary>
		/// <param name="definition"></param>
		private void CalcFragenkatalog(Fragendefinition definition)
		{
			// The insert and the signal happen under the lock, so the worker's read-and-clear
			// never sees a half-updated list. Setting the event after the insert guarantees the
			// worker finds the entry.
			lock (_calcFragendefLock)
			{
				textCreateFragenauswahl.Text = "Ihre Fragenauswahl wird erstellt...";
				_calcFragenDefList.Insert(0, definition);
				_calcEvent.Set();
				CheckButtonEnabled();
			}
		}

		/// <summary>
		/// workerCreateFragenkatalog: exceute fragendefinition set in background
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void workerCreateFragenkatalog_DoWork(object sender, DoWorkEventArgs e)
		{
			// Each pass waits for the event, takes the newest definition under the lock, and
			// computes outside the lock, so the UI can keep queuing while a computation runs.
			bool cont = true;
			while (cont)
			{
				try
				{
					// Execution Event
					_calcEvent.WaitOne();
					// get last enq request
					Fragendefinition definition;
					lock (_calcFragendefLock)
					{
						if (_calcFragenDefList.Count > 0)
						{
							definition = _calcFragenDefList[0];
							_calcFragenDefList.Clear();
							_calcIsWorking = true;
						}
						else
						{
							// The list can be empty after a wake-up. Example: A is queued and
							// signalled, the worker wakes, then B is queued and signalled before
							// the worker locks; the worker takes B from [B, A], and the next
							// WaitOne returns at once with nothing left.
							definition = null;
						}
					}
					// Berechnung
					if (definition != null)
					{
						// Computed with an empty title in Lernen mode. The buttons later build
						// their own catalog, so this one only drives the count display and button
						// state.
						var fragenKat = FragenkatalogGenerator.CreateFragenkatalog("", definition, eFragenControlMode.Lernen);
						// Ergebnis in das Steuerelement übernehmen
						lock (_calcFragendefLock)
						{
							// If a newer definition arrived during the computation, the flag stays
							// true, so ProgressChanged discards this outdated result and the next
							// pass computes the newer one.
							if (_calcFragenDefList.Count == 0)
							{
								_calcIsWorking = false;
							}
						}
						// ReportProgress hands the catalog to ProgressChanged on the thread that
						// started the worker, here the UI thread.
						workerCreateFragenkatalog.ReportProgress(1, fragenKat);
					}
				}
				catch (System.Threading.ThreadAbortException)
				{
					// ResetAbort cancels the automatic rethrow of the abort, so the loop ends and
					// DoWork returns normally.
					cont = false;
					System.Threading.Thread.ResetAbort();
				}
				catch (Exception)
				{
					// Any other failure is reported as null, which the UI shows as an empty
					// selection once no newer request is pending.
					workerCreateFragenkatalog.ReportProgress(1, null);
				}
				finally
				{
					// Same rule as after the calculation: a newer definition keeps the flag set.
					lock (_calcFragendefLock)
					{
						if (_calcFragenDefList.Count == 0)
						{
							_calcIsWorking = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// workerCreateFragenkatalog: update GUI if notification
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void workerCreateFragenkatalog_ProgressChanged(object sender, ProgressChangedEventArgs args)
		{
			// Applies a result only when no newer request is pending. Example: a catalog with 42
			// questions shows "42 Fragen ausgewählt!" and is stored; a null or empty catalog
			// clears the stored result, which disables Abfragen and Lernen.
			try
			{
				lock (_calcFragendefLock)
				{
					var fragenkatalog = args.UserState as FragenKatalog;
					// Request complete?
					if (!_calcIsWorking)
					{
						if (fragenkatalog != null && fragenkatalog.AlleFragen.Count > 0)
						{
							textCreateFragenauswahl.Text = string.Format("{0} Fragen ausgewählt!", fragenkatalog.AlleFragen.Count);
							_calcResultFragenKatalog = fragenkatalog;
						}
						else
						{
							textCreateFragenauswahl.Text = "Die Auswahl enthält keine Fragen, bitte wählen Sie Ihre Fragen!";
							_calcResultFragenKatalog = null;
						}
						// Progressbar ausblenden
						progressbarCreateFragenauswahl.Visibility = Visibility.Collapsed;

						CheckButtonEnabled();
					}
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion set katalog worker

		/// <summary>
		/// Button (De-)Aktivieren
		/// </summary>
		private void CheckButtonEnabled()
		{
			// Example: on the exam tab with a topic selected, Prüfung and Drucken are visible and
			// enabled, while Abfragen and Lernen are collapsed. On tabs not listed, such as
			// Statistik or Extras, all flags stay false and Prüfung becomes Hidden, which unlike
			// Collapsed keeps its layout space.
			bool tabAbfragenLernenVisible = false;
			var tabAbfragenLernenButtonEnabled = false;
			bool tabPruefungVisible = false;
			var tabPruefungButtonEnabled = false;
			
			var selectedItem = tcTabs.SelectedItem as TabItem;
			if (selectedItem == tiFragen)
			{
				tabAbfragenLernenVisible = true;
				tabAbfragenLernenButtonEnabled = ((_calcResultFragenKatalog != null) && (_calcResultFragenKatalog.AnzahlFragen > 0));
			}
			else if (selectedItem == tiSuche)
			{
				tabAbfragenLernenVisible = true;
				tabAbfragenLernenButtonEnabled = listeSuche.IsSelected;
			}
			else if (selectedItem == tiStatistikAbfragen)
			{
				tabAbfragenLernenVisible = true;
				tabAbfragenLernenButtonEnabled = ctrlStatistikAbfrage.IsSelected;
			}
			else if (selectedItem == tiPruefung)
			{
				tabPruefungVisible = true;
				tabPruefungButtonEnabled = auswahlPruefung.IsSelected;
			}

			// Selection events can fire during InitializeComponent before the buttons are
			// assigned; in that case no button is changed.
			if (btnAbfragen != null)
			{
				btnAbfragen.IsEnabled = tabAbfragenLernenButtonEnabled;
				btnLernen.IsEnabled = tabAbfragenLernenButtonEnabled;
				
				var fragenLernenVisibility = tabAbfragenLernenVisible ? Visibility.Visible : Visibility.Collapsed;
				btnAbfragen.Visibility = fragenLernenVisibility;
				btnLernen.Visibility = fragenLernenVisibility;
				btnPruefung.Visibility = tabPruefungVisible ? Visibility.Visible : Visibility.Hidden;
				btnPruefung.IsEnabled = tabPruefungButtonEnabled;
				
				btnDrucken.Visibility = tabAbfragenLernenVisible || tabPruefungVisible ? Visibility.Visible : Visibility.Collapsed;
				btnDrucken.IsEnabled = tabAbfragenLernenButtonEnabled || tabPruefungButtonEnabled;

                // Audio export copies the print button's state before the Druck license is checked
                // below, so without Druck rights the export button can stay visible while printing
                // is collapsed.
                if (AudioSupport.IsAudioSupportAvailable && LicenseRightsManager.IsAudioSupportAllowed)
                {
                    btnAudioExport.Visibility = btnDrucken.Visibility;
                    btnAudioExport.IsEnabled = btnDrucken.IsEnabled;
                }
                else
                {
                    btnAudioExport.Visibility = Visibility.Collapsed;
                }
                
				if (!LicenseRightsManager.IsAllowed(LicenseRights.Druck))
				{
					btnDrucken.Visibility = Visibility.Collapsed;
				}
			}
		}
		#endregion Private functions

		#region Event functions

		/// <summary>
		/// Auswahl hat sich geändert
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void auswahlControl_SelectionChanged(object sender, EventArgs e)
		{
			// Each change queues a new definition, and the worker computes only the newest one.
			var definition = auswahlControl.GetFragendefinition();
			CalcFragenkatalog(definition);
			CheckButtonEnabled();
		}

		private void ctrlStatistikAbfrage_SelectionChanged(object sender, EventArgs e)
		{
			CheckButtonEnabled();
		}

		private void auswahlPruefung_SelectionChanged(object sender, EventArgs e)
		{
			CheckButtonEnabled();
		}

		private void listeSuche_SelectionChanged(object sender, EventArgs e)
		{
			CheckButtonEnabled();
		}

		/// <summary>
		/// tcTabs: selection changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tcTabs_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Entering the Fragen tab queues the current definition again, so the status text and
			// the stored result match the selection.
			if (tcTabs.SelectedItem == tiFragen)
			{
                var definition = auswahlControl.GetFragendefinition();
                CalcFragenkatalog(definition);
			    CheckButtonEnabled();
			}
		    else
		    {
		        CheckButtonEnabled();
		    }
		}

		/// <summary>
		/// Main.WindowClosing
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The size is stored only in the normal state, so a maximized window keeps the last
			// normal size for the next start. The database is disposed last, after the settings
			// are saved.
			Settings.Default.WinAuswahl_WindowState = WindowState.ToString();
			if (WindowState == WindowState.Normal)
				Settings.Default.WinAuswahl_Size = new System.Drawing.Size((int)Width, (int)Height);
			listeSuche.SetSettingsToUserSettings();
			Fragenlernsoftware.FragenControls.Properties.Settings.Default.Save();
			// close database connection
			Datenbankverwaltung.GetInstance().Dispose();
		}

		/// <summary>
		/// Button Close
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonCloseClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// options clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonOptionsClicked(object sender, RoutedEventArgs e)
		{
			var win = new WindowSettings
			{
				Owner = this
			};
			win.ShowDialog();
			// The settings dialog can change data or options, so everything is reloaded
			// afterwards.
			InitData();
		}

		/// <summary>
		/// button info clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnInfoImageClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The about dialog from KundenDesignLoader gets this window as its owner before it is
			// shown modally.
			Window aboutDialog = KundenDesignLoader.AboutDialog;
			aboutDialog.Owner = this;
			aboutDialog.ShowDialog();
		}

		/// <summary>
        /// button help clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHelpImageClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			ExtAppStarter.OpenHandbuch();
		}

		/// <summary>
		/// OnMouseEnter
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnImageMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Hovering raises an image's opacity to 0.9, and leaving restores 0.5; senders that
			// are not images are ignored.
			var img = sender as Image;
			if (img != null)
				img.Opacity = 0.9;
		}

		/// <summary>
		/// OnMouseLeave
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnImageMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			var img = sender as Image;
			if (img != null)
				img.Opacity = 0.5;
		}

		private void auswahlSuche_SearchRequest(object sender, SearchRequestEventArgs e)
		{
			int count;
			string searchError;
			// A null table means the search failed and searchError holds the reason; the old
			// result list is then cleared before the warning appears.
			DataTable fragenTabelle = Datenbankverwaltung.GetInstance().SearchFragen(e.SearchDefinition, out count, out searchError);
			if (fragenTabelle == null)
			{
				listeSuche.Clear();
				NewMessageBox.Show(string.Format("Ihre Suche konnte nicht ausgeführt werden, da folgender Fehler auftrat: \r\n{0}", searchError), "Suche", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				return;
			}
			string title = string.Format("Fragen mit folgenden Suchbegriffen: {0}.", e.SearchDefinition.SearchString);

			// Search results become a catalog in mode None, with a subtitle that names the search
			// string, and are shown in the result list.
			FragenKatalog katalog = FragenkatalogGenerator.CreateFragenkatalog(string.Empty, fragenTabelle, eFragenControlMode.None);
			katalog.UnterTitel = title;
			listeSuche.ShowSearchResult(katalog);
		}

		#endregion Event functions

		private void iconInfofenster_ImageFailed(object sender, ExceptionRoutedEventArgs e)
		{

		}

		#region tab header klick events

		/// <summary>
		/// Without a SelectedValuePath, SelectedValue is the item itself, so this selects the tab
		/// and raises tcTabs_SelectionChanged.
		/// </summary>
		private void tiFragen_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (!tiFragen.IsSelected)
			{
				tcTabs.SelectedValue = tiFragen;
			}
		}

		private void tiSuche_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (!tiSuche.IsSelected)
			{
				tcTabs.SelectedValue = tiSuche;
			}
		}

		private void tiPruefung_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (!tiPruefung.IsSelected)
			{
				tcTabs.SelectedValue = tiPruefung;
			}
		}

		private void tiStatistikAbfragen_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (!tiStatistikAbfragen.IsSelected)
			{
				tcTabs.SelectedValue = tiStatistikAbfragen;
			}
		}

		private void tiStatistik_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (!tiStatistik.IsSelected)
			{
				tcTabs.SelectedValue = tiStatistik;
			}
		}

		#endregion tab header klick events
    }
}
