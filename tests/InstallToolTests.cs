/*
 * Checks two InstallTool commands by their side effects. remove-from-client is checked against the
 * current user's Run key, and del is checked against stub programs placed first on PATH, whose
 * calls show up in the captured output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace NetSleep.Tests
{
    // Runs InstallTool.exe under mono as a child process, as the installers do.
    public class InstallToolTests
    {
        static string Run(string command, string path)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "InstallTool.exe " + command)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            // Putting the stubs folder ahead of the inherited PATH lets the child run the stubs
            // instead of the real system tools.
            info.EnvironmentVariables["PATH"] = path;
            using (Process process = Process.Start(info))
            {
                // Reading all of the output before WaitForExit keeps the child from blocking on a
                // full pipe while the parent waits.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void RemoveFromClientDeletesOnlyTheClientValue()
        {
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(ClientTests.RunPath))
            {
                run.SetValue("NetSleep Client", "client.exe");
                run.SetValue("Other", "other.exe");
                // Flush writes the values out before another process reads the key.
                run.Flush();
            }
            Run("remove-from-client", Environment.GetEnvironmentVariable("PATH"));
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(ClientTests.RunPath, true))
            {
                Assert.Null(run.GetValue("NetSleep Client"));
                Assert.Equal("other.exe", run.GetValue("Other"));
                // Removes the unrelated value the test added, leaving the key as it was.
                run.DeleteValue("Other");
            }
        }

        [Fact]
        public void DelStopsAndDeletesTheService()
        {
            // The stubs folder sits four levels above the test output directory.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            string output = Run("del", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            int sc = output.IndexOf("sc.exe delete NetSleepServerService");
            // The test requires the stop line to appear after the delete line, and passes the full
            // output as the message so a failure shows what ran.
            Assert.True(sc >= 0 && output.IndexOf("net.exe stop NetSleepServerService") > sc, output);
        }
    }
}
