/*
 * Runs the example host as a child dotnet process on a script, given as a file or on standard
 * input, and returns all it printed. Each Host owns one temporary folder that serves as the host's
 * PlayerPrefs store; Prefs and Pref read it back, and Dispose deletes it. InProcess instead
 * initialises the managers inside the test process, with a temporary persistentDataPath of its
 * own. Parallel test runs are switched off for the assembly, since that state is static and
 * shared.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Telretor.Application.Managers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the host program (example/) on a script in a process of its own, with a PlayerPrefs folder of its own.
    public sealed class Host : IDisposable
    {
        /// <summary>
        /// A fresh folder for each instance, named with the Guid's 32 hex digits; only Run, or a
        /// test writing prefs first, creates it.
        /// </summary>
        public readonly string data = Path.Combine(Path.GetTempPath(), "telretor-" + Guid.NewGuid().ToString("N"));

        public string Run(params string[] script)
        {
            string file = Path.Combine(data, "script.txt");
            // Creating a folder that already exists does nothing, so later runs on the same Host
            // see the prefs that earlier runs saved.
            Directory.CreateDirectory(data);
            File.WriteAllLines(file, script);
            return Start($"\"{file}\" --data \"{data}\"", null);
        }

        // The script on standard input, as a shell's pipe gives it.
        public string Pipe(string input) => Start($"--data \"{data}\"", input);

        string Start(string arguments, string input)
        {
            var info = new ProcessStartInfo("dotnet", "Example.dll " + arguments)
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = input != null,
            };
            using Process process = Process.Start(info);
            if (input != null)
            {
                process.StandardInput.Write(input);
                // Closing the stream is what gives the host the end of its input.
                process.StandardInput.Close();
            }
            // Standard error drains in the background while standard output is read, so a child
            // blocked on a full error pipe cannot stall the wait.
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Error text comes after all the output, so an EndsWith check holds only when the host
            // wrote nothing to standard error.
            return output + error.Result;
        }

        public JsonObject Prefs()
        {
            string file = Path.Combine(data, "PlayerPrefs.json");
            return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
        }

        public int Pref(string key) => Prefs()[key]?.GetValue<int>() ?? 0;

        public void Dispose()
        {
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
    }

    // The managers that rule tests call directly, initialised once a process in the start's order.
    public static class InProcess
    {
        static InProcess()
        {
            UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "telretor-rules-" + Guid.NewGuid().ToString("N"));
            Telretor.Platform.Settings.Initialize();
            Telretor.Platform.Settings.settings.provider = Telretor.Provider.Type.Ironsource;
            SettingsManager.Initialize();
            Telretor.Platform.Ad.Initialize();
            Telretor.Platform.Firebase.Initialize();
            CounterManager.Initialize();
            MissionsManager.Initialize();
            GiftManager.Initialize();
            UpgradeManager.Initialize();
            ItemsManager.Initialize();
            SoundManager.Initialize();
            MusicManager.Initialize();
            MixerManager.Initialize();
            PauseManager.Initialize();
            PopupsManager.Initialize();
            StatesManager.Initialize();
        }

        public static void Initialize() { }
    }
}
