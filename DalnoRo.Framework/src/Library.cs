using System;
using System.Diagnostics;
using System.IO;

namespace DalnoRo.Framework
{
    /// <summary>
    /// The company's base framework. Initialize sets up the trace output that Diag.Trace writes
    /// to; Shutdown flushes and closes it.
    /// </summary>
    public static class Library
    {
        private static TextWriterTraceListener m_listener;

        /// <summary>
        /// Opens DalnoRo.log in the temporary folder as a trace listener. A second call keeps the
        /// listener already open.
        /// </summary>
        public static void Initialize()
        {
            if (m_listener != null)
            {
                return;
            }
            m_listener = new TextWriterTraceListener(Path.Combine(Path.GetTempPath(), "DalnoRo.log"), "DalnoRo");
            Trace.Listeners.Add(m_listener);
        }

        public static void Shutdown()
        {
            if (m_listener == null)
            {
                return;
            }
            m_listener.Flush();
            Trace.Listeners.Remove(m_listener);
            m_listener.Close();
            m_listener = null;
        }
    }

    /// <summary>
    /// Diagnostics written through the listeners set up by Library.Initialize.
    /// </summary>
    public static class Diag
    {
        public static void Trace(Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("s") + " " + ex);
            System.Diagnostics.Trace.Flush();
        }
    }
}
