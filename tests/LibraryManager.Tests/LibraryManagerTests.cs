/*
 * These tests exercise the plug-in install helpers against a temporary tree that looks like an
 * extracted setup. The constructor builds a PlugIn folder with 2020 and 2021 version folders and
 * makes root the current directory, and Dispose undoes both. Install writes Target.json and
 * creates Addins version folders before it builds a LibraryHelper, so each test decides which
 * targets exist and which Revit versions count as installed. Assertions compare sorted relative
 * file lists from Files, so trees in different places can be matched.
 */
using LibraryManager.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace LibraryManager.Tests
{
    /// <summary>
    /// One class, so that no test runs in parallel with another: the installing tests
    /// set the current directory, where LibraryHelper's fixed Addins folder is on Linux.
    /// </summary>
    public class LibraryManagerTests : IDisposable
    {
        /// <summary>
        /// On Linux the backslashes are not separators, so this path is relative and is created
        /// under root, and Dispose deletes it along with root.
        /// </summary>
        const string Addins = @"C:\ProgramData\Autodesk\Revit\Addins";
        /// <summary>
        /// GetProgramTarget is expected to turn each entry into "Name, Version, description", for
        /// example "Revit, 2020, Revit 2020".
        /// </summary>
        const string TwoTargets = "[{\"Name\":\"Revit\",\"Version\":\"2020\",\"description\":\"Revit 2020\"}," +
                                  "{\"Name\":\"Revit\",\"Version\":\"2021\",\"description\":\"Revit 2021\"}]";

        /// <summary>
        /// This is read before the constructor changes the current directory, so Dispose can
        /// restore it.
        /// </summary>
        readonly string previousDirectory = Environment.CurrentDirectory;
        readonly string root = Path.Combine(Path.GetTempPath(), "LibraryManagerTests");
        readonly string extraction;
        readonly string plugIn;

        public LibraryManagerTests()
        {
            // This removes whatever an earlier run that never reached Dispose left behind, so each
            // test starts from only the files written below.
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            extraction = Path.Combine(root, "SetupRevitPlugin");
            plugIn = Path.Combine(extraction, "PlugIn");
            // Each version gets PlugIn/2020/Plugin.addin containing "addin 2020" and
            // PlugIn/2020/Resources/Plugin.dll containing "dll 2020", which gives file contents
            // that a test can check after a copy.
            foreach (string version in new[] { "2020", "2021" })
            {
                Directory.CreateDirectory(Path.Combine(plugIn, version, "Resources"));
                File.WriteAllText(Path.Combine(plugIn, version, "Plugin.addin"), "addin " + version);
                File.WriteAllText(Path.Combine(plugIn, version, "Resources", "Plugin.dll"), "dll " + version);
            }
            // This is set last, once the tree exists, so the relative Addins folders created by
            // Install land under root.
            Environment.CurrentDirectory = root;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Install overwrites Target.json on every call. Passing "2020" creates only Addins/2020,
        /// which makes only Revit 2020 look installed; folders made by earlier calls in the same
        /// test remain.
        /// </summary>
        LibraryHelper Install(string targets = TwoTargets, params string[] installedVersions)
        {
            File.WriteAllText(Path.Combine(extraction, "Target.json"), targets);
            foreach (string version in installedVersions)
            {
                Directory.CreateDirectory(Path.Combine(Addins, version));
            }
            return new LibraryHelper(extraction);
        }

        /// <summary>
        /// This strips the folder prefix, so plugIn/2020 gives a separator followed by
        /// Plugin.addin, and Resources/Plugin.dll, which can then be compared with the same names
        /// in any destination.
        /// </summary>
        static List<string> Files(string folder) =>
            Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length)).OrderBy(f => f).ToList();

        [Fact]
        public void GetProgramTarget_JoinsEachTarget_EmptyWithoutTargetJson()
        {
            // This runs before Install has written Target.json, so no targets are expected.
            Assert.Empty(new LibraryHelper(extraction).GetProgramTarget());

            Assert.Equal(new[] { "Revit, 2020, Revit 2020", "Revit, 2021, Revit 2021" }, Install().GetProgramTarget());
        }

        [Fact]
        public void GetFilesList_ListsPlugInFilesWithSubfolders()
        {
            // The prefix is cut at plugIn, so the files of both version folders are compared with
            // their subfolder paths.
            List<string> files = new LibraryHelper(extraction).GetFilesList().Select(f => f.Substring(plugIn.Length)).OrderBy(f => f).ToList();

            Assert.Equal(Files(plugIn), files);
        }

        [Fact]
        public void FileInstallation_CopiesIntoExistingAddinsFoldersOnly_AndRecordsThem()
        {
            string errorMsg;
            Assert.True(Install(TwoTargets, "2020").FileInstallation(out errorMsg));

            Assert.Equal("Installation completed. 1 destination were updated.", errorMsg);
            string destination = Path.Combine(Addins, "2020");
            Assert.Equal(Files(Path.Combine(plugIn, "2020")), Files(destination));
            Assert.False(Directory.Exists(Path.Combine(Addins, "2021")));
            string report = File.ReadAllText(Path.Combine(extraction, "FileInstalled.txt"));
            // The record is expected to list the Resources folder as well as the two files.
            // Entries are split on ";\r\n" with empty pieces dropped, and the sort makes the order
            // of the record irrelevant.
            Assert.Equal(
                new[] { Path.Combine(destination, "Plugin.addin"), Path.Combine(destination, "Resources"), Path.Combine(destination, "Resources", "Plugin.dll") },
                report.Split(new[] { ";\r\n" }, StringSplitOptions.RemoveEmptyEntries).OrderBy(p => p));
        }

        [Fact]
        public void FileInstallation_FailsWithoutTargetsInstalledRevitOrRecord()
        {
            string errorMsg;
            Assert.False(Install("[]").FileInstallation(out errorMsg));
            Assert.Equal("Program target is empty.", errorMsg);

            // Targets exist here, but no Addins version folder has been created yet, so there is
            // nowhere to install.
            Assert.False(Install().FileInstallation(out errorMsg));
            Assert.Equal("Source and Destination path target is empty.", errorMsg);

            // A directory sits where the record file would be written, so installation is expected
            // to fail even though Addins/2020 exists.
            Directory.CreateDirectory(Path.Combine(extraction, "FileInstalled.txt"));
            Assert.False(Install(TwoTargets, "2020").FileInstallation(out errorMsg));
        }

        [Fact]
        public void GetFilesInstalled_ListsCopiedFilesThatStillExist()
        {
            LibraryHelper libraryHelper = Install(TwoTargets, "2020");
            string errorMsg;
            libraryHelper.FileInstallation(out errorMsg);
            File.Delete(Path.Combine(Addins, "2020", "Plugin.addin"));

            // The addin file was deleted and the recorded Resources folder is not a file, so only
            // the dll is expected.
            Assert.Equal(new[] { Path.Combine(Addins, "2020", "Resources", "Plugin.dll") }, libraryHelper.GetFilesInstalled(out errorMsg));
        }

        [Fact]
        public void FileUninstallation_DeletesInstalledFiles_FalseWithoutRecord()
        {
            LibraryHelper libraryHelper = Install(TwoTargets, "2020");
            string errorMsg;
            // No install has run yet, so there is no record to uninstall from.
            Assert.False(libraryHelper.FileUninstallation(out errorMsg));

            libraryHelper.FileInstallation(out errorMsg);
            Assert.True(libraryHelper.FileUninstallation(out errorMsg));

            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(Addins, "2020")));
            Assert.Empty(libraryHelper.GetFilesInstalled(out errorMsg));
        }

        [Fact]
        public void CopyContent_CopiesPlugInTree_RefusesThePlugInFolderItself()
        {
            FileManager fileManager = new FileManager(extraction);
            string first = Path.Combine(root, "First");
            string second = Path.Combine(root, "Second");
            string errorMsg;

            Assert.True(fileManager.CopyContent(first, true, "*", false, out errorMsg));
            Assert.Equal(Files(plugIn), Files(first));

            List<string> copied = fileManager.CopyContent(second, out errorMsg);
            Assert.Equal(Files(plugIn), Files(second));
            // The returned list may hold folders, so only files are kept and compared as full
            // paths.
            Assert.Equal(Files(second).Select(f => second + f), copied.Where(File.Exists).OrderBy(p => p));

            // Copying into the PlugIn folder itself is expected to copy nothing and to explain
            // why.
            Assert.Empty(fileManager.CopyContent(plugIn, out errorMsg));
            Assert.Equal("The files path and the destination are the same.", errorMsg);

            // The destination lies under an existing file, so it cannot be a folder.
            Assert.False(fileManager.CopyContent(Path.Combine(plugIn, "2020", "Plugin.addin"), true, "*", true, out errorMsg));
        }

        [Fact]
        public void DestinationPaths_KeepExistingVersionFoldersOfTheNamedProgram_MatchVersionFolderByName()
        {
            List<ProgramTarget> targets = new List<ProgramTarget>
            {
                new ProgramTarget { Name = "Revit", Version = "2020" },
                new ProgramTarget { Name = "Revit", Version = "2021" },
            };
            string revit = Path.Combine(root, "Revit", "Addins");
            string other = Path.Combine(root, "Other", "Addins");
            Directory.CreateDirectory(Path.Combine(revit, "2020"));
            Directory.CreateDirectory(Path.Combine(other, "2020"));
            FileManager fileManager = new FileManager(extraction);

            Assert.Equal(new[] { Path.Combine(revit, "2020") }, fileManager.GetDestinationPath(targets, revit));
            // Other holds the same 2020 folder but is expected to give nothing, so the Revit
            // program name in the Addins path matters.
            Assert.Empty(fileManager.GetDestinationPath(targets, other));

            string setup = Path.Combine(root, "Setup2021");
            // Moving the setup checks that sources come from the new location. Even though the
            // setup folder name contains 2021, each PlugIn version folder is expected to pair with
            // the Addins folder of the same name.
            Directory.Move(extraction, setup);
            Directory.CreateDirectory(Path.Combine(revit, "2021"));
            Assert.Equal(new[] { Path.Combine(setup, "PlugIn", "2020") + ">" + Path.Combine(revit, "2020"), Path.Combine(setup, "PlugIn", "2021") + ">" + Path.Combine(revit, "2021") },
                new FileManager(setup).GetSourceDestinationPath(targets, revit).Select(p => p.SourcePath + ">" + p.DestinationPath).OrderBy(p => p));
        }

        [Fact]
        public void FileHelperCopy_CopiesIntoFolder_RefusesSameFolderEmptyPathExistingFileAndUncreatableFolder()
        {
            string source = Path.Combine(plugIn, "2020", "Plugin.addin");
            string folder = Path.Combine(root, "Copy");
            FileHelper fileHelper = new FileHelper(source);
            string errorMsg;

            Assert.True(fileHelper.Copy(folder, false, out errorMsg));
            Assert.Equal("addin 2020", File.ReadAllText(Path.Combine(folder, "Plugin.addin")));

            Assert.False(fileHelper.Copy(Path.Combine(plugIn, "2020"), true, out errorMsg));
            Assert.Equal("The source and destination are the same.", errorMsg);

            Assert.False(new FileHelper(string.Empty).Copy(folder, true, out errorMsg));
            Assert.Equal("The path is null or empty.", errorMsg);

            // Plugin.addin already exists from the first copy, and with false this copy is
            // expected to fail.
            Assert.False(fileHelper.Copy(folder, false, out errorMsg));

            // This folder would sit under a file, so it cannot be created.
            Assert.False(fileHelper.Copy(Path.Combine(source, "Sub"), true, out errorMsg));
        }
    }
}
