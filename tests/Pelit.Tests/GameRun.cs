/*
 * Starts a built game as a child process, writes typed commands to its standard input and queues
 * each output line from a background reader for Next to take, with a 60-second wait. Show types
 * `show` and parses the listing it prints into Shown records. Finish and EndsBeforeShow end a run
 * and gather what is left in the queue. Dispose kills a process still running, and deletes the
 * data folder only when the run created it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>One line of `show`: an object or a widget.</summary>
    public record Shown(string Class, string Tag, double X, double Y, double ScreenX, double ScreenY, double Width, double Height, double Angle, string Color, string Image, string Text)
    {
        /// <summary>
        /// Widgets print no world point, so groups 3 and 4 are optional, as are angle (9), image
        /// (11) and text (12).
        /// </summary>
        static readonly Regex Line = new Regex(
            @"^\s*(\w+) tag ""(.*?)"" (?:world \((\S+), (\S+)\) )?screen \((\S+), (\S+)\) size (\S+) x (\S+)(?: angle (\S+))? color (.+?)(?: image (\S+))?(?: text ""(.*)"")?$");

        public static Shown Parse(string line)
        {
            Match m = Line.Match(line);
            // A line that does not match gives null, and Show adds that null to its list as it is.
            if (!m.Success) return null;
            // The invariant culture keeps the decimal point parsing the same on any machine's
            // locale.
            double N(int group) => double.Parse(m.Groups[group].Value, CultureInfo.InvariantCulture);
            bool world = m.Groups[3].Success;
            // Without a world point, X and Y take the screen point; a missing angle becomes 0, and
            // a missing image or text becomes null.
            return new Shown(m.Groups[1].Value, m.Groups[2].Value, world ? N(3) : N(5), world ? N(4) : N(6), N(5), N(6), N(7), N(8),
                m.Groups[9].Success ? N(9) : 0, m.Groups[10].Value, m.Groups[11].Success ? m.Groups[11].Value : null, m.Groups[12].Success ? m.Groups[12].Value : null);
        }
    }

    /// <summary>
    /// A game's built program, started as the README starts it, with typed commands on its
    /// standard input and what it prints read back; its stored data go to a folder of its own.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        /// <summary>
        /// Five levels up from tests/Pelit.Tests/bin/Debug/net10.0 is the folder that holds the
        /// tests folder and the game projects.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
        /// <summary>
        /// The name of the output folder's parent, such as Debug, so that the game is run from the
        /// same build configuration as the tests.
        /// </summary>
        static readonly string Configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;

        readonly Process process;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        /// <summary>Every printed line read so far, but the answers to `show`.</summary>
        public readonly List<string> Printed = new List<string>();

        public readonly string DataHome;
        readonly bool ownsDataHome;

        public GameRun(string game, string dataHome = null)
        {
            // A folder passed in belongs to the caller and is kept, so a later run can load what
            // this one saved.
            ownsDataHome = dataHome == null;
            DataHome = dataHome ?? Directory.CreateTempSubdirectory("pelit-").FullName;
            string project = Path.Combine(Root, game);
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(project, "bin", Configuration, "net10.0", game + ".dll"))
            {
                WorkingDirectory = project,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // On Linux the local application data folder used by DataStorage follows
            // XDG_DATA_HOME.
            start.Environment["XDG_DATA_HOME"] = DataHome;
            process = Process.Start(start);
            process.OutputDataReceived += (_, e) =>
            {
                // A null line marks the end of output; completing the collection lets Next and the
                // gathering of lines stop.
                if (e.Data != null) lines.Add(e.Data);
                else lines.CompleteAdding();
            };
            process.BeginOutputReadLine();
        }

        public void Send(params string[] commands)
        {
            foreach (string command in commands) process.StandardInput.WriteLine(command);
        }

        string Next()
        {
            if (!lines.TryTake(out string line, TimeSpan.FromSeconds(60)))
                throw new Xunit.Sdk.XunitException("the game printed nothing more; it printed:\n" + string.Join("\n", Printed));
            return line;
        }

        /// <summary>Types `show` and gives back what it printed; the lines before it go to Printed.</summary>
        public List<Shown> Show()
        {
            Send("show");
            string line;
            while (!(line = Next()).StartsWith("camera: ")) Printed.Add(line);
            List<Shown> shown = new List<Shown> { new Shown("Camera", "", 0, 0, 0, 0, 0, 0, 0, "", null, line) };
            shown.Add(new Shown("Level", "", 0, 0, 0, 0, 0, 0, 0, "", null, Next()));
            while ((line = Next()) != "") shown.Add(Shown.Parse(line));
            return shown;
        }

        /// <summary>Ends the input and waits for the program to end by itself.</summary>
        public void Finish()
        {
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(60000), "the game did not end");
            // The wait without a timeout also waits for the output reader to finish, so every line
            // is queued before it is gathered.
            process.WaitForExit();
            Printed.AddRange(lines);
            Assert.Equal(0, process.ExitCode);
        }

        /// <summary>Whether the program ends by itself before it answers one more `show`.</summary>
        public bool EndsBeforeShow()
        {
            try
            {
                // The program may already have ended and closed its input.
                Send("show");
            }
            catch (IOException)
            {
            }
            bool ended = process.WaitForExit(20000);
            process.WaitForExit();
            Printed.AddRange(lines);
            // A `camera: ` line would mean the program answered `show` before it ended.
            return ended && !Printed.Any(line => line.StartsWith("camera: "));
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
            process.Dispose();
            if (ownsDataHome) Directory.Delete(DataHome, true);
        }
    }
}
