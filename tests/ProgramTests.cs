/*
 * End-to-end tests that start the built program as a separate dotnet process, type a choice on its
 * standard input and check what it prints. Each test gets its own temporary root folder, which
 * MakeFiles fills with empty files and Dispose deletes. Run launches the program and fails the
 * test on a non-zero exit code. Picks pulls the listed file names out of lines shaped like "3 :
 * name".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PickMe2021.Tests
{
    public class ProgramTests : IDisposable
    {
        readonly string root = Directory.CreateTempSubdirectory("pickme").FullName;

        public void Dispose() => Directory.Delete(root, true);

        // Makes count files named like "jpg3.jpg", spread over the root folder, sub/ and sub/deeper/.
        IList<string> MakeFiles(string extension, int count)
        {
            var folders = new[] { root, Path.Combine(root, "sub"), Path.Combine(root, "sub", "deeper") };
            // The index modulo 3 picks the folder, so with count 6, jpg0 and jpg3 go in root, jpg1
            // and jpg4 in sub, and jpg2 and jpg5 in sub/deeper.
            var paths = Enumerable.Range(0, count)
                .Select(i => Path.Combine(folders[i % 3], extension + i + "." + extension)).ToList();
            foreach (var path in paths)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "");
            }
            return paths;
        }

        // Starts the built program as its users do, types input and returns what it printed.
        static string Run(string input, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PickMe2021.dll"));
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            process.StandardInput.Write(input);
            // Closing standard input sends end-of-input, so the program never waits for more
            // typing than the test gives.
            process.StandardInput.Close();
            // Reading all output before WaitForExit keeps a full output pipe from blocking the
            // child while the test waits.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        static List<string> Picks(string output)
        {
            // Multiline lets ^ and $ match at each line, and group 1 keeps only the text after "N
            // : ".
            return Regex.Matches(output, @"^\d+ : (.+)$", RegexOptions.Multiline).Select(x => x.Groups[1].Value).ToList();
        }

        [Fact]
        public void PicksEachFileOnceFromAllSubfoldersWithTheGivenExtensions()
        {
            // The .PNG files are expected to match the lower-case png extension. Order is ignored
            // on both sides.
            var wanted = MakeFiles("jpg", 6).Concat(MakeFiles("PNG", 6)).Select(Path.GetFileName).OrderBy(x => x);
            MakeFiles("txt", 3);

            Assert.Equal(wanted, Picks(Run("0\n", "-d", root, "-t", "20", "-e", "jpg,png")).OrderBy(x => x));
            // A space and a leading dot in the extension list must give the same result.
            Assert.Equal(wanted, Picks(Run("0\n", "-d", root, "-t", "20", "-e", "jpg, .png")).OrderBy(x => x));
            // With no -e, the txt files also count, so 15 files exist and 10 distinct picks are
            // expected.
            var picks = Picks(Run("0\n", "-D", root, "-T", "10"));
            Assert.Equal(10, picks.Distinct().Count());
        }

        [Fact]
        public void TheChosenPickOpensTheExplorerOnThatFile()
        {
            var paths = MakeFiles("jpg", 12);

            string output = Run("11\n", "-d", root, "-t", "12");
            string chosen = paths.Single(x => Path.GetFileName(x) == Picks(output)[11]);
            Assert.EndsWith($"Explorer opens folder {Path.GetDirectoryName(chosen)} and selects {Path.GetFileName(chosen)}\n", output);
        }

        [Fact]
        public void ReportsWhatTheCodeChecks()
        {
            MakeFiles("jpg", 12);

            // The value 1 after -x gets no message of its own.
            Assert.Equal("Command -x not understood\nCommand -y not understood\n", Run("", "-x", "1", "-d", root, "-y"));
            Assert.Equal("Selected directory does not exist\n", Run("", "-d", Path.Combine(root, "missing")));
            Assert.Equal("No files found with the extension specified\n", Run("", "-d", root, "-e", "png"));
            // 12 is one past the last index, -1 is negative and x is not a number, and all three
            // give the same message.
            Assert.EndsWith("\nSelected value is out of range\n", Run("12\n", "-d", root, "-t", "12"));
            Assert.EndsWith("\nSelected value is out of range\n", Run("-1\n", "-d", root, "-t", "12"));
            Assert.EndsWith("\nSelected value is out of range\n", Run("x\n", "-d", root, "-t", "12"));
        }
    }
}
