/*
 * Writes two Objective-C headers and two implementations, one pair in a subfolder, into the test
 * output directory, then calls the program's non-public static Main by reflection twice with
 * scripted console input. It checks the merged file, then deletes everything it created.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ObjectiveCMerger
{
    public class MergeTests
    {
        /// <summary>
        /// Empty input should fall back to MergedSource.h, while a typed name should be used as
        /// given.
        /// </summary>
        [Theory]
        [InlineData("", "MergedSource.h")]
        [InlineData("Typed.h", "Typed.h")]
        public void MergesHeadersThenImplementationsWithoutImports(string typed, string outputName)
        {
            var dir = AppContext.BaseDirectory;
            var sources = new[] { "A.h", "sub/B.h", "A.m", "sub/B.m" }.Select(x => Path.Combine(dir, x)).ToArray();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(sources[0], "#import <Foundation/Foundation.h>\n@interface A\n@end\n");
            File.WriteAllText(sources[1], "#import \"A.h\"\n@interface B\n@end\n");
            File.WriteAllText(sources[2], "#import \"A.h\"\n#import \"A.h\"\n@implementation A\n@end\n");
            File.WriteAllText(sources[3], "#import \"B.h\"\n@implementation B\n@end\n");
            try
            {
                // Run twice: the second run must not merge the first run's output again.
                Console.SetIn(new StringReader(typed + "\n" + typed + "\n"));
                var main = Type.GetType("ObjectiveCMerger.Program, ObjectiveCMerger")
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                main.Invoke(null, new object[] { new string[0] });
                main.Invoke(null, new object[] { new string[0] });

                var text = File.ReadAllText(Path.Combine(dir, outputName));
                Assert.StartsWith("#import <Foundation/Foundation.h>" + Environment.NewLine + "#import <objc/runtime.h>" + Environment.NewLine, text);
                // Three pieces means exactly two imports, the two leading lines; the quoted local
                // imports and the duplicate are gone.
                Assert.Equal(3, text.Split("#import").Length);
                // Five pieces means four @end, one per type; a re-merged earlier output would add
                // more.
                Assert.Equal(5, text.Split("@end").Length);
                var at = new[] { "@interface A", "@interface B", "@implementation A", "@implementation B" }.Select(x => text.IndexOf(x)).ToArray();
                // Each declaration must be found and not at index 0, since the imports come first.
                Assert.All(at, x => Assert.True(x > 0));
                Assert.True(Math.Max(at[0], at[1]) < Math.Min(at[2], at[3]));
            }
            finally
            {
                File.Delete(Path.Combine(dir, outputName));
                // The recursive delete removes sub/B.h and sub/B.m, so only the two top-level
                // sources are deleted one by one.
                Directory.Delete(Path.Combine(dir, "sub"), true);
                File.Delete(sources[0]);
                File.Delete(sources[2]);
            }
        }
    }
}
