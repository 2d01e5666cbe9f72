/*
 * Writes a list of rows to one text file, joined by a caller-chosen delimiter, building on
 * FileHelper's path check and its isStored flag. SaveFile checks the path, refuses to overwrite
 * unless allowed, writes with the system default encoding and logs every outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace LibraryManager.Helper
{
    public class ReportHelper : FileHelper
    {
        /// <summary>
        /// Rows to write in the file
        /// </summary>
        private List<string> dataRows;

        /// <summary>
        /// The list is kept by reference, so changes the caller makes before SaveFile appear in the
        /// saved file.
        /// </summary>
        public ReportHelper(string fullFilePath, List<string> dataRows) : base(fullFilePath)
        {
            this.dataRows = dataRows;
        }

        public bool SaveFile(bool deleteIfExist, string delimiter, out string errorMsg)
        {
            if (!IsValidPath(out errorMsg))
            {
                LogManager.BaseLog.Log.Error(errorMsg);
                return false;
            }

            // With deleteIfExist true, execution falls through and WriteAllText overwrites the
            // existing file.
            if (isStored && !deleteIfExist)
            {
                errorMsg = "The file already exists.";
                LogManager.BaseLog.Log.Error(errorMsg);
                return false;
            }

            try
            {
                // Rows ["a","b"] with delimiter "\r\n" give "a\r\nb", with no trailing delimiter;
                // an empty list gives an empty file.
                File.WriteAllText(fullFilePath, string.Join(delimiter, dataRows), System.Text.Encoding.Default);
                LogManager.BaseLog.Log.Info($"File saved: {fullFilePath}");

                return true;
            }
            catch (Exception ex)
            {
                // Any write exception is logged as Fatal with the type and method name, and its
                // message is returned in errorMsg.
                LogManager.BaseLog.Log.Fatal($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}.{MethodBase.GetCurrentMethod().Name}", ex);
                errorMsg = ex.Message;
            }

            return false;
        }
    }
}
