/*
 * Runs the software-update dialog against a local HTTP server that serves files from
 * stubs/update-site, optionally replacing Releases.txt. The server fixture picks a free port,
 * writes it into the UpdateServerUri appSetting and starts a listener thread, all before
 * WebUtilityEx reads its base address. Drive answers the modal dialogs the update flow opens,
 * using a WinForms timer on the UI thread. The tests then check the messages shown, the package
 * rows, the saved file and the bytes given to the firmware callback. A test that stops the server
 * starts it again, and each test clears the Releases override.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CalvoRio.Core;
using CalvoRio.Core.Networking;
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.Properties;
using Xunit;

namespace CalvoRio.WinForms.Tests
{
    /// <summary>
    /// The update server on 127.0.0.1 and a free port, serving stubs/update-site; the UpdateServerUri
    /// appSetting points at it before WebUtilityEx is first used.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so the site is found
        /// relative to the source tree, not the output folder.
        /// </summary>
        public static readonly string Site = Path.GetFullPath(Path.Combine(Here(), "../../stubs/update-site"));
        public readonly Uri Uri;
        /// <summary>Served in place of Software/Releases.txt when set.</summary>
        public string Releases;
        private HttpListener _listener;

        private static string Here([CallerFilePath] string file = null) => Path.GetDirectoryName(file);

        public UpdateServer()
        {
            // Port 0 lets the system pick a free port. The listener is stopped once the number is
            // known, and the HttpListener reuses that number.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Uri = new Uri($"http://127.0.0.1:{((IPEndPoint)l.LocalEndpoint).Port}/");
            l.Stop();
            // The setting goes into this assembly's configuration file; Mono's RefreshSection does
            // nothing, so its cached configuration is dropped as well.
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            // The setting is removed before being added, so a value left in the file by an earlier
            // run is replaced.
            config.AppSettings.Settings.Remove("UpdateServerUri");
            config.AppSettings.Settings.Add("UpdateServerUri", Uri.ToString());
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
            // Both reflected fields are looked up with ?., so where they do not exist the lookups
            // yield null and these two lines do nothing.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
            Start();
        }

        public void Start()
        {
            // Each Start replaces _listener, so Dispose always closes the newest listener, and
            // Start can run again after Dispose on the same Uri.
            var listener = _listener = new HttpListener();
            listener.Prefixes.Add(Uri.ToString());
            listener.Start();
            // The thread is a background thread, so it cannot keep the test process alive. Its
            // loop ends when GetContext throws after the listener closes.
            new Thread(() => Utility.Try(() => { while (true) Serve(listener.GetContext()); })) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext c)
        {
            var path = c.Request.Url.AbsolutePath.TrimStart('/');
            var file = Path.Combine(Site, path);
            // For example, "/Software/Releases.txt" becomes "Software/Releases.txt", which is
            // served from Releases when that is set. Other paths come from disk, and a missing
            // file gives null, which is answered below with 404 and an empty body.
            var body = path == "Software/Releases.txt" && Releases != null ? Encoding.UTF8.GetBytes(Releases) : File.Exists(file) ? File.ReadAllBytes(file) : null;
            c.Response.StatusCode = body == null ? 404 : 200;
            c.Response.ContentLength64 = body?.Length ?? 0;
            Utility.Try(() => { c.Response.OutputStream.Write(body ?? new byte[0], 0, body?.Length ?? 0); c.Response.Close(); });
        }

        public void Dispose() => Utility.Try(_listener.Close);
    }

    /// <summary>
    /// The update dialog against the local update server, opened from the About box.
    /// </summary>
    public class SoftwareUpdateTests : IClassFixture<UpdateServer>
    {
        private readonly UpdateServer _server;

        /// <summary>
        /// xUnit shares one fixture across the class but runs this constructor for every test, so a
        /// Releases override from an earlier test is cleared here.
        /// </summary>
        public SoftwareUpdateTests(UpdateServer server)
        {
            _server = server;
            _server.Releases = null;
            Constants.Initialize(LicenseTypes.Free, "Aircraft Build Log", "AircraftBuildLog");
            // Never let a request leave loopback.
            Assert.Equal(_server.Uri, WebUtilityEx.BaseUri);
        }

        /// <summary>
        /// The declaring type is passed explicitly because GetField with NonPublic does not return
        /// private fields declared on a base class, such as FileDialog's.
        /// </summary>
        private static object Field(object o, Type type, string name) => type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// Runs open while a timer answers what comes up on top: message boxes (text returned, Yes to
        /// questions), the save dialog (saveAs) and the loaded update dialog (onLoaded); 30 s at most.
        /// </summary>
        private static List<string> Drive(Action open, string saveAs = null, Action<SoftwareUpdate> onLoaded = null)
        {
            var messages = new List<string>();
            var done = new HashSet<Form>();
            SoftwareUpdate update = null;
            var ticks = 0;
            // The timer ticks on the UI thread, so it keeps firing while open() blocks in a modal
            // loop. 300 ticks of 100 ms give the 30 s limit.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The last visible open form is taken as the one on top. Once seen, the
                    // SoftwareUpdate is remembered, so its owned save dialog can be recognised
                    // later.
                    var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    update = top as SoftwareUpdate ?? update;
                    // The done set makes each form get answered once, even while it stays open
                    // across later ticks.
                    if (top == null || done.Contains(top))
                        return;
                    if (++ticks > 300)
                        top.DialogResult = DialogResult.Cancel;
                    else if (top.GetType().Name == "MessageBoxForm")
                    {
                        done.Add(top);
                        messages.Add((string)Field(top, top.GetType(), "msgbox_text"));
                        // YesNo questions get Yes, which includes the offer of details, and every
                        // other box gets OK.
                        top.DialogResult = (MessageBoxButtons)Field(top, top.GetType(), "msgbox_buttons") == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
                    }
                    else if (top == update && onLoaded != null && Ui.Find<Control>(top, "_downloadButton").Visible)
                    {
                        done.Add(top);
                        // The callback is queued with BeginInvoke rather than run inside the tick,
                        // because it opens further modal dialogs.
                        top.BeginInvoke((Action)(() => onLoaded(update)));
                    }
                    else if (update != null && top.Owner == update && saveAs != null)
                    {
                        done.Add(top);
                        // The save dialog is answered through its private name box and Save
                        // button, reached by the base FileDialog type.
                        var dialog = Field(update, typeof(SoftwareUpdate), "_saveFileDialog");
                        ((Control)Field(dialog, typeof(FileDialog), "fileNameComboBox")).Text = saveAs;
                        ((Button)Field(dialog, typeof(FileDialog), "openSaveButton")).PerformClick();
                    }
                };
                timer.Start();
                open();
            }
            // A count above 300 means the timeout cancelled a dialog, and the messages collected
            // so far go into the failure text.
            Assert.True(ticks <= 300, "A dialog was left open: " + string.Join(" | ", messages));
            return messages;
        }

        /// <summary>
        /// Each package becomes "text,selected", joined with ';'. For example, "2,True;1,False"
        /// means release 2 is listed first and selected.
        /// </summary>
        private static string Rows(SoftwareUpdate update) => string.Join(";", Ui.Find<ListView>(update, "_packages").Items.Cast<ListViewItem>().Select(i => $"{i.Text},{i.Selected}"));

        [Fact]
        public void AboutChecksForUpdatesAndDownloadsTheNewestRelease()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var saveAs = Path.Combine(dir, "AircraftBuildLog-2.txt");
            string rows = null;
            try
            {
                using (var about = Ui.Shown(new About()))
                {
                    var messages = Drive(() => Ui.Click(Ui.Find<Control>(about, "checkForUpdatesButton")), saveAs, u =>
                    {
                        rows = Rows(u);
                        // Mono's dialog otherwise opens its last folder, and hangs when that is gone.
                        ((FileDialog)Field(u, typeof(SoftwareUpdate), "_saveFileDialog")).InitialDirectory = dir;
                        Ui.Click(Ui.Find<Control>(u, "_downloadButton"));
                    });
                    // The rows are captured when the dialog first shows its download button,
                    // before the download starts.
                    Assert.Equal("2,True;1,False", rows);
                    Assert.Equal(Resources.NotificationUpdateDownloaded, messages.LastOrDefault());
                }
                Assert.Equal(File.ReadAllBytes(Path.Combine(UpdateServer.Site, "Software/AircraftBuildLog-2.txt")), File.ReadAllBytes(saveAs));
                // The static file name is reset in finally, so it does not carry over into other
                // tests.
                Assert.Equal(saveAs, SoftwareUpdate.UpdatePackageFileName);
            }
            finally
            {
                SoftwareUpdate.UpdatePackageFileName = null;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FirmwareModeHandsTheVerifiedStreamToTheCallback()
        {
            byte[] received = null;
            // This constructor, with a callback and a name, is the firmware mode. Its callback
            // here keeps the bytes and reports success with true.
            using (var update = new SoftwareUpdate((u, stream) => { received = stream.ToArray(); return true; }, "AircraftBuildLog"))
            {
                // Empty means no message box appeared on the way to a successful firmware update.
                Assert.Empty(Drive(() =>
                {
                    update.Show();
                    Ui.Click(Ui.Find<Control>(update, "_downloadButton"));
                }));
                Assert.Equal(DialogResult.OK, update.DialogResult);
            }
            Assert.Equal(File.ReadAllBytes(Path.Combine(UpdateServer.Site, "Software/AircraftBuildLog-2.txt")), received);
        }

        [Fact]
        public void FirmwareCallbackThatThrowsLeavesTheDialogClosable()
        {
            // The callback throws, so the download ends in an error box and the dialog must still
            // close afterwards.
            using (var update = new SoftwareUpdate((u, stream) => throw new IOException("device gone"), "AircraftBuildLog"))
            {
                var messages = Drive(() =>
                {
                    update.Show();
                    Ui.Click(Ui.Find<Control>(update, "_downloadButton"));
                });
                Assert.StartsWith("IOException: device gone", messages.LastOrDefault());
                update.Close();
                Assert.False(update.Visible);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WrongHashOrUnreachableServerShowsItsError(bool reachable)
        {
            var good = File.ReadAllText(Path.Combine(UpdateServer.Site, "Software/Releases.txt"));
            // Releases.txt is served with the real file's hash replaced by a different
            // 64-character string, so the download cannot pass the signature check.
            _server.Releases = good.Replace(new Hash().FromFile(Path.Combine(UpdateServer.Site, "Software/AircraftBuildLog-2.txt")), new string('0', 64));
            // In the unreachable case the listener is closed before the dialog asks for the
            // release list.
            if (!reachable)
                _server.Dispose();
            var called = false;
            try
            {
                // The lambda's value is the assignment's true. A call would only show up through
                // the called flag.
                using (var update = new SoftwareUpdate((u, stream) => called = true, "AircraftBuildLog"))
                {
                    var messages = Drive(() =>
                    {
                        update.Show();
                        if (reachable)
                            Ui.Click(Ui.Find<Control>(update, "_downloadButton"));
                    });
                    // Firmware mode says firmware where the texts say software; Yes to "details" shows the exception.
                    string Firmware(string s) => s.Replace(Resources.SoftwareLower, Resources.FirmwareLower).Replace(Resources.SoftwareUpper, Resources.FirmwareUpper);
                    // Two messages are expected: the error, then the details shown after Yes.
                    Assert.Equal(2, messages.Count);
                    Assert.StartsWith(Firmware(reachable ? Resources.ErrorFailedDownloadSoftware : Resources.ErrorFailedDownloadSoftwareInformation), messages[0]);
                    Assert.StartsWith(reachable ? "CryptographicException: " + Firmware(Resources.ErrorFailedDigitalSignature) : "WebException: ", messages[1]);
                    // With the server reachable the list still loads; unreachable, it stays empty.
                    Assert.Equal(reachable ? "2,True;1,False" : "", Rows(update));
                }
                Assert.False(called);
            }
            finally
            {
                // The server is restarted on the same Uri, so later tests sharing the fixture can
                // reach it.
                if (!reachable)
                    _server.Start();
            }
        }
    }
}
