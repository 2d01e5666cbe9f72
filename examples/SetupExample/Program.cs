/*
 * Runs a command-line install or uninstall of plug-in files through LibraryHelper, using the
 * extraction folder passed as the first argument. Before installing, it prints the program targets
 * and the plug-in file list. Both paths then print the result with its message, list the installed
 * files and return the exit code.
 */
using LibraryManager;
using System;
using System.Collections.Generic;

namespace SetupExample
{
    /// <summary>
    /// The setup program's part: hands its extraction folder to LibraryHelper and prints what it answers.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Exactly two arguments are required, and the second must be "install" or "uninstall"
            // with that exact casing; anything else prints usage and exits with 1.
            if (args.Length != 2 || (args[1] != "install" && args[1] != "uninstall"))
            {
                Console.WriteLine("Usage: SetupExample <extractionPath> install|uninstall");
                return 1;
            }

            LibraryHelper libraryHelper = new LibraryHelper(args[0]);
            string errorMsg;
            bool result;

            if (args[1] == "install")
            {
                Print("Program targets:", libraryHelper.GetProgramTarget());
                Print("Plug-in files:", libraryHelper.GetFilesList());
                result = libraryHelper.FileInstallation(out errorMsg);
            }
            else
            {
                result = libraryHelper.FileUninstallation(out errorMsg);
            }

            Console.WriteLine($"{(result ? "Done" : "Failed")}: {errorMsg}");
            // errorMsg from the install or uninstall call has already been printed, so reusing it
            // here is harmless, but this second message is never shown.
            Print("Installed files:", libraryHelper.GetFilesInstalled(out errorMsg));

            // Only the install or uninstall result sets the exit code; the installed-files listing
            // does not affect it.
            return result ? 0 : 1;
        }

        static void Print(string title, List<string> rows)
        {
            Console.WriteLine(title);
            foreach (string row in rows)
            {
                Console.WriteLine("  " + row);
            }
        }
    }
}
