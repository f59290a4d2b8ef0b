/*
 * Appends timestamped lines, plus an exception's message and stack trace when one is given, to a
 * file in the user's temp folder. The file name combines the current day with a GUID chosen once
 * when the class is initialized, so separate runs do not share a file.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace VxSnmpConfiguration
{
    public static class Logger
    {
        private static string instanceId = Guid.NewGuid().ToString("D");

        public static void Log(string message, Exception ex = null)
        {
            // Any failure while writing is swallowed, so a log call never throws into its caller.
            try
            {
                string dateTime = DateTime.Now.ToString("MM-dd-yyyy");

                // The file is opened in append mode and closed on every call. Because the date is
                // read each time, a run that passes midnight continues in a new file.
                using (StreamWriter sw = new StreamWriter($"{Path.GetTempPath()}VxSnmpConfig_{dateTime}_{instanceId}.log", true))
                {
                    // 24-hour time with four fractional-second digits, so a line reads like
                    // 14:05:09:1234-message.
                    sw.Write(DateTime.Now.ToString("H:mm:ss:ffff"));
                    sw.Write("-");
                    sw.WriteLine(message);

                    if (ex != null)
                    {
                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.StackTrace);
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
