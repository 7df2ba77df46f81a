/*
 * Runs EventUploader.exe end to end in a fresh folder for each test. The tests write
 * AgentConfig.dat there as Base64 JSON and UploaderConfig.xml with Base64 element values, and put
 * event files in its pool subfolder. Tests that need a server start ServiceStub.exe on a free
 * port; it serves the SAS API and the event endpoint and appends each accepted event to
 * received.txt, so the line count shows how many events arrived. xUnit builds a new instance per
 * test, and Dispose stops the server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class EventUploaderTests : IDisposable
    {
        private readonly string dir = Programs.NewFolder();
        private readonly string pool;
        private readonly int port = Programs.FreePort();
        private Process stub;

        public EventUploaderTests()
        {
            pool = Path.Combine(dir, "pool");
            Directory.CreateDirectory(pool);
        }

        /// <summary>
        /// The server loops forever, so it is killed; waiting for it to exit before deleting dir
        /// keeps the delete from clashing with a process still using the folder.
        /// </summary>
        public void Dispose()
        {
            if (stub != null)
            {
                stub.Kill();
                stub.WaitForExit();
                stub.Dispose();
            }
            Directory.Delete(dir, true);
        }

        private string Received
        {
            get { return Path.Combine(dir, "received.txt"); }
        }

        private void StartStub()
        {
            stub = Process.Start(Programs.StartInfo("ServiceStub.exe", dir, port.ToString(), Received));
            // The server prints one line once it is listening; waiting for that line keeps the
            // first request from being refused.
            stub.StandardOutput.ReadLine();
        }

        private void WriteAgentConfig(string json)
        {
            File.WriteAllText(Path.Combine(dir, "AgentConfig.dat"), Base64(json));
        }

        private static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private void WriteUploaderConfig(string iotHubHost, string sas)
        {
            // Both element values are written as Base64, not as plain text.
            File.WriteAllText(Path.Combine(dir, "UploaderConfig.xml"),
                "<UploaderConfig><iothub_host>" + Base64(iotHubHost) + "</iothub_host>"
                + "<shared_access_signature>" + Base64(sas) + "</shared_access_signature></UploaderConfig>");
        }

        /// <summary>
        /// An UploaderConfig.xml with the IoT hub host and SAS that the stand-in issues for dev1.
        /// </summary>
        private void WriteIssuedUploaderConfig()
        {
            // Proxy null sends the request straight to the local server.
            using (var web = new WebClient { Proxy = null })
            {
                // The server signs each SAS with a key made fresh per process, so a valid SAS must
                // be fetched from the running server rather than written in.
                var answer = JObject.Parse(web.UploadString("http://127.0.0.1:" + port + "/api/sas", "{\"device_id\":\"dev1\"}"));
                WriteUploaderConfig((string)answer["iothub_host"], (string)answer["shared_access_signature"]);
            }
        }

        private int Upload(params string[] args)
        {
            // The pool path is given relative to dir, the working folder passed to Programs.Run.
            return Programs.Run("EventUploader.exe", dir, out _, new[] { "--poolpath", "pool" }.Concat(args).ToArray());
        }

        [Fact]
        public void EventsAreSentThenRenamedOrDeleted()
        {
            StartStub();
            WriteAgentConfig("{\"device_id\":\"dev1\",\"mac_address\":\"00-11-22-33-44-55\"}");
            WriteIssuedUploaderConfig();
            File.WriteAllText(Path.Combine(pool, "a.json"), "{\"dev_id\":\"dev1\",\"event\":\"a\"}");
            File.WriteAllText(Path.Combine(pool, "b.json"), "{\"event\":\"b\"}");

            // With REN, both files reach the server, each with upld_name and upld_ver added, and
            // both are renamed to .sent.
            Assert.Equal(0, Upload("--type", "REN"));
            var lines = File.ReadAllLines(Received);
            Assert.Equal(2, lines.Length);
            Assert.All(lines, l => Assert.Equal("WIUPLD", (string)JObject.Parse(l)["upld_name"]));
            Assert.All(lines, l => Assert.NotNull(JObject.Parse(l)["upld_ver"]));
            Assert.Equal(new[] { "a.json.sent", "b.json.sent" }, Directory.GetFiles(pool).Select(Path.GetFileName).OrderBy(n => n));

            // The .sent files are not sent again: the server holds three lines in all, and DEL
            // removes c.json.
            File.WriteAllText(Path.Combine(pool, "c.json"), "{\"event\":\"c\"}");
            Assert.Equal(0, Upload("--type", "DEL"));
            Assert.Equal(3, File.ReadAllLines(Received).Length);
            Assert.False(File.Exists(Path.Combine(pool, "c.json")));
        }

        [Fact]
        public void FirstRunIssuesStagingSasThroughProxyAndSavesIt()
        {
            StartStub();
            // There is no UploaderConfig.xml, so the run must issue a SAS; the proxy points at the
            // server, which accepts requests for any host, so the staging SAS call reaches it.
            WriteAgentConfig("{\"device_id\":\"dev1\",\"mac_address\":\"00-11-22-33-44-55\",\"proxy_host\":\"127.0.0.1\",\"proxy_port\":\"" + port + "\"}");
            File.WriteAllText(Path.Combine(pool, "a.json"), "{\"event\":\"a\"}");

            Assert.Equal(0, Upload("--staging"));
            // The staging auth host is saved together with the issued values.
            Assert.Contains("<auth_host>http://staging-api.example/</auth_host>", File.ReadAllText(Path.Combine(dir, "UploaderConfig.xml")));
            Assert.Single(File.ReadAllLines(Received));
        }

        [Fact]
        public void InfoPrintsVersion()
        {
            // --info needs no --poolpath and no config files.
            Assert.Equal(0, Programs.Run("EventUploader.exe", dir, out var output, "--info"));
            Assert.Contains("EventUploader Version 1.0", output);
        }

        [Fact]
        public void StartErrorsGiveTheirExitCodes()
        {
            WriteAgentConfig("{\"device_id\":\"dev1\"}");
            // A non-numeric retry count fails with 16.
            Assert.Equal(16, Upload("--rcount", "abc"));

            File.WriteAllText(Path.Combine(dir, "AgentConfig.dat"), "not base64!");
            // An AgentConfig.dat that isn't Base64 fails with 33 while no server is running at
            // all.
            Assert.Equal(33, Upload());
        }

        [Fact]
        public void EventFileThatIsNotJsonGives192AndStays()
        {
            StartStub();
            WriteAgentConfig("{\"device_id\":\"dev1\"}");
            WriteIssuedUploaderConfig();
            // a.json fails to parse and b.json is sent; without --type, the test expects the sent
            // file to be removed.
            File.WriteAllText(Path.Combine(pool, "a.json"), "not json");
            File.WriteAllText(Path.Combine(pool, "b.json"), "{\"event\":\"b\"}");
            // The parser's message quotes the stray brace; logging it must not fail.
            File.WriteAllText(Path.Combine(pool, "c.json"), "{{\"event\":\"c\"}");

            // The run returns 192 from the unreadable files even though b.json was sent.
            Assert.Equal(192, Upload());
            Assert.True(File.Exists(Path.Combine(pool, "a.json")));
            Assert.True(File.Exists(Path.Combine(pool, "c.json")));
            Assert.False(File.Exists(Path.Combine(pool, "b.json")));
            Assert.Single(File.ReadAllLines(Received));
        }

        [Theory]
        [InlineData("Critical")]
        [InlineData("All")]
        [InlineData("Off")]
        public void ExceptionLogLevelIsHonouredUnderLogLevelAll(string exceptionLogLevel)
        {
            // A private copy of the program and its libraries gets an edited config, which leaves
            // the shared config untouched.
            var bin = Path.Combine(dir, "bin");
            Directory.CreateDirectory(bin);
            foreach (var name in new[] { "EventUploader.exe", "DynamicJson.dll", "Newtonsoft.Json.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(bin, name));
            }
            // Raises the general log level to All and sets the exception log level under test;
            // this relies on those exact value elements appearing in the config.
            File.WriteAllText(Path.Combine(bin, "EventUploader.exe.config"),
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EventUploader.exe.config"))
                    .Replace("<value>Information</value>", "<value>All</value>")
                    .Replace("<value>Error</value>", "<value>" + exceptionLogLevel + "</value>"));
            File.WriteAllText(Path.Combine(dir, "AgentConfig.dat"), "not base64!");

            Assert.Equal(33, Programs.Run(Path.Combine(bin, "EventUploader.exe"), dir, out var output, "--poolpath", "pool"));
            Assert.Contains("[ERROR]", output);
            // The FormatException from the Base64 decode is logged with its type unless the
            // exception level is Off.
            Assert.Equal(exceptionLogLevel != "Off", output.Contains("(System.FormatException)"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NoServerOrWrongSasGives128AfterRetriesAndFileStays(bool serverUp)
        {
            // Without the server the posts can't connect; with it, the wrong SAS gets a 401. Both
            // cases must end as 128.
            if (serverUp)
            {
                StartStub();
            }
            // Host and SAS are both set, so no SAS is issued and the posts go straight to the
            // event endpoint with a SAS the server never signed.
            WriteUploaderConfig("http://127.0.0.1:" + port + "/devices/dev1/messages/events", "SharedAccessSignature sr=x");
            WriteAgentConfig("{\"device_id\":\"dev1\"}");
            File.WriteAllText(Path.Combine(pool, "a.json"), "{\"event\":\"a\"}");

            // One retry with no wait gives two attempts and then 128; the file stays because the
            // post action runs only after a successful send.
            Assert.Equal(128, Upload("--rcount", "1", "--rseconds", "0"));
            Assert.True(File.Exists(Path.Combine(pool, "a.json")));
        }
    }
}
