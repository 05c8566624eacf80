using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CysaVik.Models;
using CysaVik.Services.Implementation;
using Newtonsoft.Json;
using PhoneStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CysaVik.Tests
{
    /// <summary>
    /// The backend replacement on a free loopback port, and the settings that point the app at it.
    /// </summary>
    public class Backend : IDisposable
    {
        private readonly Process _process;
        public string Url { get; }

        public Backend()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port;

            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/', '\\'));
            var root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            var dll = Path.Combine(root, "stubs", "Backend", "bin", output.Parent.Name, output.Name, "Backend.dll");
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {Url}") { UseShellExecute = false, RedirectStandardOutput = true });
            _process.BeginOutputReadLine();

            using (var http = new HttpClient())
            {
                bool ready = false;
                for (int i = 0; i < 300 && !ready; i++)
                {
                    try
                    {
                        ready = http.GetAsync(Url + "/api/company").Result.IsSuccessStatusCode;
                    }
                    catch (AggregateException)
                    {
                    }
                    if (!ready)
                        Thread.Sleep(100);
                }
                if (!ready)
                    throw new InvalidOperationException("El backend no respondió en " + Url);
            }

            Environment.SetEnvironmentVariable("API_URL", Url + "/api");
            Environment.SetEnvironmentVariable("GRAPH_URL", Url + "/v1.0");
            Environment.SetEnvironmentVariable("SETTINGS_PATH", Path.Combine(Path.GetTempPath(), "cysavik-tests-" + port + ".json"));
        }

        public void Dispose()
        {
            _process.Kill(true);
            File.Delete(Environment.GetEnvironmentVariable("SETTINGS_PATH"));
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<Backend>
    {
    }

    /// <summary>
    /// Drives the app on the stand-in phone as its user would: the screen is text, elements are
    /// found by the text they show, dialogs are answered from a queue.
    /// </summary>
    [Collection("phone")]
    public abstract class PhoneTest
    {
        protected const string Staff = "ana.torres@taldaren.example";
        protected const string Supplier = "proveedor@proveedor.example";

        protected readonly Queue<string> Answers = new Queue<string>();
        protected readonly StringBuilder Log = new StringBuilder();
        protected readonly SessionService Session = new SessionService();
        protected Phone Phone;
        protected string Screen;

        protected PhoneTest()
        {
            File.Delete(Environment.GetEnvironmentVariable("SETTINGS_PATH"));
            NewPhone();
        }

        /// <summary>A phone of its own for each start: one phone answers the dialogs of one app.</summary>
        protected void NewPhone()
        {
            Phone = new Phone(() => Answers.Count > 0 ? Answers.Dequeue() : "", line => Log.AppendLine(line));
        }

        protected string Start()
        {
            return Screen = Phone.Start();
        }

        protected string Do(string command)
        {
            return Screen = Phone.Do(command);
        }

        /// <summary>
        /// The number of the first usable element whose line shows the text.
        /// </summary>
        protected int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"\[\d+\]"));
            Assert.True(line != null, $"'{text}' no está en la pantalla:\n{Screen}\nLOG:\n{Log}");
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        protected string Tap(string text, params string[] answers)
        {
            foreach (var answer in answers)
                Answers.Enqueue(answer);
            return Do("tap " + Number(text));
        }

        /// <summary>What the phone said (alerts, questions, opened links) since the last call.</summary>
        protected string Said()
        {
            var said = Log.ToString();
            Log.Clear();
            return said;
        }

        protected string Type(string text, string value)
        {
            return Do($"type {Number(text)} {value}");
        }

        /// <summary>
        /// Stores a signed-in user as the sign-in does, so the app starts on HomeView.
        /// </summary>
        protected static User SignedIn(SessionService session, User user)
        {
            session.AddToSession(Constants.UserKey, JsonConvert.SerializeObject(user));
            session.AddToSession("logged", "1");
            return user;
        }
    }
}
