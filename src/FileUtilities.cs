/*
 * Writes text to a file with a few immediate retries, reads text back, and copies files
 * asynchronously, logging failures through Logger. The write and read helpers report failure
 * through their return values, while the copy logs and then rethrows.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace VxSnmpConfiguration
{
    public class FileUtilities
    {
        public FileUtilities() { }
        public static bool WriteDataToFile(string data, string filePath)
        {
            // Three attempts in all. Each IOException increments numRetries and retries at once
            // with no delay, and the third failure logs and leaves success false. Other
            // exceptions, such as UnauthorizedAccessException, are not caught and reach the
            // caller.
            int maxNumRetries = 3;
            int numRetries = 0;
            bool success = false;

            while (true)
            {
                try
                {
                    File.WriteAllText(filePath, data);
                    success = true;
                }
                catch (IOException e)
                {
                    numRetries++;
                    if (numRetries >= maxNumRetries)
                    {
                        Logger.Log($"Error writing to file: [{filePath}]: ", e);
                        break;
                    }
                    continue;
                }
                break;
            }
            return success;
        }

        /// <summary>
        /// Returns null both for a missing file and for a read error, while an existing empty file
        /// gives an empty string.
        /// </summary>
        public static string ReadDataFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            try
            {
                return File.ReadAllText(filePath);
            }
            catch (Exception e)
            {
                Logger.Log($"Error reading from file: [{filePath}]: ", e);
                return null;
            }
        }

        public static async Task CopyFileAsync(string sourcePath, string destPath)
        {
            try
            {
                // The source is opened first, so a missing source fails before File.Create creates
                // or truncates the destination.
                using (FileStream sourceStream = File.Open(sourcePath, FileMode.Open))
                {
                    using (FileStream destinationStream = File.Create(destPath))
                    {
                        await sourceStream.CopyToAsync(destinationStream);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("CopyFileAsync() Exception:", e);
                throw;
            }
        }
    }
}
