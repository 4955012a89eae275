/*
 * Picks a handful of random files from a directory tree and opens File Explorer on the one the
 * user chooses. Main parses flags over a dictionary of defaults, gathers files through
 * DirectoryTraverse, narrows them by extension in FilterFiles, and draws distinct positions with
 * GetRandomIndexes. It then prints the picks numbered from zero and reads the choice from the
 * console. A parse error, missing directory, unreadable folder, empty match or out-of-range choice
 * prints a message and ends the run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace PickMe2021
{
    class Program
    {
        /// <summary>
        /// These keys are the only ones ParseArgs fills besides "error"; an empty extension list
        /// means no filtering.
        /// </summary>
        static IDictionary<string, string> defaultArgs = new Dictionary<string, string>() {
            { "dir", "./" },
            { "times", "5" },
            { "extensions", "" }
        };

        static Dictionary<string, string> ParseArgs(IList<string> args)
        {
            // The defaults are copied so that each call starts fresh without changing the shared
            // static dictionary.
            Dictionary<string, string> parsedArgs = defaultArgs.ToDictionary(x => x.Key, x => x.Value);
            for (int i = 0; i < args.Count; i++) {
                switch (args[i]) 
                {
                    case "-d":
                    case "-D":
                        // The flag takes the next argument as its value, and the pre-increment
                        // steps the loop past it.
                        parsedArgs["dir"] = args[++i];
                        continue;
                    case "-t":
                    case "-T":
                        parsedArgs["times"] = args[++i];
                        continue;
                    case "-e":
                    case "-E":
                        parsedArgs["extensions"] = args[++i];
                        continue;
                    default:
                        string error = "Command " + args[i] + " not understood";
                        // Errors build up one per line. For "-x a b -t 3", -x is reported, a and b
                        // are skipped by the loop below, and -t 3 still applies.
                        parsedArgs["error"] = parsedArgs.ContainsKey("error") ? parsedArgs["error"] + "\n" + error : error;
                        // Skip all following values
                        while(args.Count() > i + 1 && ! args[i + 1].StartsWith("-"))
                        {
                            i++;
                        }
                        continue;
                }
            }
            return parsedArgs;
        }

        static IEnumerable<FileInfo> FilterFiles(IEnumerable<FileInfo> files, string allowedExtensions) {
            // "jpg, .png" gives ".jpg" and ".png": each piece is trimmed, then given a dot where it
            // has none. Empty pieces from ",," are dropped.
            IEnumerable<string> extensions = allowedExtensions.Split(",")
                .Where(x => x != "")
                .Select(x => x.Trim())
                .Select(x => x.StartsWith(".") ? x : "." + x);
            // With the default empty string, Split yields one empty piece that the first Where
            // drops, so the count is zero.
            if (extensions.Count() == 0)
                return files; // if no extensions is given then all the files pass
            else
                return files.Where(x => extensions.Any(y => x.Name.EndsWith(y, StringComparison.OrdinalIgnoreCase)));
        }

        static IList<int> GetRandomIndexes<T>(int times, IEnumerable<T> collection)
        {
           // Capping at the collection size stops the retry loop below from running forever;
           // asking for 5 picks from 3 files yields 3 indexes.
           int maxTimes = Math.Min(times, collection.Count());
           Random rgen = new((int)DateTime.UtcNow.Ticks);

           var randomIndexes = new List<int>();

           for (int i = 0; i < maxTimes; i++)
           {
               int index;
               // Draws again until the index is new, so no file appears twice among the picks.
               do
               {
                   index = rgen.Next(0, collection.Count());
               } while (randomIndexes.Contains(index));
               randomIndexes.Add(index);
           }

           return randomIndexes;
        }

        static void Main(string[] args)
        {
            var parsedArgs = ParseArgs(args);

            if (parsedArgs.ContainsKey("error"))
            {
                Console.WriteLine(parsedArgs["error"]);
                return;
            }

            DirectoryInfo dir = new(parsedArgs["dir"]);
            if (!dir.Exists)
            {
                Console.WriteLine("Selected directory does not exist");
                return;
            }

            IEnumerable<FileInfo> files = null;
            try {
                // Every subfolder is read here, so an unreadable one is reported below.
                files = DirectoryTraverse.TraverseDirectory(dir);
            }
            catch(UnauthorizedAccessException e) {
                Console.WriteLine(e.Message);
                return;
            }

            // ToList runs the lazy filter once, so the positional lookups below index a fixed
            // list.
            var allowedFiles = FilterFiles(files, parsedArgs["extensions"]).ToList();

            if (! allowedFiles.Any())
            {
                Console.WriteLine("No files found with the extension specified");
                return;
            }

            var randomIndexes = GetRandomIndexes(int.Parse(parsedArgs["times"]), allowedFiles);

            // The printed numbers are positions in randomIndexes, not in allowedFiles.
            for (int i = 0; i < randomIndexes.Count(); i++)
                Console.WriteLine(string.Format("{0} : {1}", i, allowedFiles[randomIndexes[i]].Name));

            int selectedIndex = 0;
            // Under ten picks one key press is enough, since every choice is a single digit; a
            // choice that is not a number becomes -1, which the range check below reports.
            if (randomIndexes.Count() < 10) {
                selectedIndex = int.TryParse(Console.ReadKey().KeyChar.ToString(), out int key) ? key : -1;
            }
            else
                selectedIndex = int.TryParse(Console.ReadLine(), out int line) ? line : -1;

            if (selectedIndex < 0 || selectedIndex >= randomIndexes.Count())
            {
                Console.WriteLine("Selected value is out of range");
                return;
            }

            // The chosen number maps back through randomIndexes to the actual file.
            DirectoryTraverse.OpenExplorerToFile(allowedFiles[randomIndexes[selectedIndex]]);
            return;
        }
    }
}
