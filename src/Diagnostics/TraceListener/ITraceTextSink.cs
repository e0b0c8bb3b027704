namespace Belvatia.MelriRio.Common.Presentation.Diagnostics.TraceListener
{
    using System.Diagnostics;

    /// <summary>Receives the text written to a trace listener.</summary>
    public interface ITraceTextSink
    {
        /// <summary>Writes a message of the given event type.</summary>
        void Event(string msg, TraceEventType eventType);

        /// <summary>Writes a failure message.</summary>
        void Fail(string msg);
    }
}
