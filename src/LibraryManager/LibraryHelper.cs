/*
 * Installs and removes library files for the configured extraction path. Each public method builds
 * a new FileManager on that path and delegates to it, turning failures into a false result, an
 * empty list or a message. Installation reads the program targets, maps them to source and
 * destination folder pairs under a fixed base folder, copies each pair and records the copied file
 * paths. Uninstallation later reads that record back and deletes the listed files.
 */
using LibraryManager.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;

namespace LibraryManager
{
    public class LibraryHelper
    {
        string extractionPath;
        /// <summary>
        /// Root under which GetSourceDestinationPath builds the destination folders for each
        /// program target.
        /// </summary>
        string baseDestinationPath = @"C:\ProgramData\Autodesk\Revit\Addins";
        public LibraryHelper(string extractionPath)
        {
            this.extractionPath = extractionPath;
        }

        /// <summary>
        /// Returns false with a message when there are no targets or no folder pairs. Otherwise it
        /// copies every pair and succeeds only if the combined list of copied files is saved.
        /// </summary>
        public bool FileInstallation(out string errorMsg)
        {
            try
            {
                FileManager fileManager = new FileManager(extractionPath);

                List<ProgramTarget> programTargetList = fileManager.GetProgramTarget();

                if (programTargetList == null || programTargetList.Count <= 0)
                {
                    errorMsg = "Program target is empty.";
                    LogManager.BaseLog.Log.Fatal(errorMsg);

                    return false;
                }

                List<SourceDestination> sourceDestinationPath = fileManager.GetSourceDestinationPath(programTargetList, baseDestinationPath);

                if (sourceDestinationPath == null || sourceDestinationPath.Count <= 0)
                {
                    errorMsg = "Source and Destination path target is empty.";
                    LogManager.BaseLog.Log.Fatal(errorMsg);
                    return false;
                }

                int numberDestinationFolder = 0;
                List<string> pathFiles = new List<string>();
                foreach (var item in sourceDestinationPath)
                {
                    // errorMsg is overwritten on each pass and then by SavePathInstalledFiles, so
                    // a per-pair copy message does not reach the caller; pairs that return no
                    // files are skipped and not counted.
                    var filePathList = fileManager.CopyContent(item.SourcePath, item.DestinationPath, out errorMsg);

                    if (filePathList != null && filePathList.Count > 0)
                    {
                        pathFiles.AddRange(filePathList);
                        numberDestinationFolder++;
                        LogManager.BaseLog.Log.Info($"Content copied to: {item.DestinationPath}");
                    }
                }

                if (!fileManager.SavePathInstalledFiles(pathFiles, out errorMsg))
                {
                    return false;
                }

                // Counts the pairs that copied at least one file, e.g. three pairs where one
                // copied nothing give 2 destination were updated.
                errorMsg = $"Installation completed. {numberDestinationFolder} destination were updated.";
                return true;

            }
            catch (Exception ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                errorMsg = "Error during installation.";
                return false;
            }

        }



        /// <summary>
        /// Works only from the saved list of installed files; an empty or missing list returns
        /// false with whatever message GetPathInstalledFiles set.
        /// </summary>
        public bool FileUninstallation(out string errorMsg)
        {
            try
            {
                FileManager fileManager = new FileManager(extractionPath);

                List<string> filesList = fileManager.GetPathInstalledFiles(out errorMsg);

                if (filesList == null || filesList.Count <= 0)
                {
                    return false;
                }

                return fileManager.DeletePathFiles(filesList, out errorMsg);

            }
            catch (Exception ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                errorMsg = "Error during installation.";
                return false;
            }

        }

        /// <summary>
        /// On an exception this returns the empty list created up front, so an empty result alone
        /// does not show whether an error occurred; errorMsg has to be checked.
        /// </summary>
        public List<string> GetFilesInstalled(out string errorMsg)
        {
            List<string> listInstalledFiles = new List<string>();
            try
            {
                FileManager fileManager = new FileManager(extractionPath);

                listInstalledFiles = fileManager.GetFilesInstalled(out errorMsg);

            }
           catch (Exception ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                errorMsg = "Error getting the file installed.";
            }

            return listInstalledFiles;
        }


        /// <summary>
        /// Has no catch, so errors from FileManager reach the caller.
        /// </summary>
        public List<string> GetFilesList()
        {
            LogManager.BaseLog.Log.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}");
            LogManager.BaseLog.Log.Debug($"{nameof(extractionPath)}:{extractionPath}.");

            FileManager fileManager = new FileManager(extractionPath);


            return fileManager.GetSourceFiles();
        }

        /// <summary>
        /// Formats each target as its Name, Version and description joined by a comma and a space.
        /// On an exception the entries added before it are still returned.
        /// </summary>
        public List<string> GetProgramTarget()
        {
            List<string> programTargetList = new List<string>();
            try
            {
                LogManager.BaseLog.Log.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}");
                LogManager.BaseLog.Log.Debug($"{nameof(extractionPath)}:{extractionPath}.");

                FileManager fileManager = new FileManager(extractionPath);

                foreach (ProgramTarget item in fileManager.GetProgramTarget())
                {
                    var target = string.Join(", ", new[] { item.Name, item.Version, item.description});

                    programTargetList.Add(target);
                }


            }
            catch(Exception)
            {
                LogManager.BaseLog.Log.Fatal("Config Programs target not foud.");
            }

            return programTargetList;
        }
    }
}
