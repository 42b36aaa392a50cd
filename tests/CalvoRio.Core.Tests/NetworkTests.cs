/*
 * Runs the networking code against loopback only. LocalWebServer, created once for the test class
 * as an xUnit class fixture, writes its own address into the UpdateServerUri setting and answers
 * on a background listener thread: files under the update-site folder, an echo of method and form
 * body, a slow path, an empty path, and an optional replacement release list. NetworkTests clears
 * that replacement in its constructor, which xUnit runs before every test, and checks that
 * WebUtilityEx points at the server. The other tests drive plain and TLS sockets, a TcpServer and
 * failing requests, capturing Trace output where log text is asserted.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalvoRio.Core.Collections;
using CalvoRio.Core.Networking;
using Xunit;

namespace CalvoRio.Core.Tests
{
    /// <summary>
    /// A loopback HTTP server on a free port serving stubs/update-site, /echo (method and form body as
    /// XML) and /slow; it points the UpdateServerUri appSetting at itself before WebUtilityEx is first used.
    /// </summary>
    public sealed class LocalWebServer : IDisposable
    {
        /// <summary>
        /// Resolved two levels up from this source file's folder, which CallerFilePath records at
        /// compile time, so it does not depend on the working directory.
        /// </summary>
        public static readonly string Site = Path.GetFullPath(Path.Combine(Here(), "../../stubs/update-site"));
        private readonly HttpListener _listener = new HttpListener();
        public readonly Uri Uri = new Uri($"http://127.0.0.1:{NetworkTests.FreePort()}/");
        /// <summary>Served in place of Software/Releases.txt when set.</summary>
        public string Releases;

        private static string Here([CallerFilePath] string file = null) => Path.GetDirectoryName(file);

        public LocalWebServer()
        {
            // The setting goes into this assembly's configuration file; Mono's RefreshSection does
            // nothing, so its cached configuration is dropped as well.
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            // The old value is removed first so Add does not meet a duplicate key.
            config.AppSettings.Settings.Remove("UpdateServerUri");
            config.AppSettings.Settings.Add("UpdateServerUri", Uri.ToString());
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
            // Both reflective steps use ?., so on runtimes without these private fields they do
            // nothing.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
            _listener.Prefixes.Add(Uri.ToString());
            _listener.Start();
            // The accept loop has no exit of its own; it ends when GetContext throws after the
            // listener closes. Requests go to the thread pool so /slow does not hold up others,
            // and the background thread never keeps the test process alive.
            new Thread(() => Utility.Try(() => { while (true) { var c = _listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } })) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext c)
        {
            // Routes are checked in this order: /slow sleeps three seconds and sends an empty 200;
            // /echo wraps the method and escaped request body in an echo element; Releases
            // replaces the release list when set; an existing file under Site is sent; /empty is
            // an empty 200; anything else is an empty 404.
            var path = c.Request.Url.AbsolutePath;
            var file = Path.Combine(Site, path.TrimStart('/'));
            byte[] body = new byte[0];
            if (path == "/slow")
                Thread.Sleep(3000);
            else if (path == "/echo")
                body = Encoding.UTF8.GetBytes($"<echo method=\"{c.Request.HttpMethod}\">{SecurityElement.Escape(new StreamReader(c.Request.InputStream).ReadToEnd())}</echo>");
            else if (path == "/Software/Releases.txt" && Releases != null)
                body = Encoding.UTF8.GetBytes(Releases);
            else if (File.Exists(file))
                body = File.ReadAllBytes(file);
            else if (path != "/empty")
                c.Response.StatusCode = 404;
            // The length is set to match the body, zero for the empty replies.
            c.Response.ContentLength64 = body.Length;
            // Write and close are wrapped in Utility.Try; a client such as the 500 ms request to
            // /slow may have hung up before the reply.
            Utility.Try(() => { c.Response.OutputStream.Write(body, 0, body.Length); c.Response.Close(); });
        }

        public void Dispose() => Utility.Try(_listener.Close);
    }

    /// <summary>
    /// On 127.0.0.1: NetworkUtility, SecureSocket (TCP and TLS), TcpServer and WebUtilityEx.
    /// </summary>
    public class NetworkTests : IClassFixture<LocalWebServer>
    {
        private readonly LocalWebServer _server;

        public NetworkTests(LocalWebServer server)
        {
            _server = server;
            // xUnit builds a new NetworkTests for each test while sharing the one server, so a
            // release override from one test is cleared before the next.
            _server.Releases = null;
            // Never let a request leave loopback.
            Assert.Equal(_server.Uri, WebUtilityEx.BaseUri);
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port; the listener stops at once so the caller
            // can bind that number itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A self-signed certificate with its private key: CertificateRequest where the runtime has it, else openssl (Mono).
        /// </summary>
        private static X509Certificate2 MakeCertificate()
        {
            try
            {
                return MakeCertificateWithRequest();
            }
            catch (TypeLoadException)
            {
                // The openssl files go to a fresh temporary folder, deleted once the PFX bytes are
                // read.
                var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                // The first command makes an unencrypted RSA key and a self-signed localhost
                // certificate; the second packs both into a PKCS#12 file protected by the password
                // t with the PBE and MAC settings named in its arguments.
                foreach (var args in new[] { "req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -subj /CN=localhost -days 2",
                    "pkcs12 -export -inkey k.pem -in c.pem -out c.pfx -passout pass:t -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
                    using (var p = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false }))
                        p.WaitForExit();
                var pfx = File.ReadAllBytes(Path.Combine(dir, "c.pfx"));
                Directory.Delete(dir, true);
                return new X509Certificate2(pfx, "t", X509KeyStorageFlags.Exportable);
            }
        }

        /// <summary>
        /// NoInlining keeps this method separate, so a missing CertificateRequest type fails when
        /// this method is compiled, inside MakeCertificate's try, rather than when MakeCertificate
        /// itself is compiled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static X509Certificate2 MakeCertificateWithRequest()
        {
            using (var rsa = RSA.Create(2048))
            using (var c = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
                return new X509Certificate2(c.Export(X509ContentType.Pfx, "t"), "t", X509KeyStorageFlags.Exportable);
        }

        private static string ReadText(Stream s, int count)
        {
            var b = new byte[count];
            var n = 0;
            // Read may return fewer bytes than asked, so the loop continues until count bytes
            // arrive or Read returns 0 at end of stream; a closed connection yields a shorter
            // string rather than a hang.
            for (int r; n < count && (r = s.Read(b, n, count - n)) > 0;) n += r;
            return Encoding.ASCII.GetString(b, 0, n);
        }

        [Fact]
        public void NetworkUtilityAddressesPortsAndDnsServers()
        {
            Assert.Equal(IPAddress.Loopback, NetworkUtility.GetAddress("127.0.0.1", out var error));
            Assert.Null(error);
            Assert.Contains(IPAddress.Loopback, NetworkUtility.LocalAddresses);
            Assert.True(NetworkUtility.IsLocalAddress(IPAddress.Loopback));
            Assert.False(NetworkUtility.IsLocalAddress(IPAddress.Parse("127.0.0.2")));

            // A listener makes its port unavailable on its own address only.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.True(NetworkUtility.CheckPort(port));
            Assert.False(NetworkUtility.IsPortAvailable(IPAddress.Loopback, port));
            Assert.True(NetworkUtility.IsPortAvailable(port));
            listener.Stop();
            Assert.True(NetworkUtility.IsPortAvailable(IPAddress.Loopback, port));

            // The DNS servers are read from the machine's settings; no lookup is made.
            var servers = new List<IPAddress>();
            // The callback accepts every server; GetDnsServerAddress must give the first one
            // enumerated, or IPAddress.None when there is none.
            NetworkUtility.EnumDnsServers(a => { servers.Add(a); return true; });
            Assert.Equal(servers.FirstOrDefault() ?? IPAddress.None, NetworkUtility.GetDnsServerAddress());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SecureSocketConnectListenAcceptAndTls(bool tls)
        {
            // Only the TLS case makes a certificate, and the trust delegate accepts exactly that
            // self-signed certificate by comparing hashes.
            var certificate = tls ? MakeCertificate() : null;
            Func<System.Net.Security.SslStream, X509Certificate, X509Chain, System.Net.Security.SslPolicyErrors, bool> trust =
                (stream, c, chain, errors) => c.GetCertHashString() == certificate.GetCertHashString();
            // ValidateRemoteCertificate is static, so the handler is removed in finally to keep it
            // from reaching other tests.
            SecureSocket.ValidateRemoteCertificate += trust;
            try
            {
                using (var listener = SecureSocket.CreateBindListen(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    var endPoint = (IPEndPoint)listener.LocalEndPoint;
                    // The server side accepts, secures if asked, waits 300 ms, answers pong only
                    // to ping, then waits for one more byte so its socket stays open until the
                    // client has read.
                    var served = Task.Run(() =>
                    {
                        using (var server = SecureSocket.Accept(listener))
                        {
                            if (tls) server.SecureAsServer(certificate);
                            // Longer than the client's 100 ms wait below, so that wait must time
                            // out.
                            Thread.Sleep(300);
                            server.Write(ReadText(server, 4) == "ping" ? "pong" : "fail");
                            server.Flush();
                            ReadText(server, 1);
                        }
                    });
                    using (var client = SecureSocket.Connect(endPoint, timeout: 2000, maxTimeout: 2000))
                    {
                        Assert.Equal(endPoint, client.RemoteEndPoint);
                        if (tls) client.SecureAsClient("localhost");
                        // Without TLS, IsSecured is false and SecurityInfo reports Is Encrypted:
                        // False.
                        Assert.Equal(tls, client.IsSecured);
                        Assert.Contains($"Is Encrypted: {tls}", client.SecurityInfo);
                        client.Write("ping");
                        // The 100 ms wait ends before the server's 300 ms delay, so it returns
                        // false with timedOut set; the 5 s wait then sees pong.
                        Assert.False(client.WaitForData(100, out var timedOut));
                        Assert.True(timedOut);
                        Assert.True(client.WaitForData(5000));
                        Assert.Equal("pong", ReadText(client, 4));
                        client.Write("x");
                    }
                    // Wait rethrows a fault from the server task as an AggregateException, failing
                    // the test here.
                    Assert.True(served.Wait(5000));
                }
            }
            finally
            {
                SecureSocket.ValidateRemoteCertificate -= trust;
            }
        }

        [Fact]
        public void TcpServerServesClientsAndLogs()
        {
            var log = new StringWriter();
            var trace = new TextWriterTraceListener(log);
            Trace.Listeners.Add(trace);
            var server = new TcpServer { ServerName = "EchoServer" };
            // Each accepted client is greeted with hello, read back below.
            server.ClientConnected += (s, socket) => socket.Write("hello");
            var endPoint = new IPEndPoint(IPAddress.Loopback, FreePort());
            try
            {
                server.Start(endPoint);
                // A second bind on the port in use names the port.
                Assert.Contains($"Port {endPoint.Port} is already in use.", Assert.ThrowsAny<Exception>(() => SecureSocket.CreateBindListen(endPoint)).Message);
                using (var client = SecureSocket.Connect(endPoint, timeout: 2000, maxTimeout: 2000))
                    Assert.Equal("hello", ReadText(client, 5));
                // Stopped before the log is read so the shut-down line is present; finally calls
                // Stop again, so on success it runs twice.
                server.Stop();
                Assert.False(server.IsRunning);
                Assert.Contains("EchoServer accepted a connection request from a host at 127.0.0.1", log.ToString());
                Assert.Contains("EchoServer has been shut down.", log.ToString());
            }
            finally
            {
                server.Stop();
                Trace.Listeners.Remove(trace);
            }
        }

        [Fact]
        public void ConnectRefusedOrToOwnPortGivesNull()
        {
            var log = new StringWriter();
            var trace = new TextWriterTraceListener(log);
            Trace.Listeners.Add(trace);
            try
            {
                var closed = new IPEndPoint(IPAddress.Loopback, FreePort());
                // Nothing listens on a port found free, so the connection is refused and Connect
                // returns null instead of throwing.
                Assert.Null(SecureSocket.Connect(closed, timeout: 500, maxTimeout: 500));
                using (var listener = SecureSocket.CreateBindListen(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    var own = (IPEndPoint)listener.LocalEndPoint;
                    // With the listener's own port as the second argument, Connect refuses,
                    // returns null and logs the refusal asserted below.
                    Assert.Null(SecureSocket.Connect(own, (ushort)own.Port, 500, 500));
                }
                Assert.Contains("Refusing to connect socket to local loopback port.", log.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(trace);
            }
        }

        [Fact]
        public void WebUtilityExRequestsAndUpdatePackages()
        {
            var echo = new Uri(_server.Uri, "echo");
            var form = new StringDictionary { { "a", "1" }, { "b", "x y&" } };
            // Without form data the request is a GET with an empty body.
            Assert.Equal("<echo method=\"GET\"></echo>", WebUtilityEx.GetString(echo));
            var xml = echo.GetXml(form);
            // With form data it becomes a POST, URL-encoded with the space as + and & as %26.
            Assert.Equal(("POST", "a=1&b=x+y%26"), (xml.GetAttribute("method"), xml.InnerText));
            using (var s = WebUtilityEx.GetStream(echo, out uint length, out string type, form))
                Assert.Equal(xml.OuterXml.Length, (int)length);

            // The update catalogue is the shipped stand-in site, newest first, with right sizes and hashes.
            var packages = WebUtilityEx.GetAllPackages();
            Assert.Equal(new uint[] { 2, 1 }, packages.Select(p => p.Version));
            // The lowercase name still finds the package, while an unknown name gives null.
            var latest = WebUtilityEx.GetLatestPackage("aircraftbuildlog", 5000);
            Assert.Equal((2u, new DateTime(2024, 6, 1), new Uri(_server.Uri, "Software/AircraftBuildLog-2.txt")), (latest.Version, latest.Date, latest.DownloadUri));
            Assert.Null(WebUtilityEx.GetLatestPackage("Other"));
            foreach (var p in packages)
                using (var ms = WebUtilityEx.Download(p.DownloadUri))
                {
                    // Each download must match the size and SHA-256 hash listed for it.
                    Assert.Equal(p.Size, (uint)ms.Length);
                    Assert.True(Hash.CheckStream(ms, p.Hash, Hash.HashTypes.SHA256));
                }
            var file = Path.GetTempFileName();
            try
            {
                WebUtilityEx.DownloadFile(latest.DownloadUri, file);
                Assert.True(Hash.CheckFile(file, latest.Hash, Hash.HashTypes.SHA256));
            }
            finally
            {
                File.Delete(file);
            }
            // An empty 200 reply gives null rather than an empty stream.
            Assert.Null(WebUtilityEx.Download(new Uri(_server.Uri, "empty")));
        }

        [Theory]
        [InlineData("refused", WebExceptionStatus.ConnectFailure)]
        [InlineData("slow", WebExceptionStatus.Timeout)]
        [InlineData("missing", WebExceptionStatus.ProtocolError)]
        public void FailedRequestsThrowWebException(string path, WebExceptionStatus status)
        {
            // refused targets a free port with no listener, slow outlasts the 500 ms timeout by
            // the server's three-second sleep, and missing gets a 404.
            var uri = path == "refused" ? new Uri($"http://127.0.0.1:{FreePort()}/") : new Uri(_server.Uri, path);
            var e = Assert.Throws<WebException>(() => WebUtilityEx.GetString(uri, timeoutMs: 500));
            // The thrown WebException carries the original one, with its status, as
            // InnerException.
            Assert.Equal(status, Assert.IsType<WebException>(e.InnerException).Status);
        }

        [Fact]
        public void BadReleaseLineAbortsOnlyItsOwnPackage()
        {
            var good = File.ReadAllText(Path.Combine(LocalWebServer.Site, "Software/Releases.txt"));
            // A malformed line for another package and a blank line are placed before the real
            // list.
            _server.Releases = "Other|x|2024-01-01|o.zip|1|ab|bad version\n\n" + good;
            // The bad line does not stop the real package being read: both versions still come
            // back.
            Assert.Equal(2, WebUtilityEx.GetAllPackages("AircraftBuildLog").Count);
            // Asking for the other package, in lowercase, reaches its bad line and throws with
            // Core's incompatible release message.
            var e = Assert.Throws<WebException>(() => WebUtilityEx.GetAllPackages("other"));
            Assert.Equal(new ResourceManager("CalvoRio.Core.Properties.Resources", typeof(Package).Assembly).GetString("ErrorIncompatibleSoftwareReleaseTextFile"), e.Message);
            // A list whose only line has one field fewer than the malformed line above also makes
            // GetLatestPackage throw.
            _server.Releases = "AircraftBuildLog|2|2024-01-01|a.zip|1|ab\n";
            Assert.Throws<WebException>(() => WebUtilityEx.GetLatestPackage("AircraftBuildLog"));
        }
    }
}
