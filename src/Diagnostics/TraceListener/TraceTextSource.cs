using System.Diagnostics;

using Belvatia.MelriRio.Common.Presentation.Diagnostics.TraceListener;

namespace Belvatia.MelriRio.Common.Presentation.Diagnostics.TraceListener
{
    /// <summary>
    /// Forwards trace output to an ITraceTextSink. Fail sets state that the next Write consumes and
    /// then resets; TraceEvent sets the event type for all of its writes, header and message.
    /// </summary>
    internal class TraceTextSource : System.Diagnostics.TraceListener
    {
        #region Data Members
        private System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
        private bool fail;
        #endregion

        #region Data Members
        public ITraceTextSink Sink { get; private set; }
        #endregion

        #region Ctor
        public TraceTextSource(ITraceTextSink sink)
        {
            this.Sink = sink;
        }
        #endregion

        #region Implementation of overridden public abstract methods

        public override void Fail(string message)
        {
            fail = true;
            base.Fail(message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            // Remembered so that the header and the message both report this type instead of
            // Information.
            this.eventType = eventType;
            base.TraceEvent(eventCache, source, eventType, id, message);
            this.eventType = System.Diagnostics.TraceEventType.Information;
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            this.eventType = eventType;
            base.TraceEvent(eventCache, source, eventType, id, format, args);
            this.eventType = System.Diagnostics.TraceEventType.Information;
        }

        public override void Write(string message)
        {
            if (this.IndentLevel > 0)
            {
                // Prepends one tab per indent level, so at level 2 "x" becomes "\t\tx".
                message = message.PadLeft(this.IndentLevel + message.Length, '\t');
            }

            if (fail)
            {
                Sink.Fail(message);
            }
            else
            {
                Sink.Event(message, eventType);
            }

            // Reset after every Write, so a fail flag applies to one message only.
            fail = false;
        }

        public override void WriteLine(string message)
        {
            Write(message + "\n");
        }
        #endregion
    }
}
