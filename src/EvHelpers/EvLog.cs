/*
 * Appends timestamped lines to a per-player log file through one static StreamWriter, opened by
 * the static constructor, which also writes a session header. Any failure while opening leaves
 * m_writer null, and every Write then returns at once, so logging quietly turns off instead of
 * throwing.
 */
using System;
using System.IO;
using System.Text;

using Microsoft.Xna.Framework;

namespace Evolution.EvHelpers
{
    class EvLog
    {
        // Writes to game persistant storage on Xbox,
        // and to title/LogFile.txt on Windows.
        // The Log File has to be created first as an empty file before
        // attempting to write to it from within the game on Windows.

        // Make sure to flush the writer to see the log file contents immediately,
        // otherwise it may take some time until they appear

        const string m_log_file_name = "EvolutionLog.txt";

        static StreamWriter m_writer;

        static EvLog()
        {
             try
            {
                FileStream logFile = EvFileHelper.OpenFileForCurrentPlayer(m_log_file_name, FileMode.OpenOrCreate, FileAccess.Write);

                // create the streamwriter from scratch or reuse existing file
                if (logFile.Length == 0)
                {
                    m_writer = new StreamWriter(logFile, Encoding.UTF8);
                }
                else
                {
                    m_writer = new StreamWriter(logFile);
                }

                m_writer.BaseStream.Seek(0, SeekOrigin.End);

                // Each WriteLine reaches the file without an explicit Flush.
                m_writer.AutoFlush = true;

                // Write session separator
                m_writer.WriteLine("");
                m_writer.WriteLine("####### Session started at: "
                                    + DateTime.Now.ToString("s"));
                m_writer.WriteLine("####### Evolution ");
                m_writer.WriteLine("");
            }
            catch
            {
            }
        }

        // help for logging stuff
        public static void Write(string a_message)
        {
            if( m_writer == null )
                return;

            try
            {
                // Lines look like "<sortable local time> : message", using the same "s" pattern as
                // the session header.
                string message = DateTime.Now.ToString("s") + " : " + a_message;
                m_writer.WriteLine(message);
            }
            catch
            {
            }
        }

        // help for logging stuff
        public static  void Write(string a_message, Vector3 a_vector ) 
        {
            // a_message is joined into the format string ahead of the three placeholders, so it
            // must contain no braces. Each component is shown fixed-point, e.g. (1.5, 0, 2) gives
            // "1.50 : 0.00 : 2.00 " in a culture with two default decimals.
            string message = string.Format(a_message + "{0:F} : {1:F} : {2:F} ", a_vector.X, a_vector.Y, a_vector.Z);

            Write(message);
        }
    }
}
