using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Jalnorio.Tests
{
    /// <summary>
    /// Jalnorio on the phone stand-in (stubs/Device) in its own process, pointed at the API
    /// stand-in, driven by typed commands; Screen is what it printed after the last one. The
    /// phone's culture is the invariant one unless a setting gives LC_ALL.
    /// </summary>
    public sealed class PhoneSession : IDisposable
    {
        readonly Process process;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        public PhoneSession(string dataFolder = null, params (string Name, string Value)[] settings)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("jalnorio-device").FullName;
            string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            string device = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/Device/bin", config, "net10.0/Device.dll"));
            var info = new ProcessStartInfo("dotnet", $"\"{device}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            info.Environment["JALNORIO_API"] = TestServer.Address;
            info.Environment["DEVICE_DATA"] = DataFolder;
            info.Environment["LC_ALL"] = "C.UTF-8";
            foreach (var (name, value) in settings) info.Environment[name] = value;
            process = Process.Start(info);
            process.OutputDataReceived += (o, e) => { if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            ReadScreen();
        }

        public string DataFolder { get; }

        public string Screen { get; private set; }

        /// <summary>The page's class name in the screen's header.</summary>
        public string Page => Regex.Match(Screen, "===== (\\w+) =====").Groups[1].Value;

        public string Send(string command)
        {
            process.StandardInput.WriteLine(command);
            return ReadScreen();
        }

        /// <summary>Sends verb with the number of the element that shows text, or of the nearest numbered one above it.</summary>
        public string Do(string verb, string text, string argument = null)
        {
            return Send($"{verb} {Number(text)}" + (argument == null ? "" : " " + argument));
        }

        public string Tap(string text) => Do("tap", text);

        public string Type(string text, string value) => Do("type", text, value);

        /// <summary>
        /// The number on the line that shows text (the first such line after one that shows after,
        /// when given), or on the nearest numbered line above it.
        /// </summary>
        public int Number(string text, string after = null) => Find(text, -1, after);

        /// <summary>The number on the line that shows text, or on the nearest numbered line below it.</summary>
        public int Below(string text) => Find(text, 1);

        int Find(string text, int step, string after = null)
        {
            string[] shown = Screen.Substring(Screen.LastIndexOf("===== ", StringComparison.Ordinal)).Split('\n');
            int start = after == null ? 0 : Math.Max(0, Array.FindIndex(shown, line => line.Contains(after)));
            int at = Array.FindIndex(shown, start, line => line.Contains(text));
            for (int i = at; at >= 0 && i >= 0 && i < shown.Length; i += step)
            {
                var match = Regex.Match(shown[i], "^\\[(\\d+)\\]");
                if (match.Success) return int.Parse(match.Groups[1].Value);
            }
            throw new InvalidOperationException($"nothing numbered at \"{text}\" on:\n{Screen}");
        }

        /// <summary>A new phone on the seed's state, the courier signed in on the dashboard.</summary>
        public static PhoneSession SignedIn(string email = "kuryr@jalnorio.example", string password = "heslo123")
        {
            TestServer.Reset();
            var phone = new PhoneSession();
            phone.SignIn(email, password);
            return phone;
        }

        /// <summary>Signs a courier in from the login page.</summary>
        public string SignIn(string email = "kuryr@jalnorio.example", string password = "heslo123")
        {
            Send($"type {Below("E-mail")} {email}");
            Send($"type {Below("Heslo")} {password}");
            return Tap("přihlásit se");
        }

        string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            do
            {
                if (!lines.TryTake(out line, TimeSpan.FromSeconds(60)))
                    throw new TimeoutException("the phone printed no screen:\n" + screen);
                screen.AppendLine(line);
            }
            while (line != "=====");
            return Screen = screen.ToString();
        }

        public void Dispose()
        {
            try
            {
                process.StandardInput.WriteLine("quit");
                process.WaitForExit(10000);
            }
            finally
            {
                if (!process.HasExited) process.Kill();
                process.Dispose();
            }
        }
    }
}
