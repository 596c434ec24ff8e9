/*
 * Writes two timestamped text logs, one for general messages and one for exception reports,
 * through a single lazily created instance. The first read of Instance builds the Logger, whose
 * constructor opens both files in the working directory, named after the day, month, hour and
 * minute of creation. WriteLog and WriteError then append to them until CloseLog closes both
 * writers. The constructor is private, so callers across the program reach it only through
 * Instance.
 */
using System;
using System.IO;


namespace ItemSpyV2
{
    //Singleton Thread Safe              
    public sealed class Logger
    {
        private readonly string ExecutablePath;
        private Logger() //Don't allow instancation
        {
            ExecutablePath = Directory.GetCurrentDirectory();
            // Relative file name, so it resolves against the current directory; numbers are not
            // zero-padded, e.g. day 5, month 3, 14:07 gives "RacLog_5-3_14h7.txt".
            InfLogger = new StreamWriter("RacLog_"
                                        + System.DateTime.Now.Day
                                        + "-"
                                        + System.DateTime.Now.Month
                                        + "_"
                                        + System.DateTime.Now.Hour
                                        + "h"
                                        + System.DateTime.Now.Minute
                                        + ".txt");
            ErrLogger = new StreamWriter("ErrLog_"
                                    + System.DateTime.Now.Day
                                    + "-"
                                    + System.DateTime.Now.Month
                                    + "_"
                                    + System.DateTime.Now.Hour
                                    + "h"
                                    + System.DateTime.Now.Minute
                                    + ".txt");

        }

        private static object syncRoot = new Object();
        /// <summary>
        /// volatile makes other threads see a fully constructed Logger once the reference is
        /// non-null, which the double-checked lookup below relies on.
        /// </summary>
        private static volatile Logger instance;
        StreamWriter InfLogger;
        StreamWriter ErrLogger;

        public static Logger Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists; the inner test stops two threads that both passed the outer test from
                // each building a Logger.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Logger();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// StreamWriter buffers output, so lines may not reach the files until this runs; writing
        /// through either writer after closing throws.
        /// </summary>
        public void CloseLog()
        {
            InfLogger.Close();
            ErrLogger.Close();
        }

        public void WriteLog(string Content)
        {
            // The "dd/MM/yy H:mm:ss" format pads day, month, year, minutes and seconds to two
            // digits but leaves the hour unpadded.
            Content = System.DateTime.Now.ToString("dd/MM/yy H:mm:ss") + " | " + Content;
            InfLogger.WriteLine(Content);
        }

        public void WriteError(Exception e)
        {
            // Any failure while writing, such as a null Source or StackTrace on an exception that
            // was never thrown, or a closed writer, is caught here and only reported on the
            // console, so WriteError does not throw back into its caller.
            try
            {
                ErrLogger.WriteLine("An exception occured the " + System.DateTime.Now.Day
                                                                + "/"
                                                                + System.DateTime.Now.Month
                                                                + "/"
                                                                + System.DateTime.Now.Year
                                                                + " at "
                                                                + System.DateTime.Now.Hour
                                                                + "h"
                                                                + System.DateTime.Now.Minute
                                                                + ":"
                                                                + System.DateTime.Now.Second);
                ErrLogger.WriteLine("Exception of type: " + e.GetType().ToString());
                ErrLogger.WriteLine("In Program: " + e.Source.ToString());
                ErrLogger.WriteLine("Call Stack: " + e.StackTrace.ToString());
                ErrLogger.WriteLine("Exception Message: " + e.Message);
                ErrLogger.WriteLine("------------------------------------------------------------------------------------------------------------------------");
            }
            catch
            {
                Console.WriteLine("Couldn't write to ErrLog");
            }
        }
    }
}
