/*
 * Dialog listing available release packages and downloading the selected one, with every download
 * checked against the package's SHA-256 hash. It has two modes. When a firmware callback is
 * supplied, the package is downloaded into memory and passed to the callback, and the dialog
 * cannot close while installing. Otherwise the package is saved to a user-chosen file, and that
 * file's name is stored statically so the file is started when the application exits. SetStatus
 * switches the bottom row between a status label and the download/cancel buttons while work runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Collections;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Networking;
using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.ShapeControls;
using static CalvoRio.Core.Hash;

namespace CalvoRio.WinForms.Forms
{
	public class SoftwareUpdate : ModalForm
	{
		/// <summary>
		/// Static backing field, so the pending package file outlives any dialog instance.
		/// </summary>
		private static string _updatePackageFileName;

		public SoftwareUpdate()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A non-null callback puts the dialog in firmware mode; see IsFirmware.
		/// </summary>
		public SoftwareUpdate( Func<SoftwareUpdate, MemoryStream, bool> callback, string alternatePackageName ) : this()
		{
			AlternatePackageName = alternatePackageName;
			FirmwareInstallCallback = callback;

			if ( Constants.IsRunMode )
			{
				SaveDialogExtension = Properties.Resources.SaveDialogExtension;
				SaveDialogFilter = Properties.Resources.SaveDialogFilter;
			}
		}

		public string AlternatePackageName { get; set; }

		/// <summary>
		/// Any exception in the lambda, including the hash failure, comes back from ShowWaitCursor
		/// and is shown afterwards. InstallingFirmware is reset in finally, so the dialog can close
		/// again even when the callback throws. The dialog closes with OK only when the callback
		/// returns true.
		/// </summary>
		private void DownloadAndInstallFirmware() {
			SetStatus( Properties.Resources.DownloadingSoftware );

			var e = this.ShowWaitCursor( () =>
			{
				using ( var stream = WebUtilityEx.Download( SelectedPackage.DownloadUri ) )
				{
					SetStatus( Properties.Resources.VerifyingDigitalSignature );

					if ( CalvoRio.Core.Hash.CheckStream( stream, SelectedPackage.Hash, HashTypes.SHA256 ) )
					{
						InstallingFirmware = true;

						bool success;

						try
						{
							success = FirmwareInstallCallback( this, stream );
						}
						finally
						{
							InstallingFirmware = false;
						}

						if ( success )
							DialogResult = DialogResult.OK;
					}
					else
						throw new CryptographicException( GetDisplayText( Properties.Resources.ErrorFailedDigitalSignature ) );
				}
			} );

			SetStatus();

			if ( e != null )
				this.ShowException( e, GetDisplayText( Properties.Resources.ErrorFailedDownloadSoftware ) );
		}

		/// <summary>
		/// Downloading the same or an older version needs a Yes first. The suggested file name is
		/// the last URI path segment, e.g. "/files/setup.exe" gives "setup.exe".
		/// </summary>
		private void DownloadSoftware() {
			if ( (SelectedPackage.Version == Constants.AppVersion) && (this.ShowMessageBox( Properties.Resources.PromptDownloadSameVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No) )
				return;

			if ( (SelectedPackage.Version < Constants.AppVersion) && (this.ShowMessageBox( Properties.Resources.PromptDownloadOlderVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No) )
				return;

			var path = SelectedPackage.DownloadUri.AbsolutePath;
			_saveFileDialog.FileName = path.Substring( path.LastIndexOf( '/' ) + 1 );

			if ( _saveFileDialog.ShowDialog( this ) != DialogResult.OK )
				return;

			SetStatus( Properties.Resources.DownloadingSoftware );

			var e = this.ShowWaitCursor( () =>
			{
				WebUtilityEx.DownloadFile( SelectedPackage.DownloadUri, _saveFileDialog.FileName );

				SetStatus( Properties.Resources.VerifyingDigitalSignature );

				if ( !CalvoRio.Core.Hash.CheckFile( _saveFileDialog.FileName, SelectedPackage.Hash, HashTypes.SHA256 ) )
					throw new CryptographicException( GetDisplayText( Properties.Resources.ErrorFailedDigitalSignature ) );
			} );

			SetStatus();

			// On success the file name is stored, so the file is started when the application
			// exits, and the dialog closes with OK.
			if ( e == null )
			{
				ShowMessageBox( GetDisplayText( Properties.Resources.NotificationUpdateDownloaded ), MessageBoxButtons.OK, MessageBoxIcon.Information );

				UpdatePackageFileName = _saveFileDialog.FileName;
				DialogResult = DialogResult.OK;
			}
			else
				this.ShowException( e, GetDisplayText( Properties.Resources.ErrorFailedDownloadSoftware ) );
		}

		private void DownloadAndInstall( object sender, EventArgs e ) {
			if ( IsFirmware )
				DownloadAndInstallFirmware();
			else
				DownloadSoftware();
		}

		private Func<SoftwareUpdate, MemoryStream, bool> FirmwareInstallCallback { get; }

		/// <summary>
		/// In firmware mode, the software wording is swapped for firmware wording in both lower and
		/// upper case. Null passes through.
		/// </summary>
		private string GetDisplayText( string s ) {
			return IsFirmware && (s != null) ? s.Replace( Properties.Resources.SoftwareLower, Properties.Resources.FirmwareLower ).Replace( Properties.Resources.SoftwareUpper, Properties.Resources.FirmwareUpper ) : s;
		}

		private bool _installingFirmware;

		private bool InstallingFirmware {
			get => _installingFirmware;
			set {
				// When set to true, the status changes to the preparing-firmware message. When set
				// to false, SetStatus(null) hides the status and shows the buttons again.
				if ( _installingFirmware != value )
				{
					_installingFirmware = value;
					SetStatus( value ? Properties.Resources.PreparingFirmwareUpgrade : null );
				}
			}
		}

		public bool IsFirmware => FirmwareInstallCallback != null;

		public Func<string, IList<Package>> NeedPackagesCallback { get; set; }

		protected override void OnClosing( CancelEventArgs e ) {
			// Closing is refused while the firmware callback is running.
			e.Cancel = InstallingFirmware;

			base.OnClosing( e );
		}

		protected override void OnLoad( EventArgs e ) {
			_availableVersionsGroup.Text = GetDisplayText( Properties.Resources.AvailableSoftware );
			_downloadButton.Text = GetDisplayText( Properties.Resources.DownloadAndInstallSoftware );
			Text = GetDisplayText( Properties.Resources.SoftwareUpdates );

			// The form is shown and painted before the package list is fetched, so the status is
			// visible during the wait.
			Show();
			Refresh();

			base.OnLoad( e );

			SetStatus( Properties.Resources.DownloadingSoftwareReleaseInformation );

			// The busy status stays for at least one second, and messages keep being pumped while
			// waiting.
			var minEndTime = DateTime.Now.AddSeconds( 1.0 );

			// BeginUpdate and EndUpdate sit outside the wrapped work, so EndUpdate runs even if
			// fetching fails.
			_packages.BeginUpdate();

			var error = this.ShowWaitCursor( () =>
			{
				var items = _packages.Items;
				var packageName = AlternatePackageName ?? Constants.PackageName;

				// NeedPackagesCallback, when set, replaces the web lookup. The subitem order
				// (date, size, notes) matches the column order in InitializeComponent. Size uses
				// integer division, so 1536 bytes shows as "1 KB".
				foreach ( var pkg in NeedPackagesCallback != null ? NeedPackagesCallback( packageName ) : WebUtilityEx.GetAllPackages( packageName, 30000 ) )
				{
					var item = items.Add( pkg.Version.ToString() );
					item.Tag = pkg;
					item.SubItems.AddRange( new[] { pkg.Date.ToShortDateString(), $"{pkg.Size / 1024} KB", pkg.ReleaseNotes } );
				}

				_packages.AutoSizeColumns();

				// Selecting the first item raises SelectedIndexChanged, which enables the download
				// button.
				if ( items.Count > 0 )
					_packages.Items[ 0 ].Selected = true;

				while ( DateTime.Now < minEndTime )
					Application.DoEvents();
			} );

			_packages.EndUpdate();
			SetStatus();

			if ( error != null )
				this.ShowException( error, GetDisplayText( Properties.Resources.ErrorFailedDownloadSoftwareInformation ) );
		}

		private void PackageDoubleClicked( object sender, EventArgs e ) {
			if ( SelectedPackage != null )
				DownloadAndInstall( sender, e );
		}

		/// <summary>
		/// MultiSelect is off, so at most one item is selected, and its Tag holds the Package added
		/// in OnLoad.
		/// </summary>
		private void PackageSelectionChanged( object sender, EventArgs e ) {
			var items = _packages.SelectedItems;
			SelectedPackage = items.Count > 0 ? (Package)items[ 0 ].Tag : null;
			_downloadButton.Enabled = SelectedPackage != null;
		}

		public string SaveDialogExtension { get => _saveFileDialog.DefaultExt; set => _saveFileDialog.DefaultExt = value; }

		public string SaveDialogFilter { get => _saveFileDialog.Filter; set => _saveFileDialog.Filter = value; }

		private Package SelectedPackage { get; set; }

		public void SetStatus( string status = null ) {
			status = GetDisplayText( status );

			// A non-null status hides the download and cancel buttons and shows the label. Setting
			// ShowCancelButton also reruns the button layout. DoEvents lets the label paint before
			// the blocking work continues.
			_downloadButton.Visible = ShowCancelButton = status == null;
			_status.Text = status;

			if ( status != null )
			{
				_status.Visible = true;
				_status.Refresh();
				Application.DoEvents();
			}
			else
				_status.Visible = false;
		}

		public static string UpdatePackageFileName {
			get => _updatePackageFileName;
			set {
				// Unsubscribing first keeps at most one ExitApplication handler attached.
				// Assigning null leaves it detached.
				Application.ApplicationExit -= ExitApplication;

				if ( (_updatePackageFileName = value) != null )
					Application.ApplicationExit += ExitApplication;
			}
		}

		private static void ExitApplication( object sender, EventArgs e ) {
			// The stored package file is started with Process.Start, wrapped in Utility.Try.
			Utility.Try( () => Process.Start( UpdatePackageFileName ) );
		}

		#region Designer

		private IContainer components = null;

		protected override void Dispose( bool disposing ) {
			if ( disposing && (components != null) )
				components.Dispose();

			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout. The OK button is hidden, and the download button and status label share
		/// the bottom row, which SetStatus toggles between.
		/// </summary>
		private void InitializeComponent() {
			_availableVersionsGroup = new GroupPanel();
			_packages = new ListViewEx();
			_status = new LabelEx();
			_downloadButton = new StandardButton();
			_saveFileDialog = new SaveFileDialog();
			ColumnHeader columnHeader1 = new ColumnHeader();
			ColumnHeader columnHeader2 = new ColumnHeader();
			ColumnHeader columnHeader4 = new ColumnHeader();
			ColumnHeader columnHeader3 = new ColumnHeader();
			_availableVersionsGroup.SuspendLayout();
			SuspendLayout();
			// 
			// columnHeader1
			// 
			columnHeader1.Text = "Version Number";
			columnHeader1.Width = 100;
			// 
			// columnHeader2
			// 
			columnHeader2.Text = "Release Date";
			columnHeader2.Width = 100;
			// 
			// columnHeader4
			// 
			columnHeader4.Text = "Release Notes";
			columnHeader4.Width = 452;
			// 
			// columnHeader3
			// 
			columnHeader3.Text = "Download Size";
			columnHeader3.Width = 100;
			// 
			// _availableVersionsGroup
			// 
			_availableVersionsGroup.Controls.Add( _packages );
			_availableVersionsGroup.Location = new System.Drawing.Point( 12, 12 );
			_availableVersionsGroup.Name = "_availableVersionsGroup";
			_availableVersionsGroup.Size = new System.Drawing.Size( 776, 276 );
			_availableVersionsGroup.TabIndex = 0;
			// 
			// _packages
			// 
			_packages.BackColor = System.Drawing.Color.White;
			_packages.BorderStyle = BorderStyle.None;
			_packages.Columns.AddRange( new ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3, columnHeader4 } );
			_packages.Font = new System.Drawing.Font( "Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel );
			_packages.HideSelection = false;
			_packages.Location = new System.Drawing.Point( 1, 24 );
			_packages.MultiSelect = false;
			_packages.Name = "_packages";
			_packages.OwnerDraw = true;
			_packages.Size = new System.Drawing.Size( 774, 251 );
			_packages.TabIndex = 0;
			_packages.UseCompatibleStateImageBehavior = false;
			_packages.SelectedIndexChanged += PackageSelectionChanged;
			_packages.DoubleClick += PackageDoubleClicked;
			// 
			// _status
			// 
			_status.BackColor = System.Drawing.Color.Black;
			_status.BorderStyle = BorderStyle.FixedSingle;
			_status.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0 );
			_status.ForeColor = System.Drawing.Color.White;
			_status.Location = new System.Drawing.Point( 11, 298 );
			_status.Name = "_status";
			_status.Size = new System.Drawing.Size( 779, 30 );
			_status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _downloadButton
			// 
			_downloadButton.Enabled = false;
			_downloadButton.Shape.ImageOptions.OffsetX = 4;
			_downloadButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.ImageDown;
			_downloadButton.Location = new System.Drawing.Point( 12, 299 );
			_downloadButton.Name = "_downloadButton";
			_downloadButton.Size = new System.Drawing.Size( 658, 28 );
			_downloadButton.Click += DownloadAndInstall;
			// 
			// _saveFileDialog
			// 
			_saveFileDialog.DefaultExt = "exe";
			_saveFileDialog.Title = "Choose Download Location";
			// 
			// SoftwareUpdate
			// 
			ClientSize = new System.Drawing.Size( 800, 339 );
			Controls.Add( _downloadButton );
			Controls.Add( _availableVersionsGroup );
			Controls.Add( _status );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Name = "SoftwareUpdate";
			ShowOkButton = false;
			_availableVersionsGroup.ResumeLayout( false );
			ResumeLayout( false );

		}

		private GroupPanel _availableVersionsGroup;
		private ListViewEx _packages;
		private StandardButton _downloadButton;
		private LabelEx _status;
		private SaveFileDialog _saveFileDialog;

		#endregion Designer
	}
}
