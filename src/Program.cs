/*
 * Merges all .h and .m files below the program's own directory into one output file. It writes
 * Foundation and objc runtime imports first, then each source with its #import directives removed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ObjectiveCMerger
{
    class Program
    {
        /// <summary>
        /// Group 0 is the whole directive, such as #import "Foo.h" or #import
        /// &lt;UIKit/UIKit.h&gt;.
        /// </summary>
        static Regex _importRegex = new Regex(@"((#import)\s(""|<)([^""<>]+)(""|>))", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

        static void Main(string[] args)
        {
            // Makes both the file search and a relative output name resolve beside the executable.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            var filesCollection = new[]
            {
                "*.h",
                "*.m"
            }.SelectMany(x => Directory.GetFiles(Environment.CurrentDirectory, x, SearchOption.AllDirectories));

            var sb = new StringBuilder();
            Console.WriteLine("Type output filename. Press enter if you want default name...");

            var outputName = Console.ReadLine();
            outputName = string.IsNullOrWhiteSpace(outputName) ? "MergedSource.h" : outputName;

            sb.AppendLine("#import <Foundation/Foundation.h>");
            sb.AppendLine("#import <objc/runtime.h>");

            // Skips the output file so a rerun doesn't merge an earlier result into itself.
            foreach (var file in filesCollection.Where(x => x != Path.GetFullPath(outputName)))
            {
                var content = File.ReadAllText(file);

                var matches = _importRegex.Matches(content);
                // Replace removes every copy of the matched text at once.
                foreach (Match match in matches) 
                    content = content.Replace(match.Groups[0].Value, string.Empty);

                sb.AppendLine(content);
            }

            File.WriteAllText(outputName, sb.ToString());
        }
    }
}
