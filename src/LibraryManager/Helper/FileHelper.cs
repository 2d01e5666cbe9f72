/*
 * Describes a single file by its path and derives its directory, its name without extension, its
 * extension, whether it exists and its length from that path. These values are cached in protected
 * fields that the read-only properties expose. Each getter reads only fields that are already set,
 * so the constructors and UpdateFilePath set the path before deriving the rest. Path and
 * file-system errors in the getters are logged and rethrown wrapped in a plain Exception, while
 * the validation checks and Copy report failure through a bool and an error message.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LibraryManager.Helper
{
    /// <summary>
    /// The state is a snapshot taken when the path is set: if the file later appears, changes or is
    /// deleted, IsStored and Size keep their old values until UpdateFilePath runs again.
    /// </summary>
    public class FileHelper
    {
        #region Variables

        /// <summary>
        /// Full path of the file
        /// </summary>
        protected string fullFilePath;

        /// <summary>
        /// Directory name of the file
        /// </summary>
        protected string directoryName;

        /// <summary>
        /// Name of the file
        /// </summary>
        protected string name;

        /// <summary>
        /// Extension of the file
        /// </summary>
        protected string extension;

        /// <summary>
        /// Size of the file in disk
        /// </summary>
        protected long size;

        /// <summary>
        /// Indicate if the file is already stored in disk
        /// </summary>
        protected bool isStored;

        #endregion

        #region Variables to acess

        /// <summary>
        /// Values are only read here; the fields change through the constructors or UpdateFilePath,
        /// and derived classes can also write the protected fields directly.
        /// </summary>
        public string FullFilePath { get => fullFilePath; private set { } }
        public string DirectoryName { get => directoryName; private set { } }
        public string Name { get => name; private set { } }
        public string Extension { get => extension; private set { } }
        public long Size { get => size; private set { } }
        public bool IsStored { get => isStored; private set { } }

        #endregion

        #region Constructor

        /// <summary>
        /// Derives every other field from the full path. A null or empty path gives empty strings,
        /// false and 0, and a malformed path makes the constructor throw the wrapped Exception from
        /// a getter.
        /// </summary>
        public FileHelper(string fullFilePath)
        {
            // Must be assigned first, since every getter below reads this field instead of taking
            // the path as an argument.
            this.fullFilePath = fullFilePath;

            //Get the directory name
            this.directoryName = GetDirectoryName();

            //Get the file name
            this.name = GetName();

            //Get the extension
            this.extension = GetExtension();

            this.isStored = GetIsStored();

            this.size = GetSizeInDisk();
        }

        /// <summary>
        /// The extension must carry its leading dot because it is appended straight to the name,
        /// e.g. directory C:\Lib, name a and extension .dll give C:\Lib\a.dll. If any of the three
        /// is empty the full path stays empty, so IsStored is false and Size is 0.
        /// </summary>
        public FileHelper(string directoryName, string name, string extension)
        {
            this.directoryName = directoryName;
            this.name = name;
            this.extension = extension;

            //fullFilePath
            this.fullFilePath = GetFullFilePath();

            // Runs after GetFullFilePath because existence is checked against the combined path,
            // not the three parts.
            this.isStored = GetIsStored();

            //size
            this.size = GetSizeInDisk();
        }

        public FileHelper()
        {
            this.fullFilePath = string.Empty;
            this.directoryName = string.Empty;
            this.name = string.Empty;
            this.extension = string.Empty;
            this.size = 0;
            this.isStored = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the folder part of the path, e.g. C:\Lib\a.dll gives C:\Lib; for a root path
        /// such as C:\ Path.GetDirectoryName returns null, which is stored as is.
        /// </summary>
        private string GetDirectoryName()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.fullFilePath))
                {
                    return Path.GetDirectoryName(this.fullFilePath);
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (PathTooLongException ex)
            {
                // Logs the declaring type and method name, then rethrows wrapped so callers see
                // one Exception type with the original as InnerException; the other catches follow
                // the same pattern.
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);

                throw new Exception("The path is longer than the system-defined maximun length. ", ex);
            }
            //Exception thrown when a validation check fails. For example'Path' parameters
            //Path doesn't contain any characters or Path contain invalid characters, such as$, *, or ?
            catch (ArgumentException ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the directory name. ", ex);
            }
        }

        /// <summary>
        /// Returns the last path segment minus its final extension only, e.g. C:\Lib\a.b.dll gives
        /// a.b.
        /// </summary>
        private string GetName()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.fullFilePath))
                {
                    return Path.GetFileNameWithoutExtension(this.fullFilePath);
                }
                else
                {
                    return string.Empty;
                }
            }
            //Exception thrown when a validation check fails. For example'Path' parameters
            //Path doesn't contain any characters or Path contain invalid characters, such as$, *, or ?
            catch (ArgumentException ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the name. ", ex);
            }
        }


        /// <summary>
        /// Returns the final extension including its dot, e.g. .dll; a file name with no dot yields
        /// an empty string, which IsValidExtension later rejects.
        /// </summary>
        protected string GetExtension()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.fullFilePath))
                {
                    return Path.GetExtension(this.fullFilePath);
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (ArgumentException ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the extension. ", ex);
            }
        }
        /// <summary>
        /// FileInfo.Exists reports false for a missing file rather than throwing. A malformed path
        /// makes the FileInfo constructor throw, and the final catch wraps that.
        /// </summary>
        protected bool GetIsStored()
        {

            try
            {
                if (!string.IsNullOrEmpty(this.fullFilePath))
                {
                    return new FileInfo(fullFilePath).Exists;
                }
                else
                {
                    return false;
                }
            }
            //Exception indicating that a file or directory cannot be found.
            catch (FileNotFoundException ex)
            {
                LogManager.BaseLog.Log.Error($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the file, the file doesn't exist. ", ex);
            }
            //Exception thrown when an I/O error occurs.
            catch (IOException ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the file. ", ex);
            }
            catch (Exception ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the full file path. ", ex);
            }

        }

        /// <summary>
        /// Returns the length in bytes, or 0 when the path is empty or the file does not exist, so
        /// 0 alone does not tell an empty file from a missing one. Only FileNotFoundException and
        /// IOException are wrapped here; other exceptions propagate unchanged.
        /// </summary>
        private long GetSizeInDisk()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.fullFilePath))
                {

                    FileInfo file = new FileInfo(fullFilePath);

                    if (file.Exists)
                    {
                        return file.Length;
                    }
                    else
                    {
                        return 0;
                    }

                }
                else
                {
                    return 0;
                }
            }
            //Exception indicating that a file or directory cannot be found.
            catch (FileNotFoundException ex)
            {
                LogManager.BaseLog.Log.Error($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the size, the file doesn't exist. ", ex);
            }
            //Exception thrown when an I/O error occurs.
            catch (IOException ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the size. ", ex);
            }
        }

        /// <summary>
        /// Combines the parts only when all three are non-empty; otherwise it returns an empty
        /// string, which later makes IsValidPath fail.
        /// </summary>
        private string GetFullFilePath()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.directoryName) && !string.IsNullOrEmpty(this.name) && !string.IsNullOrEmpty(this.extension))
                {
                    return Path.Combine(this.directoryName, this.name + this.extension);
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (ArgumentNullException ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error with the parametes in full file path. ", ex);
            }
            //Exception thrown when a validation check fails. For example'Path' parameters
            //Path doesn't contain any characters or Path contain invalid characters, such as$, *, or ?
            catch (ArgumentException ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the full file path. ", ex);
            }
            catch (Exception ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                throw new Exception("Error getting the full file path. ", ex);
            }
        }

        /// <summary>
        /// Re-derives every cached field in the same order as the path constructor. A null or empty
        /// path leaves the instance unchanged, and a malformed one throws after fullFilePath has
        /// already been replaced.
        /// </summary>
        protected void UpdateFilePath(string newPath)
        {
            if(!string.IsNullOrEmpty(newPath))
            {
                fullFilePath = newPath;

                //Get the directory name
                directoryName = GetDirectoryName();

                //Get the file name
                name = GetName();

                //Get the extension
                extension = GetExtension();

                isStored = GetIsStored();

                size = GetSizeInDisk();
            }
           

        }




        #endregion

        #region Methods

        /// <summary>
        /// Checks run in order and stop at the first failure, whose message is returned, e.g.
        /// C:\Lib\readme has a name but no extension, so it fails with Invalid extension.
        /// </summary>
        public bool IsValidPath(out string errorMsg)
        {
            errorMsg = string.Empty;
            if (string.IsNullOrEmpty(fullFilePath))
            {
                errorMsg = "The path is null or empty.";
                return false;
            }

            if (!IsValidName(out errorMsg))
                return false;

            if (!IsValidExtension(out errorMsg))
                return false;


            return true;
        }

        public bool IsValidName(out string errorMsg)
        {
            errorMsg = string.Empty;
            if (string.IsNullOrEmpty(name))
            {
                errorMsg = "Invalid Name.";
                return false;
            }

            return true;

        }

        public bool IsValidExtension(out string errorMsg)
        {
            errorMsg = string.Empty;
            if (string.IsNullOrEmpty(extension))
            {
                errorMsg = "Invalid extension.";
                return false;
            }

            return true;

        }

        /// <summary>
        /// Copies the file into folderPath under its own name and extension, creating the folder if
        /// needed. Every failure is logged and returned as false with a message, including
        /// File.Copy throwing when the target exists and overwrite is false.
        /// </summary>
        public bool Copy(string folderPath, bool overwrite, out string errorMsg)
        {
            if (!IsValidPath(out errorMsg))
            {
                LogManager.BaseLog.Log.Error(errorMsg);
                return false;
            }

            // Checks the disk now instead of relying on the cached isStored, which may be out of
            // date.
            if (!File.Exists(fullFilePath))
            {
                errorMsg = "The file does not exist.";
                LogManager.BaseLog.Log.Error(errorMsg);
                return false;
            }

            try
            {
                string destFile = Path.Combine(folderPath, this.name + this.extension);

                // Compared as exact strings, e.g. source C:\Lib\a.dll with folder C:\Lib gives the
                // same destination and stops before File.Copy.
                if (this.fullFilePath == destFile)
                {
                    errorMsg = "The source and destination are the same.";
                    LogManager.BaseLog.Log.Error(errorMsg);
                    return false;
                }

                // Does nothing if the folder already exists, and also creates any missing parent
                // folders.
                Directory.CreateDirectory(folderPath);

                if (!Directory.Exists(folderPath))
                {
                    errorMsg = "Path not created.";
                    LogManager.BaseLog.Log.Error(errorMsg);
                    return false;
                }

                File.Copy(fullFilePath, destFile, overwrite);
                LogManager.BaseLog.Log.Info($"File copied from: {fullFilePath} to {destFile}");

                return true;
            }
            catch (Exception ex)
            {
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                if (ex != null)
                {
                    errorMsg = ex.Message;
                }
            }

            return false;
        }
        #endregion
    }
}
