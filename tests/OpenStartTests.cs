/*
 * Integration tests that start order_api.py from the stubs folder on a port found free at
 * construction, run the OpenStart assembly under mono with a URL-like argument, and compare its
 * standard output with a message built from orders.txt. Every child process gets LD_LIBRARY_PATH
 * set to the stubs folder. xUnit creates a new instance for each test, so each fact gets its own
 * API process and port, which Dispose kills.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace BriteLio.Tests
{
    // Runs the built OpenStart exe under Mono, as its users do, against the stand-ins in stubs/:
    // order_api.py on a free port, and the native libraries through LD_LIBRARY_PATH.
    public class OpenStartTests : IDisposable
    {
        private static readonly string Stubs = FindStubs();
        private readonly Process api;
        private readonly int port;

        public OpenStartTests()
        {
            // Binding to port 0 lets the OS pick a free loopback port; the listener is stopped so
            // order_api.py can bind the same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            api = Start("python3", "\"" + Path.Combine(Stubs, "order_api.py") + "\" " + port + " s3cret");
            // Blocks until order_api.py writes its first line, so no test sends a request before
            // then.
            api.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            api.Kill();
        }

        private static string FindStubs()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' directory until one holds stubs; at the file-system
            // root GetDirectoryName returns null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return Path.Combine(dir, "stubs");
        }

        private static Process Start(string fileName, string arguments)
        {
            var info = new ProcessStartInfo(fileName, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["LD_LIBRARY_PATH"] = Stubs;
            return Process.Start(info);
        }

        // The caller's window gets what the SendMessage stand-in writes on standard output.
        private static string RunOpenStart(string arguments, out int exitCode)
        {
            var process = Start("mono", "\"" + typeof(OpenStart.MainForm).Assembly.Location + "\" " + arguments);
            // Both streams are drained asynchronously before waiting, so a full pipe cannot stall
            // mono while WaitForExit waits.
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            Assert.True(process.WaitForExit(30000), "OpenStart did not end");
            error.Wait();
            exitCode = process.ExitCode;
            return output.Result.Trim();
        }

        private static string Message(string text)
        {
            // cbData is the UTF-8 byte count plus one, so a multi-byte ※ counts at its encoded
            // length; for "ab" it gives cbData=3.
            return "hWnd=4242 msg=74 dwData=8 cbData=" + (Encoding.UTF8.GetByteCount(text) + 1) + " lpData=" + text;
        }

        [Fact]
        public void SendsTheOrdersReceiverPhoneToTheCallersWindow()
        {
            var order = File.ReadAllLines(Path.Combine(Stubs, "orders.txt"))[0].Split(',');
            int exitCode;
            // The 4242 in the argument is the hWnd that Message expects back; order[0] goes out in
            // the URL and order[1] must come back after it.
            var output = RunOpenStart("\"http://127.0.0.1:" + port + "/※s3cret※4242※" + order[0] + "※7※print\"", out exitCode);
            Assert.Equal(0, exitCode);
            Assert.Equal(Message("print<<<※>>>" + order[0] + "<<<※>>>" + order[1]), output);
        }

        [Fact]
        public void ArgumentsSplitAtSpacesAreJoinedWithOneSpace()
        {
            var order = File.ReadAllLines(Path.Combine(Stubs, "orders.txt"))[1].Split(',');
            int exitCode;
            // The closing quote after label makes print a separate command-line argument.
            var output = RunOpenStart("\"http://127.0.0.1:" + port + "/※s3cret※4242※" + order[0] + "※7※label\" \"print\"", out exitCode);
            Assert.Equal(0, exitCode);
            Assert.Equal(Message("label print<<<※>>>" + order[0] + "<<<※>>>" + order[1]), output);
        }

        [Fact]
        public void FewerThanSixFieldsStopBeforeAnythingIsSent()
        {
            int exitCode;
            var output = RunOpenStart("\"http://127.0.0.1:" + port + "/※s3cret※4242※SN001※7\"", out exitCode);
            Assert.NotEqual(0, exitCode);
            Assert.Equal("", output);
        }
    }
}
