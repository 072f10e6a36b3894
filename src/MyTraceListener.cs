/*
 * A trace listener that writes time-stamped messages to a log file, but only when built with the
 * debug flag set. The constructor creates or empties the file once. Each write then opens the file
 * for append, writes one entry and closes it, so no handle stays open between calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SolteRen
{
    /// <summary>
    /// Debug 檔的處理
    /// </summary>
    public class MyTraceListener : TextWriterTraceListener
    {
        string m_strlogPath;
        TextWriter m_objTextWriter = null;
        bool m_IsDebug = false;

        public MyTraceListener(string str, bool IsDebug)
        {
            m_IsDebug = IsDebug;

            if (!m_IsDebug)
                return;

            m_strlogPath = str;

            // Opening without append empties an existing log; the writer is closed at once.
            m_objTextWriter = new StreamWriter(m_strlogPath);    //for write
            m_objTextWriter.Close();
            m_objTextWriter = null;
        }

        // 終結器執行緒也會寫入，同一時間只讓一個執行緒使用 m_objTextWriter
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Write(string str)
        {
            if (!m_IsDebug)
                return;

            // Normally null here, because every write closes and clears the writer.
            if (m_objTextWriter == null)
                m_objTextWriter = new StreamWriter(m_strlogPath, true);    //for append

            // Write ends with a comma instead of a newline, so consecutive calls share one line,
            // e.g. "[time] a,[time] b,".
            m_objTextWriter.Write("[" + DateTime.Now + "] " + str + ",");
            m_objTextWriter.Close();
            m_objTextWriter = null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void WriteLine(string str)
        {

            if (!m_IsDebug)
                return;

            if (m_objTextWriter == null)
                m_objTextWriter = new StreamWriter(m_strlogPath, true);    //for append

            m_objTextWriter.WriteLine("[" + DateTime.Now + "] " + str);
            m_objTextWriter.Close();
            m_objTextWriter = null;
        }
    }
}
