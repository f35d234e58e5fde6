/*
 * File-access service resolved through the Xamarin.Forms dependency service. Text kept for the app
 * goes to the private app-data directory, while SaveFile and LoadFile work in the Downloads folder
 * under the external storage root. Every method catches all exceptions: deletion fails silently,
 * loads return null, and saves return false or null. Callers therefore have to check results
 * rather than expect exceptions.
 */
using Android.OS;
using System;
using System.IO;
using Xamarin.Essentials;
using Lorredex.Consumer.Mobile.View.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Lorredex.Consumer.Mobile.View.Droid.Implementations.AndroidFileService))]

namespace Lorredex.Consumer.Mobile.View.Droid.Implementations
{
    class AndroidFileService : IFileService
    {
        /// <summary>
        /// Deletes only when the path exists; any exception is swallowed, so the caller cannot tell
        /// whether the file was removed.
        /// </summary>
        public void DeleteFile(string pDFPath)
        {
            try
            {
                if (File.Exists(pDFPath))
                {
                    File.Delete(pDFPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the whole text of fileName inside the app-data directory, or null if it is
        /// missing or unreadable.
        /// </summary>
        public string LoadAppData(string fileName)
        {
            try
            {
                var appDataFolder = FileSystem.AppDataDirectory;
                var fullPath = Path.Combine(appDataFolder, fileName);

                return File.ReadAllText(fullPath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites any existing file of the same name; returns true on success and false on any
        /// exception.
        /// </summary>
        public bool SaveAppData(string fileAsString, string fileName)
        {
            try
            {
                var appDataFolder = FileSystem.AppDataDirectory;
                var fullPath = Path.Combine(appDataFolder, fileName);

                File.WriteAllText(fullPath, fileAsString);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the bytes to Downloads without overwriting: while the chosen name exists, a
        /// numeric suffix is added or raised. Returns the full path actually written, which can
        /// differ from fileName, or null on failure.
        /// </summary>
        public string SaveFile(byte[] fileAsBytes, string fileName)
        {
            try
            {
                var externalStorageDirectory = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

                externalStorageDirectory = Path.Combine(externalStorageDirectory, Android.OS.Environment.DirectoryDownloads);

                var filePath = Path.Combine(externalStorageDirectory.ToString(), fileName);

                // Example: report.pdf exists, so the base name report, having no dash part,
                // becomes report-1.pdf; if that also exists, the part after the dash parses as 1
                // and the name becomes report-2.pdf. The name is split on every dash, so
                // my-report.pdf, whose second part is not a number, becomes my-1.pdf.
                while (File.Exists(filePath))
                {
                    var fileNameSplits = new[] { Path.ChangeExtension(fileName, null), Path.GetExtension(fileName) };

                    var identifierSplit = fileNameSplits[0].Split("-");

                    // increment file name
                    if (identifierSplit.Length > 1 && int.TryParse(identifierSplit[1], out int result))
                    {
                        fileNameSplits[0] = string.Format("{0}-{1}", identifierSplit[0], result + 1);
                    }
                    else
                    {
                        fileNameSplits[0] = identifierSplit[0] + "-1";
                    }

                    fileName = fileNameSplits[0] + fileNameSplits[1];

                    filePath = Path.Combine(externalStorageDirectory.ToString(), fileName);
                }

                File.WriteAllBytes(filePath, fileAsBytes);

                return filePath;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads fileName from the same Downloads folder SaveFile writes to; returns null if it
        /// cannot be read.
        /// </summary>
        public byte[] LoadFile(string fileName)
        {
            try
            {
                var externalStorageDirectory = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

                externalStorageDirectory = Path.Combine(externalStorageDirectory, Android.OS.Environment.DirectoryDownloads);

                var filePath = Path.Combine(externalStorageDirectory.ToString(), fileName);

                var fileAsBytes = File.ReadAllBytes(filePath);

                return fileAsBytes;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Text counterpart of the byte SaveFile: same Downloads folder and same renaming loop,
        /// writing the string with WriteAllText and returning the path used or null.
        /// </summary>
        public string SaveFile(string fileAsString, string fileName)
        {
            try
            {
                var externalStorageDirectory = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

                externalStorageDirectory = Path.Combine(externalStorageDirectory, Android.OS.Environment.DirectoryDownloads);

                var filePath = Path.Combine(externalStorageDirectory.ToString(), fileName);

                while (File.Exists(filePath))
                {
                    var fileNameSplits = new[] { Path.ChangeExtension(fileName, null), Path.GetExtension(fileName) };

                    var identifierSplit = fileNameSplits[0].Split("-");

                    // increment file name
                    if (identifierSplit.Length > 1 && int.TryParse(identifierSplit[1], out int result))
                    {
                        fileNameSplits[0] = string.Format("{0}-{1}", identifierSplit[0], result + 1);
                    }
                    else
                    {
                        fileNameSplits[0] = identifierSplit[0] + "-1";
                    }

                    fileName = fileNameSplits[0] + fileNameSplits[1];

                    filePath = Path.Combine(externalStorageDirectory.ToString(), fileName);
                }

                File.WriteAllText(filePath, fileAsString);

                return filePath;
            }
            catch
            {
                return null;
            }
        }
    }
}
