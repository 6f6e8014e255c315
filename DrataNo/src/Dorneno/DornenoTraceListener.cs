/*
 * Writes trace output as tab-separated lines appended to a per-day text file, and can echo them to
 * the console. Each public Write and WriteLine overload records a stack frame for its caller if
 * none is pending, then passes the call down to WriteLog. WriteLog formats the line, names the
 * recorded caller, clears the frame and appends the bytes to the file. Only the first overload in
 * a chain captures the frame, so nested overload calls do not overwrite it. A message equal to the
 * previous one is dropped, and that comparison uses static state shared by every instance.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Dorneno
{
	#region DBCTraceListener

	/// <summary>
	/// Trace listener that appends messages to a daily log file.
	/// </summary>
	public class DornenoTraceListener : TraceListener
	{
		/// <summary>
		/// Static, so duplicate suppression compares against the last message logged by any
		/// instance. It is set before the file write, so a message whose write failed still counts
		/// as already logged.
		/// </summary>
		private static string m_sLastMessage = "";
        public string TraceFileBaseName = "";
        public string TraceFilePath = "";

        private StackFrame m_StackFrame;

		/// <summary>
		/// Public properties
		/// </summary>
		/// 
		public  bool				WriteConsoleOut			= false;
		public  bool				LogExceptions			= true;
		public  bool				LogExceptionStackTrace	= true;

		/// <summary>
		/// Constructor header
		/// </summary>
		/// <param name="sPath">The directory where the trace will reside.</param>
		public DornenoTraceListener(string sServiceName, string sPath)
		{
			//
			//default settings
			//
			TraceFileBaseName		= "DORNENO-" + sServiceName;
			TraceFilePath			= sPath;

            // If creating the directory fails, the error is swallowed; later writes then fail on
            // every retry and their lines are lost.
            if (!Directory.Exists(sPath))
            {
                try { Directory.CreateDirectory(sPath); }
                catch { }
            }
		}

		/// <summary>
		/// Fail output is discarded. Flush and Close have nothing to do because each line opens and
		/// closes the file itself.
		/// </summary>
		public override void Fail(string message)
		{
		}

		public override void Fail(string message, string detailMessage)
		{
		}

		public override void Flush()
		{
		}

		/// <summary>
		/// Number of frames skipped above the overload that captures the frame, so the recorded
		/// caller is counted from whichever public overload ran first, not from WriteLog.
		/// </summary>
		private const int TRACE_DEPTH = 3;

		public override void Write(object o)
		{
			//this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }
			Write(o, "");
		}

		public override void Write(object o, string category)
		{
            //this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }

			// When LogExceptions is off, an exception is not written at all. Otherwise it is
			// passed on as a string, with the stack trace on the following lines when
			// LogExceptionStackTrace is set.
			if (o is Exception)
			{
				if (LogExceptions)
				{
					Exception ex = (Exception)o;

					if (LogExceptionStackTrace)
					{
						Write(ex.Message + "\r\n" + ex.StackTrace, category);
					}
					else
					{
						Write(ex.Message, category);
					}
				}
			}
			else
			{
				// A null object is written as an empty message.
				Write(Convert.ToString(o), category);
			}
		}

		public override void Write(string message)
		{
            //this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }
			WriteLog(message, "");
		}

		public override void Write(string message, string category)
		{
            //this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }
			WriteLog(message, category);
		}

		private void WriteLog(string message, string category)
		{
			// Consecutive identical messages are skipped. Only the message text is compared, so
			// the same text under a different category is dropped too.
			if (string.Compare(m_sLastMessage, message) != 0)
			{
				////////////////////////////////////////////////
				// Write the message

                string basename = TraceFileBaseName + "-" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                StringWriter sw = new StringWriter();

                m_sLastMessage = message;

				// Line layout is a yyyyMMddHHmmss timestamp, a tab, the category and a tab,
				// followed by the caller and the message.
				string columns = System.DateTime.Now.ToString("yyyyMMddHHmmss") + "\t" + category + "\t";

                sw.Write(columns);
                if (WriteConsoleOut == true)
                {
                    Console.Write(columns);
                }

                // Any failure resolving the caller, such as a missing frame or a method with no
                // declaring type, leaves empty caller columns instead of throwing.
                try
                {
                    columns = m_StackFrame.GetMethod().DeclaringType.Namespace + "." + m_StackFrame.GetMethod().DeclaringType.Name + "."
                        + m_StackFrame.GetMethod().Name + "\t\t";
                }
                catch
                {
                    columns = "\t\t\t";
                }

                sw.Write(columns);
                if (WriteConsoleOut == true)
                {
                    Console.Write(columns);
                }

                // Cleared so the next public call captures a fresh frame for its own caller.
                m_StackFrame = null;
                
                // Continuation lines are moved under the message column, and each IndentLevel adds
                // one tab to every line; for example, IndentLevel 1 turns "a\r\nb" into
                // "\ta\r\n\t\t\tb".
                message = message.Replace("\r\n", "\r\n\t\t");

                for (int i = 0; i < IndentLevel; i++)
                {
                    message = "\t" + message;
                    message = message.Replace("\r\n", "\r\n\t");
                }

				// The CRLF is added here for every write, so Write and WriteLine produce identical
				// lines.
				sw.Write(message + "\r\n");

                if (WriteConsoleOut == true)
                {
                    Console.Write(message + "\r\n");
                }

                byte[] ArrayOfBytes = System.Text.Encoding.GetEncoding(1252).GetBytes(sw.ToString());


                int nRepeats = 0;
                while (true)
                {
                    try
                    {
                        // Append mode with FileShare.Write lets other writers keep the same file
                        // open. The name carries today's date, so output moves to a new file each
                        // day.
                        FileStream fsw = new FileStream(Path.Combine(TraceFilePath, basename), System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Write);
                        fsw.Write(ArrayOfBytes, 0, ArrayOfBytes.Length);
                        fsw.Close();
                        break;
                    }
                    catch
                    {
                        nRepeats++;
                    }

                    // Six attempts in total, 10 ms apart; after the sixth failure the line is
                    // dropped without notice.
                    if (nRepeats > 5)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(10);
                }

                sw.Close();
			}
			else
			{
				// A dropped repeat releases its frame as well, so the next line names its own caller.
				m_StackFrame = null;
			}
		}

		public override void WriteLine(object o)
		{
            //this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }
			Write(o);
		}

		public override void WriteLine(object o, string category)
		{
            //this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }
			Write(o, category);
		}

		public override void Close()
		{
		}

		public override void WriteLine(string message)
		{
            //this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }
			Write(message);
		}

		public override void WriteLine(string message, string category)
		{
            //this let's us see who calls us
            if (m_StackFrame == null)
            {
                m_StackFrame = new StackFrame(TRACE_DEPTH, true);
            }
			Write(message, category);
		}

		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}
	}

	#endregion
}
