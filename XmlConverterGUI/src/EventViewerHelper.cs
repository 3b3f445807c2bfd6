using System;
using System.Diagnostics;

namespace XmlConverterGUI
{
    /// <summary>
    /// Writes an exception's message and stack trace to the Windows event log as an error entry.
    /// </summary>
    public class EventViewerHelper
    {
        public void WriteToEventViewer(Exception exc, String eventViewerSrc = "Application")
        {            
            // When the source written under is not registered nothing is written, and the
            // exception is dropped without notice.
            if (EventLog.SourceExists("RENVAREX - XmlConverter"))
            {
                using (EventLog eventLog = new EventLog(eventViewerSrc))
                {
                    eventLog.Source = "RENVAREX - XmlConverter";
                    eventLog.WriteEntry($"{exc.Message}{Environment.NewLine}{exc.StackTrace}", EventLogEntryType.Error);
                }
            }
        }
    }
}
