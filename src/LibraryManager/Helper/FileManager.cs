/*
 * Installs plug-in files by copying the PlugIn folder tree under an extraction folder into
 * destination folders, then records what was installed and can later remove it. A FileManager
 * fixes the extraction folder and the report file path when it is built. GetProgramTarget reads
 * name and version entries from a JSON file. GetDestinationPath and GetSourceDestinationPath turn
 * those entries into destination folders that already exist. The CopyContent overloads create the
 * subfolders first and then copy the files. The paths they return can be saved with
 * SavePathInstalledFiles, read back by GetPathInstalledFiles or GetFilesInstalled, and removed by
 * DeletePathFiles. Most methods catch their own exceptions, log them, and report failure through
 * the return value plus an errorMsg code string rather than throwing.
 */
using LogManager.BaseLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LibraryManager.Helper
{
    /// <summary>
    /// Its only state is the set of path strings fixed in the constructor, so one instance can
    /// serve every call. The JSON file, the PlugIn source folder and the report file are all
    /// resolved against the same extractionPath.
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// Root for the JSON target file, the PlugIn source folder and the report file. After the
        /// constructor it is never null or empty.
        /// </summary>
        private string extractionPath;
        /// <summary>
        /// Computed once in the constructor, so saving, reading and filtering the installed-file
        /// list all use the same file.
        /// </summary>
        private string reportPathFile;

        /// <summary>
        /// File and folder names relative to extractionPath. They are joined with Path.Combine each
        /// time they are needed.
        /// </summary>
        private string targetFile = "Target.json";
        private string plugInFolder = "PlugIn";
        /// <summary>
        /// Fallback root, used only when the constructor receives a null or empty path.
        /// </summary>
        private string defaultExtractionPath = @"C:\Program Files (x86)\BOSCH\SetupRevitPlugin";
        private string reportName = "FileInstalled.txt";
        /// <summary>
        /// Written between report rows by SavePathInstalledFiles and split on by ReadLines. A row
        /// that itself contained this sequence would come back as two rows.
        /// </summary>
        private string defaultDelimiter = ";\r\n";

        /// <summary>
        /// Takes the extraction root. Null or empty falls back to the default folder, so later
        /// Path.Combine calls always get a usable first argument.
        /// </summary>
        public FileManager(string extractionPath)
        {
            this.extractionPath = extractionPath;

                if (string.IsNullOrEmpty(extractionPath))
                {
                    this.extractionPath = defaultExtractionPath;
                }
                // The report path depends on the final extractionPath, so it must be computed
                // after the fallback. For example, "D:\Setup" gives "D:\Setup\FileInstalled.txt".
                reportPathFile = Path.Combine(this.extractionPath, reportName);

        }
        /// <summary>
        /// Reads the JSON array of ProgramTarget entries in Target.json under the extraction root.
        /// A missing or unreadable file, or malformed JSON, is logged as fatal and yields an empty
        /// list. If deserialization itself yields null, that null replaces the empty list and is
        /// what the caller receives.
        /// </summary>
        public List<ProgramTarget> GetProgramTarget()
        {
            Log.Debug(MethodBase.GetCurrentMethod().Name);
            List<ProgramTarget> result = new List<ProgramTarget>();

            try
            {
                string targetPath = Path.Combine(extractionPath, targetFile);
                if (string.IsNullOrEmpty(targetPath))
                {
                    Log.Fatal("Null or empty target path.");
                    return result;
                }
                // StreamReader throws FileNotFoundException or DirectoryNotFoundException when the
                // file or folder is absent. The outer catch turns that into the empty result.
                using (StreamReader r = new StreamReader(targetPath))
                {
                    result = JsonConvert.DeserializeObject<List<ProgramTarget>>(r.ReadToEnd());
                    // Zero entries are only logged. The list, empty or not, is still returned so
                    // the caller decides what to do.
                    if (result != null && result.Count > 0)
                    {
                        Log.Info(string.Format("Found {0} elements in: {1}",
                            result.Count, targetPath));
                    }
                    else
                    {
                        Log.Fatal(string.Format("Zero targets: in {0}",
                           targetPath));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                        MethodBase.GetCurrentMethod().DeclaringType.FullName,
                        MethodBase.GetCurrentMethod().Name), ex);
            }

            return result;
        }

        /// <summary>
        /// Lists every file under the PlugIn folder, including files in nested subfolders, as full
        /// paths. The errorMsg from GetFileList is dropped. Both the null that GetFileList returns
        /// on an unexpected exception and this method's own catch become an empty list, so callers
        /// always get a list.
        /// </summary>
        public List<string> GetSourceFiles()
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);

                string sourcePath = Path.Combine(extractionPath, plugInFolder);

                // True makes GetFileList use SearchOption.AllDirectories, so files in version
                // subfolders are included, not just top-level ones.
                bool deepSearch = true;
                string errorMsg = string.Empty;
                List<string> filesInPath = GetFileList(sourcePath, deepSearch, out errorMsg);
                if (filesInPath == null)
                {
                    filesInPath = new List<string>();
                }
                return filesInPath;
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// Mirrors the PlugIn tree into destination. deepSearch and folderFilter control which
        /// subfolders are recreated; overrideFiles decides whether existing files are replaced. The
        /// result is true only if at least one new folder was created or at least one file was
        /// copied. Folders that already existed do not count. With overrideFiles false and every
        /// file already present, File.Copy fails for each file, so the method returns false with
        /// "EmptyContentMessage" even though the destination is complete.
        /// </summary>
        public bool CopyContent(string destination, bool deepSearch, string folderFilter, bool overrideFiles, out string errorMsg)
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;
                bool pathFilesCreated = false;
                bool filesCreated = false;
                // Path.Combine of two non-empty strings gives, for example, "D:\Setup\PlugIn".
                // There is no trailing separator, which SplitPath relies on to leave a leading "\"
                // on each relative part.
                string sourcePath = Path.Combine(this.extractionPath, plugInFolder);

                if (string.IsNullOrEmpty(sourcePath))
                {
                    errorMsg = "source file path empty.";
                    Log.Debug(errorMsg);
                    return false;
                }
                if (string.IsNullOrEmpty(destination))
                {
                    errorMsg = "Destination path empty.";
                    Log.Debug(errorMsg);
                    return false;
                }
                // Plain ordinal string comparison. Paths that differ only in case or trailing
                // separator are treated as different.
                if (sourcePath == destination)
                {
                    errorMsg = "The files path and the destination are the same.";
                    Log.Debug(errorMsg);
                    return false;
                }
                Log.Debug(string.Format("Coping from: {0} to: {1}.", sourcePath, destination));

                // Folders are created before files are copied because File.Copy does not create
                // missing target directories. It would throw DirectoryNotFoundException for every
                // file in a subfolder not yet present.
                List<string> subFolders = GetSubFolders(sourcePath, deepSearch, folderFilter, out errorMsg);

                if (subFolders == null || subFolders.Count <= 0)
                {
                    Log.Debug(errorMsg);
                    pathFilesCreated = false;
                }
                else
                {
                    foreach (string path in subFolders)
                    {
                        // Strips the source root from the full folder path. For example,
                        // "D:\Setup\PlugIn\2020\lib" minus "D:\Setup\PlugIn" leaves "\2020\lib".
                        string[] pathParts = SplitPath(path, sourcePath, out errorMsg);
                        if (pathParts == null || pathParts.Length == 0)
                        {
                            Log.Debug("Invalid split process.");
                            Log.Debug(errorMsg);
                            continue;
                        }
                        // SplitPath returns a two-element array on its normal and early-exit
                        // paths, so index 1 exists whenever the null check above passes. An empty
                        // relative part means the input or reference was empty.
                        string extraPath = pathParts[1];
                        if (string.IsNullOrEmpty(extraPath))
                        {
                            Log.Debug("InvalidSplitMessage");
                            continue;
                        }
                        // Plain concatenation, not Path.Combine, because the relative part starts
                        // with a separator. For example, "E:\Addins" + "\2020\lib" gives
                        // "E:\Addins\2020\lib".
                        string filePathToCreate = destination + extraPath;
                        // An existing folder is skipped and does not set pathFilesCreated. Only
                        // folders actually created here make the overall result true.
                        if (Directory.Exists(filePathToCreate))
                        {
                            Log.Debug("The path exists");
                            continue;
                        }
                        else
                        {
                            if (CreateFolder(filePathToCreate, out errorMsg))
                            {
                                Log.Debug("Folder created");
                                pathFilesCreated = true;
                                continue;
                            }

                        }
                        // Reached only when CreateFolder returned false. The loop then moves on to
                        // the next folder, so one failed folder does not stop the rest.
                        Log.Error(errorMsg);

                    }

                }

                // The file list is always deep, whatever filter was used for folders. Files inside
                // folders the filter excluded are still attempted and fail in CopyTo if their
                // target folder does not exist.
                List<string> fileList = GetFileList(sourcePath, deepSearch, out errorMsg);
                if (fileList == null || fileList.Count <= 0)
                {
                    Log.Debug("EmptyFileListMessage");
                    filesCreated = false;
                }
                else
                {
                    foreach (string fullFilePath in fileList)
                    {
                        string[] pathParts = SplitPath(fullFilePath, sourcePath, out errorMsg);
                        if (pathParts == null || pathParts.Length == 0)
                        {
                            Log.Debug("InvalidSplitMessage");
                            Log.Debug(errorMsg);
                            continue;
                        }
                        string filePath = pathParts[1];
                        if (string.IsNullOrEmpty(filePath))
                        {
                            Log.Debug("InvalidSplitMessage");
                            continue;
                        }
                        string pathCopied = destination + filePath;
                        // Each file failure is logged and skipped, so a partial copy still returns
                        // true if any single file succeeded.
                        if (CopyTo(fullFilePath, pathCopied, overrideFiles, out errorMsg))
                        {
                            Log.Debug("CopiedFileMessage: " + fullFilePath);
                            filesCreated = true;
                            continue;
                        }
                        Log.Debug(errorMsg);

                    }

                }

                // errorMsg is cleared on success because the loops overwrite it with the last
                // per-item message, which could be stale.
                if (filesCreated || pathFilesCreated)
                {
                    Log.Debug("CopyContenEndMessage");
                    errorMsg = string.Empty;
                    return true;
                }

                errorMsg = "EmptyContentMessage";
                Log.Debug(errorMsg);
                return false;
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NullPathMessage";
                return false;
            }
            catch (ArgumentException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidPathMessage";
                return false;
            }
            catch (FileNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "FNFEMessage";
                return false;
            }
            catch (PathTooLongException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
                return false;
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
                return false;
            }
            catch (IOException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
                return false;
            }
            catch (NotSupportedException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NSEMessage";
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage(folderPath";
                return false;
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
                return false;
            }
        }

        /// <summary>
        /// Same copy as the four-argument overload, but always deep, always with every folder and
        /// always overwriting. It returns the destination paths instead of a flag. The list holds
        /// every mirrored folder, whether it already existed or was created, followed by every
        /// copied file. Any exception yields an empty list and an error code, even if some items
        /// were already copied.
        /// </summary>
        public List<string> CopyContent(string destination, out string errorMsg)
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;
                bool pathFilesCreated = false;
                bool filesCreated = false;
                List<string> destinations = new List<string>();

                string sourcePath = Path.Combine(this.extractionPath, plugInFolder);

                if (string.IsNullOrEmpty(sourcePath))
                {
                    errorMsg = "source file path empty.";
                    Log.Debug(errorMsg);
                    return destinations;
                }
                if (string.IsNullOrEmpty(destination))
                {
                    errorMsg = "Destination path empty.";
                    Log.Debug(errorMsg);
                    return destinations;
                }
                if (sourcePath == destination)
                {
                    errorMsg = "The files path and the destination are the same.";
                    Log.Debug(errorMsg);
                    return destinations;
                }
                Log.Debug(string.Format("Coping from: {0} to: {1}.", sourcePath, destination));

                // The "*" pattern with AllDirectories returns every nested folder. Parents come
                // before their children, so CreateFolder mostly builds one level at a time,
                // although Directory.CreateDirectory would create the missing parents anyway.
                List<string> subFolders = GetSubFolders(sourcePath, true, "*", out errorMsg);

                if (subFolders == null || subFolders.Count <= 0)
                {
                    Log.Debug(errorMsg);
                    pathFilesCreated = false;
                }
                else
                {
                    // Unlike the four-argument overload, the flag is set as soon as any subfolder
                    // is found, not when one is created. A non-empty tree therefore counts as
                    // success even if nothing new was made.
                    pathFilesCreated = true;
                    foreach (string path in subFolders)
                    {
                        string[] pathParts = SplitPath(path, sourcePath, out errorMsg);
                        if (pathParts == null || pathParts.Length == 0)
                        {
                            Log.Debug("Invalid split process.");
                            Log.Debug(errorMsg);
                            continue;
                        }
                        string extraPath = pathParts[1];
                        if (string.IsNullOrEmpty(extraPath))
                        {
                            Log.Debug("InvalidSplitMessage");
                            continue;
                        }
                        string filePathToCreate = destination + extraPath;
                        if (Directory.Exists(filePathToCreate))
                        {
                            Log.Debug("The path exists");
                            // Existing folders are recorded too, so the returned list covers the
                            // whole installed tree. DeletePathFiles can then remove folders on
                            // uninstall, since Delete removes directories recursively.
                            destinations.Add(filePathToCreate);
                            continue;
                        }
                        else
                        {
                            if (CreateFolder(filePathToCreate, out errorMsg))
                            {
                                Log.Debug("Folder created");
                                destinations.Add(filePathToCreate);
                                continue;
                            }

                        }
                        Log.Error(errorMsg);

                    }

                }

                List<string> fileList = GetFileList(sourcePath, true, out errorMsg);
                if (fileList == null || fileList.Count <= 0)
                {
                    Log.Debug("EmptyFileListMessage");
                    filesCreated = false;
                }
                else
                {
                    // Set once files are found, before any copy succeeds. A tree whose files all
                    // fail to copy still returns the folder list with an empty errorMsg.
                    filesCreated = true;
                    foreach (string fullFilePath in fileList)
                    {
                        string[] pathParts = SplitPath(fullFilePath, sourcePath, out errorMsg);
                        if (pathParts == null || pathParts.Length == 0)
                        {
                            Log.Debug("InvalidSplitMessage");
                            Log.Debug(errorMsg);
                            continue;
                        }
                        string filePath = pathParts[1];
                        if (string.IsNullOrEmpty(filePath))
                        {
                            Log.Debug("InvalidSplitMessage");
                            continue;
                        }
                        string pathCopied = destination + filePath;
                        // Overwrite is fixed to true, so a reinstall replaces existing files
                        // instead of failing with IOException.
                        if (CopyTo(fullFilePath, pathCopied, true, out errorMsg))
                        {
                            destinations.Add(pathCopied);
                            Log.Debug("CopiedFileMessage: " + fullFilePath);
                            continue;
                        }
                        Log.Debug(errorMsg);

                    }

                }

                // Only false when the source had neither subfolders nor files. That empty-source
                // case returns a fresh empty list rather than destinations.
                if (filesCreated || pathFilesCreated)
                {
                    Log.Debug("CopyContenEndMessage");
                    errorMsg = string.Empty;
                    return destinations;
                }

                errorMsg = "EmptyContentMessage";
                Log.Debug(errorMsg);
                return new List<string>();
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NullPathMessage";
            }
            catch (ArgumentException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidPathMessage";
            }
            catch (FileNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "FNFEMessage";
            }
            catch (PathTooLongException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
            }
            catch (IOException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
            }
            catch (NotSupportedException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NSEMessage";
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage(folderPath";
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            // Every catch clause above falls through to here, so any exception returns an empty
            // list and errorMsg holds the code set by that clause.
            return new List<string>();
        }

        /// <summary>
        /// Same algorithm as the two-argument overload, but the source folder is passed in rather
        /// than taken from the PlugIn folder. This lets a single version folder be copied on its
        /// own, such as a SourcePath/DestinationPath pair from GetSourceDestinationPath. The source
        /// and destination checks and the relative-path splitting all use this source argument.
        /// </summary>
        public List<string> CopyContent(string source, string destination, out string errorMsg)
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;
                bool pathFilesCreated = false;
                bool filesCreated = false;
                List<string> destinations = new List<string>();

                if (string.IsNullOrEmpty(source))
                {
                    errorMsg = "source file path null or empty.";
                    Log.Debug(errorMsg);
                    return destinations;
                }
                if (string.IsNullOrEmpty(destination))
                {
                    errorMsg = "Destination path empty.";
                    Log.Debug(errorMsg);
                    return destinations;
                }
                if (source == destination)
                {
                    errorMsg = "The files path and the destination are the same.";
                    Log.Debug(errorMsg);
                    return destinations;
                }
                Log.Debug(string.Format("Coping from: {0} to: {1}.", source, destination));

                List<string> subFolders = GetSubFolders(source, true, "*", out errorMsg);

                if (subFolders == null || subFolders.Count <= 0)
                {
                    Log.Debug(errorMsg);
                    pathFilesCreated = false;
                }
                else
                {
                    pathFilesCreated = true;
                    foreach (string path in subFolders)
                    {
                        // The relative part is computed against the given source. For
                        // "D:\Setup\PlugIn\2020" as source, "D:\Setup\PlugIn\2020\res" becomes
                        // "\res" and lands directly under destination.
                        string[] pathParts = SplitPath(path, source, out errorMsg);
                        if (pathParts == null || pathParts.Length == 0)
                        {
                            Log.Debug("Invalid split process.");
                            Log.Debug(errorMsg);
                            continue;
                        }
                        string extraPath = pathParts[1];
                        if (string.IsNullOrEmpty(extraPath))
                        {
                            Log.Debug("InvalidSplitMessage");
                            continue;
                        }
                        string filePathToCreate = destination + extraPath;
                        if (Directory.Exists(filePathToCreate))
                        {
                            Log.Debug("The path exists");
                            destinations.Add(filePathToCreate);
                            continue;
                        }
                        else
                        {
                            if (CreateFolder(filePathToCreate, out errorMsg))
                            {
                                Log.Debug("Folder created");
                                destinations.Add(filePathToCreate);
                                continue;
                            }

                        }
                        Log.Error(errorMsg);

                    }

                }

                List<string> fileList = GetFileList(source, true, out errorMsg);
                if (fileList == null || fileList.Count <= 0)
                {
                    Log.Debug("EmptyFileListMessage");
                    filesCreated = false;
                }
                else
                {
                    filesCreated = true;
                    foreach (string fullFilePath in fileList)
                    {
                        string[] pathParts = SplitPath(fullFilePath, source, out errorMsg);
                        if (pathParts == null || pathParts.Length == 0)
                        {
                            Log.Debug("InvalidSplitMessage");
                            Log.Debug(errorMsg);
                            continue;
                        }
                        string filePath = pathParts[1];
                        if (string.IsNullOrEmpty(filePath))
                        {
                            Log.Debug("InvalidSplitMessage");
                            continue;
                        }
                        string pathCopied = destination + filePath;
                        // Always overwrites, matching the two-argument overload. Each copied
                        // file's destination is appended after all folders, so folders precede
                        // files in the result.
                        if (CopyTo(fullFilePath, pathCopied, true, out errorMsg))
                        {
                            destinations.Add(pathCopied);
                            Log.Debug("CopiedFileMessage: " + fullFilePath);
                            continue;
                        }
                        Log.Debug(errorMsg);

                    }

                }

                if (filesCreated || pathFilesCreated)
                {
                    Log.Debug("CopyContenEndMessage");
                    errorMsg = string.Empty;
                    return destinations;
                }

                errorMsg = "EmptyContentMessage";
                Log.Debug(errorMsg);
                return new List<string>();
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NullPathMessage";
                return new List<string>();
            }
            catch (ArgumentException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidPathMessage";
                return new List<string>();
            }
            catch (FileNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "FNFEMessage";
                return new List<string>();
            }
            catch (PathTooLongException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
                return new List<string>();
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
                return new List<string>();
            }
            catch (IOException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
                return new List<string>();
            }
            catch (NotSupportedException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NSEMessage";
                return new List<string>();
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage(folderPath";
                return new List<string>();
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            return new List<string>();
        }

        /// <summary>
        /// Keeps, for each target whose Name occurs anywhere in baseDestinationPath, the folder
        /// baseDestinationPath\Version, and only if that folder already exists. The method never
        /// creates folders. For example, base "C:\Apps\Tool\Addins" with Name "Tool" and Version
        /// "2020" yields "C:\Apps\Tool\Addins\2020" if present. Two matching targets with the same
        /// Version add the same path twice.
        /// </summary>
        public List<string> GetDestinationPath(List<ProgramTarget> targets, string baseDestinationPath)
        {
            List<string> result = new List<string>();

            try
            {
                if (targets == null || targets.Count <= 0)
                {
                    Log.Error("Targets emtpy or null.");
                    return result;
                }
                if (string.IsNullOrEmpty(baseDestinationPath))
                {
                    Log.Error("the destionation path is null or empty.");
                    return result;
                }

                foreach (ProgramTarget target in targets)
                {
                    // Contains is an ordinal, case-sensitive substring test on the whole path, so
                    // the name may match any segment of it.
                    if (target != null && !string.IsNullOrEmpty(target.Name)
                        && baseDestinationPath.Contains(target.Name))
                    {
                        // Path.Combine throws ArgumentNullException if Version is null. The outer
                        // catch logs it and returns the paths gathered so far, since result is
                        // declared outside the try.
                        string destination = Path.Combine(baseDestinationPath, target.Version);
                        if (Directory.Exists(destination))
                        {
                            Log.Debug("The path exists");
                            result.Add(destination);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                       MethodBase.GetCurrentMethod().DeclaringType.FullName,
                       MethodBase.GetCurrentMethod().Name), ex);
            }

            return result;
        }
        /// <summary>
        /// Pairs each top-level folder under PlugIn with the existing destination folder of every
        /// target whose Version occurs in that folder's name. For example, PlugIn\2021 with Version
        /// "2021" pairs with baseDestinationPath\2021. A folder matching several versions yields
        /// several pairs, and destinations that do not exist are skipped. Any exception, such as a
        /// missing PlugIn folder or a null target, logs and returns the pairs found before it.
        /// </summary>
        public List<SourceDestination> GetSourceDestinationPath(List<ProgramTarget> targets, string baseDestinationPath)
        {
            List<SourceDestination> result = new List<SourceDestination>();

            try
            {
                if (targets == null || targets.Count <= 0)
                {
                    Log.Error("Targets emtpy or null.");
                    return result;
                }
                string sourcePath = Path.Combine(this.extractionPath, plugInFolder);
                if (string.IsNullOrEmpty(sourcePath))
                {
                    Log.Error("the extraction path is null or empty.");
                    return result;
                }
                string errorMsg;
                // Only the top level is listed, since each version is expected as a direct child
                // of PlugIn. The "." string is passed through as the search pattern.
                List<string> foldersOfVersion = GetSubFolders(sourcePath, false, ".", out errorMsg);

                // GetSubFolders returns null only on an unexpected exception. Iterating it then
                // throws, and the outer catch reports it.
                foreach (string versionFolder in foldersOfVersion)
                {
                    if (string.IsNullOrEmpty(versionFolder))
                        continue;

                    foreach (ProgramTarget target in targets)
                    {
                        // The test looks only at the last path segment, as a substring match. For
                        // example, a folder named "R2021" also matches Version "2021".
                        if (Path.GetFileName(versionFolder).Contains(target.Version))
                        {
                            string destination = Path.Combine(baseDestinationPath, target.Version);
                            if (Directory.Exists(destination))
                            {
                                Log.Debug("The path exists");
                                SourceDestination keyPair = new SourceDestination() { SourcePath = versionFolder, DestinationPath = destination };
                                result.Add(keyPair);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                       MethodBase.GetCurrentMethod().DeclaringType.FullName,
                       MethodBase.GetCurrentMethod().Name), ex);
            }

            return result;
        }
        

        /// <summary>
        /// Hands the rows to ReportHelper together with the report path fixed in the constructor.
        /// It asks for an existing report to be replaced and passes the same delimiter that
        /// ReadLines later splits on, so GetPathInstalledFiles and GetFilesInstalled can read the
        /// list back. Any exception from ReportHelper is logged, and the method returns false with
        /// "GenericExceptionMessage".
        /// </summary>
        public bool SavePathInstalledFiles(List<string> dataRows, out string errorMsg)
        {
            try
            {
                ReportHelper reportHelper = new ReportHelper(reportPathFile, dataRows);

                bool deleteIfExist = true;
                return reportHelper.SaveFile(deleteIfExist, defaultDelimiter, out errorMsg);

            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                            MethodBase.GetCurrentMethod().DeclaringType.FullName,
                            MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            return false;
        }

        /// <summary>
        /// Returns the report rows as written, folders and files alike. This is ReadLines' result
        /// unchanged, so a missing, empty or unreadable report gives null with an error code, not
        /// an empty list. Only an unexpected exception, which ReadLines rethrows, reaches the catch
        /// and yields the empty list.
        /// </summary>
        public List<string> GetPathInstalledFiles(out string errorMsg)
        {
            List<string> result = new List<string>();
            try
            {
                errorMsg = string.Empty;
                return ReadLines(reportPathFile, defaultDelimiter, out errorMsg);

            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                            MethodBase.GetCurrentMethod().DeclaringType.FullName,
                            MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            return result;
        }

        /// <summary>
        /// Filters the report rows down to paths that exist now as files. Folders and vanished
        /// entries are dropped. For example, rows "E:\Addins\2020" and "E:\Addins\2020\a.dll" leave
        /// only the .dll if it still exists.
        /// </summary>
        public List<string> GetFilesInstalled(out string errorMsg)
        {
            List<string> result = new List<string>();
            try
            {
                errorMsg = string.Empty;
                List<string> paths = ReadLines(reportPathFile, defaultDelimiter, out errorMsg);
                // ReadLines returns null on a missing or empty report, so the null test keeps the
                // loop from throwing. errorMsg then still carries ReadLines' code.
                if (paths != null && paths.Count > 0)
                {
                    foreach (string path in paths)
                    {
                        try
                        {
                            // A path can be both absent as a directory and present as a file only
                            // once, so the pair of checks separates files from folders.
                            // DirectoryInfo and FileInfo constructors can throw on malformed
                            // paths, which the inner catch absorbs so one bad row does not drop
                            // the others.
                            DirectoryInfo di = new DirectoryInfo(path);
                            FileInfo fi = new FileInfo(path);
                            if (!di.Exists && fi.Exists)
                            {
                                result.Add(path);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                            MethodBase.GetCurrentMethod().DeclaringType.FullName,
                            MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            return result;
        }

        /// <summary>
        /// Passes each path to Delete, which removes folders recursively and files directly. It
        /// returns true once the loop finishes, whatever each Delete reported. errorMsg keeps only
        /// the last call's message, so earlier per-path failures are visible only in the log. A
        /// null or empty list returns false.
        /// </summary>
        public bool DeletePathFiles(List<string> paths, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                if (paths == null || paths.Count <= 0)
                {
                    errorMsg = "nothing to delete";
                    return false;
                }
                foreach (string path in paths)
                {
                    Delete(path, out errorMsg);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                        MethodBase.GetCurrentMethod().DeclaringType.FullName,
                        MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            return false;
        }


        /// <summary>
        /// Wraps File.Copy. True means the copy succeeded. Otherwise an error code is set, the
        /// exception is logged at debug level, and false is returned, so callers can skip one file
        /// and continue. With overwrite false, an existing target makes File.Copy throw
        /// IOException, which yields "IOEMessage".
        /// </summary>
        private bool CopyTo(string fullFilePath, string destinationPath, bool overwrite, out string errorMsg)
        {

            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;
                File.Copy(fullFilePath, destinationPath, overwrite);
                return true;
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
            }
            catch (FileNotFoundException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "FNFEMessage";
            }
            catch (PathTooLongException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
            }
            catch (IOException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
            }
            catch (NotSupportedException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NSEMessage";
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage";
            }
            catch (ArgumentException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "AEMessage";
            }
            catch (System.Security.SecurityException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "SEMessage";
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}.{1}",
                                MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            Log.Debug(errorMsg);
            return false;

        }

        /// <summary>
        /// Lists subfolders of folderPath as full paths, either top-level only or all nested
        /// levels, matching names against filter. No match gives an empty list with a non-empty
        /// errorMsg. Known I/O and argument exceptions give an empty list, and any other exception
        /// gives null, so callers must test for both.
        /// </summary>
        private List<string> GetSubFolders(string folderPath, bool deepSearch, string filter, out string errorMsg)
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;
                List<string> result = new List<string>();
                string[] pathDirectories = null;
                if (deepSearch)
                {
                    pathDirectories = Directory.GetDirectories(folderPath,
                    filter, SearchOption.AllDirectories);
                }
                else
                {
                    pathDirectories = Directory.GetDirectories(folderPath,
                   filter, SearchOption.TopDirectoryOnly);
                }
                // Directory.GetDirectories returns an empty array, not null, when nothing matches.
                // The length test is what catches "no subfolders".
                if (pathDirectories == null || pathDirectories.Length == 0)
                {
                    errorMsg = string.Format("Path: {0} Method: {1}",
                        "directories", MethodBase.GetCurrentMethod().Name);
                    Log.Debug(errorMsg);
                }
                else
                {
                    result = pathDirectories.ToList<string>();
                    Log.Debug(string.Format("Path: {0} Count:{1} Method:{2} ",
                        "directories", result.Count, MethodBase.GetCurrentMethod().Name));
                }

                return result;

            }
            catch (ArgumentNullException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NullPathMessage";
                return new List<string>();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "AOOREMessage";
                return new List<string>();
            }
            catch (ArgumentException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidPathMessage";
                return new List<string>();
            }
            catch (PathTooLongException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
                return new List<string>();
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
                return new List<string>();
            }
            catch (IOException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
                return new List<string>();
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage";
                return new List<string>();
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
                return null;
            }
        }

        /// <summary>
        /// Returns [reference, pathToSplit with reference removed]. Callers use element 1 as the
        /// part to append to a destination. For example, "D:\Setup\PlugIn\2020\a.dll" with
        /// reference "D:\Setup\PlugIn" gives "\2020\a.dll". An empty input or reference gives ["",
        /// ""], which callers reject through their empty check. An exception gives null, which
        /// callers reject through their null check.
        /// </summary>
        private string[] SplitPath(string pathToSplit, string stringReference, out string errorMessage)
        {
            try
            {
                errorMessage = string.Empty;
                string[] PathParts = new string[] { string.Empty, string.Empty };

                if (string.IsNullOrEmpty(pathToSplit))
                {
                    errorMessage = "null or empty path to splith";
                    return PathParts;
                }
                if (string.IsNullOrEmpty(stringReference))
                {
                    errorMessage = "Null or empty string reference";
                    return PathParts;
                }

                PathParts[0] = stringReference;
                // string.Replace compares ordinally and case-sensitively and removes every
                // occurrence, not just a leading one. The reference must appear in the path with
                // exactly the same casing to be stripped.
                PathParts[1] = pathToSplit.Replace(stringReference, "");
                return PathParts;
            }
            catch (Exception ex)
            {
                errorMessage = "Exception fatal";
                Log.Fatal(string.Format("{0}.{1}",
                                        MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                        MethodBase.GetCurrentMethod().Name), ex);

                // ex is never null inside a catch clause. The exception's own message replaces the
                // generic text set just above.
                if (ex != null)
                {
                    errorMessage = ex.Message;
                }
                return null;
            }

        }

        /// <summary>
        /// Creates the folder and any missing parents, then confirms it exists before returning
        /// true. CreateDirectory does nothing if the folder is already there, so calling this on an
        /// existing folder also returns true. Most failures give false and an error code. A
        /// NotSupportedException is instead rethrown wrapped in a new one, which ends the calling
        /// CopyContent at its own NotSupportedException handler.
        /// </summary>
        private bool CreateFolder(string folderPath, out string errorMsg)
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;
                if (string.IsNullOrEmpty(folderPath))
                {
                    errorMsg = "Null or empty folder path.";
                    Log.Debug(errorMsg);
                    return false;
                }
                Directory.CreateDirectory(folderPath);
                // The existence check is the actual success test, so a call that returns without
                // error but leaves no folder still reports "PathNotCreatedMessage".
                if (Directory.Exists(folderPath))
                {
                    return true;
                }
                errorMsg = "PathNotCreatedMessage";
                return false;
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NullPathMessage";
                return false;
            }
            catch (ArgumentException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidPathMessage";
                return false;
            }
            catch (PathTooLongException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
                return false;
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
                return false;
            }
            catch (IOException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
                return false;
            }
            catch (NotSupportedException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                throw new NotSupportedException("NSEMessage", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage";
                return false;
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
                return false;
            }

        }

        /// <summary>
        /// Lists files under folderPath as full paths, either top-level only or in every nested
        /// folder, using the "*" pattern to take every file. It follows the same contract as
        /// GetSubFolders: an empty list with an errorMsg when nothing is found or a known exception
        /// occurs, and null on an unexpected exception.
        /// </summary>
        private List<string> GetFileList(string folderPath, bool deepSearch, out string errorMsg)
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;
                List<string> result = new List<string>();
                string[] paths = null;
                string filter = "*";
                if (deepSearch)
                {
                    paths = Directory.GetFiles(folderPath, filter, SearchOption.AllDirectories);
                }
                else
                {
                    paths = Directory.GetFiles(folderPath, filter);
                }
                if (paths == null || paths.Length == 0)
                {
                    errorMsg = "NOEListMessage(nameof(pathFiles), MethodBase.GetCurrentMethod().Name)";
                    Log.Debug(errorMsg);
                }
                else
                {
                    result = paths.ToList<string>();
                    // The count logged here is of files found, not copied. No copying happens in
                    // this method.
                    Log.Debug("Files copied: " + result.Count.ToString());
                }
                return result;
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NullPathMessage";
                return new List<string>();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "AOOREMessage";
                return new List<string>();
            }
            catch (ArgumentException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidPathMessage";
                return new List<string>();
            }
            catch (PathTooLongException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
                return new List<string>();
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
                return new List<string>();
            }
            catch (IOException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
                return new List<string>();
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage";
                return new List<string>();
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
                return null;
            }
        }

        /// <summary>
        /// Reads a text file into rows. With an empty separator each line is a row. Otherwise the
        /// whole text is split on separator and empty pieces are dropped. For example,
        /// "a;\r\nb;\r\n" split on ";\r\n" gives ["a", "b"]. An empty file, or one with no
        /// non-empty rows, gives null and "NullInformation". Known exceptions give null with a
        /// code. Any other exception is rethrown wrapped, so callers must catch it.
        /// </summary>
        private List<string> ReadLines(string fullFilePath, string separator, out string errorMsg)
        {
            try
            {
                string[] lines;
                if (string.IsNullOrEmpty(separator))
                {
                    lines = File.ReadAllLines(fullFilePath, System.Text.Encoding.Default); 
                }
                else
                {
                    string text = File.ReadAllText(fullFilePath, System.Text.Encoding.Default);
                    if (string.IsNullOrEmpty(text))
                    {
                        errorMsg = "NullInformation";
                        return null;
                    }
                    // RemoveEmptyEntries discards the empty piece after a trailing delimiter and
                    // any blank rows between delimiters.
                    lines = text.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                }

                if (lines == null || lines.Length < 1)
                {
                    errorMsg = "NullInformation";
                    return null;
                }
                List<string> rows = lines.ToList<string>();
                if (rows.Count < 1)
                {
                    errorMsg = "NullInformation";
                    return null;
                }
                errorMsg = string.Empty;
                return rows;
            }
            catch (ArgumentNullException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                        MethodBase.GetCurrentMethod().DeclaringType.FullName,
                        MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "EmptySource";
                return null;
            }
            catch (ArgumentException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                        MethodBase.GetCurrentMethod().DeclaringType.FullName,
                        MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidSourcePath";
                return null;
            }
            catch (PathTooLongException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                     MethodBase.GetCurrentMethod().DeclaringType.FullName,
                     MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "MaximumLengthError";
                return null;
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DirectoryNotFoundError";
                return null;
            }
            catch (FileNotFoundException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "FileNotFound";
                return null;
            }
            catch (IOException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOPathError";
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                       MethodBase.GetCurrentMethod().DeclaringType.FullName,
                       MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "RequiredPermissionError";
                return null;
            }
            catch (NotSupportedException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                            MethodBase.GetCurrentMethod().DeclaringType.FullName,
                            MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidFormatException";
                return null;
            }
            catch (System.Security.SecurityException ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                            MethodBase.GetCurrentMethod().DeclaringType.FullName,
                            MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "InvalidSecurity";
                return null;
            }
            catch (Exception ex)
            {
                Log.Fatal(string.Format("{0}.{1}",
                            MethodBase.GetCurrentMethod().DeclaringType.FullName,
                            MethodBase.GetCurrentMethod().Name), ex);
                throw new Exception("ExceptionGettingFolders", ex);
            }

        }

        /// <summary>
        /// Deletes a path as a folder if it is one, including all its contents, and otherwise as a
        /// file. It returns true when something was removed and false with a message when the path
        /// is empty, absent or fails to delete. Folders are checked first, so a recorded folder
        /// path wipes everything beneath it, including files listed separately later. Those later
        /// Delete calls then find nothing and return false with "Nothing to delete".
        /// </summary>
        private bool Delete(string fullFilePath, out string errorMsg)
        {
            try
            {
                Log.Debug(MethodBase.GetCurrentMethod().Name);
                errorMsg = string.Empty;

                if (string.IsNullOrEmpty(fullFilePath))
                {
                    errorMsg = "Null or empty path.";
                    Log.Debug(errorMsg);
                    return false; 
                }
                DirectoryInfo dir = new System.IO.DirectoryInfo(fullFilePath);
                if (dir.Exists)
                {
                    Log.Debug("It is a directory: " + fullFilePath);
                    // Passing true deletes contents recursively. Without it, a non-empty folder
                    // throws IOException.
                    dir.Delete(true);
                    return true;
                }

                FileInfo fileInfo = new System.IO.FileInfo(fullFilePath);
                if (fileInfo.Exists)
                {
                    Log.Debug("It is a file: " + fullFilePath);
                    fileInfo.Delete();
                    return true;
                }
                errorMsg = "Nothing to delete: " + fullFilePath;
                Log.Debug(errorMsg);
                return false;
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                         MethodBase.GetCurrentMethod().DeclaringType.FullName,
                         MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "DNFEMessage";
            }
            catch (FileNotFoundException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "FNFEMessage";
            }
            catch (PathTooLongException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "PTLEMessage";
            }
            catch (IOException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "IOEMessage";
            }
            catch (NotSupportedException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "NSEMessage";
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                     MethodBase.GetCurrentMethod().DeclaringType.FullName,
                     MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "UAEMessage";
            }
            catch (ArgumentException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "AEMessage";
            }
            catch (System.Security.SecurityException ex)
            {
                Log.Debug(string.Format("{0}.{1}",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "SEMessage";
            }
            catch (Exception ex)
            {

                Log.Error(string.Format("{0}.{1}",
               MethodBase.GetCurrentMethod().DeclaringType.FullName,
               MethodBase.GetCurrentMethod().Name), ex);
                errorMsg = "GenericExceptionMessage";
            }
            Log.Debug(errorMsg);
            return false;
        }
    }
}
