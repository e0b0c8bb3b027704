namespace Belvatia.MelriRio.Common.Presentation.Diagnostics.TraceListener
{
    #region using declarations

    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Documents;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    /// <summary>Derived wpf document for the trace document.</summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1633:FileMustHaveHeader",
        Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1649:FileNameMustMatchTypeName",
        Justification = "Reviewed. Suppression is OK here.")]
    public partial class TraceDocument : FlowDocument, ITraceTextSink
    {
        #region Fields

        /// <summary>The used displayed trace listener.</summary>
        private TraceListener listener;

        /// <summary>The current open text block.</summary>
        private Paragraph current;

        #endregion

        #region Constructors/Destructors

        /// <summary>Initializes a new instance of the <see cref="TraceDocument" /> class.</summary>
        public TraceDocument()
        {
            // AutoAttach defaults to true, so DocumentLoaded registers a listener unless a caller
            // clears it before Loaded.
            this.AutoAttach = true;
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>Gets or sets a value indicating whether to auto attach the listener.</summary>
        /// <value>The flag</value>
        public bool AutoAttach { get; set; }

        #endregion

        #region Interface Implementations

        /// <summary>Provides an event writing interface.</summary>
        /// <param name="msg">The message.</param>
        /// <param name="eventType">Type of the event.</param>
        public void Event(string msg, TraceEventType eventType)
        {
            // A message without a trailing '\n' leaves its paragraph open, and the next event is
            // appended there in that paragraph's style.
            if (this.current == null)
            {
                this.AddParagraph(msg, eventType.ToString());
            }
            else
            {
                this.Append(msg, eventType.ToString());
            }
        }
        /// <summary>Provides an event writing interface.</summary>
        /// <param name="msg">The message.</param>
        public void Fail(string msg)
        {
            // A failure always starts its own paragraph, even when one is open.
            this.AddParagraph(msg, "Fail");
        }
        #endregion

        #region Methods

        /// <summary>Appends the msg end to the current paragraph.</summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="style">The XAML style.</param>
        private void Append(string msg, string style)
        {
            // Trailing newlines are trimmed from the text. A trailing '\n' closes the paragraph.
            // For example, "a", then "b\n", then "c" give the paragraphs "ab" and "c".
            this.current.Inlines.Add(new Run(msg.TrimEnd(new[] { '\n' })));
            this.current = msg.EndsWith("\n") ? null : this.current;
        }

        /// <summary>Adds the paragraph msg.</summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="style">The XAML style.</param>
        private void AddParagraph(string msg, string style)
        {
            Paragraph para = new Paragraph(new Run(msg.TrimEnd(new[] { '\n' }))) { Style = (Style)this.Resources[style] };
            // A missing resource key yields null here, so an event type with no matching style
            // falls back to "Information".
            if (para.Style == null)
            {
                para.Style = (Style)this.Resources["Information"];
            }

            this.Blocks.Add(para);
            this.current = msg.EndsWith("\n") ? null : para;
        }

        /// <summary>Called when the document is loaded.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Routed Event Arguments</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e", Justification = "Reviewed. Suppression is OK here.")]
        private void DocumentLoaded(object sender, RoutedEventArgs e)
        {
            // The null check keeps a repeated Loaded from adding a second listener. Unloaded
            // removes and disposes it, so the next load attaches a fresh one.
            if (this.AutoAttach && this.listener == null)
            {
                this.listener = new TraceTextSource(this);
                Trace.Listeners.Add(this.listener);
            }
        }

        /// <summary>Called when the document is unloaded.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Routed Event Arguments</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e", Justification = "Reviewed. Suppression is OK here.")]
        private void DocumentUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.listener != null)
            {
                Trace.Listeners.Remove(this.listener);
                this.listener.Dispose();
                this.listener = null;
            }
        }

        #endregion
    }
}
