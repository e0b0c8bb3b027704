/*
 * Exercises shell building blocks with small local types: PageContent creating a class from an
 * assembly file, DialogMessenger passing a dialog's data to a callback, a trace listener
 * forwarding to an ITraceTextSink, and the command behaviour strategies. PluginPage, AnswerDialog
 * and TextSink are the types these parts create or call into.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour;
using Belvatia.MelriRio.Common.Presentation.Diagnostics.TraceListener;
using Belvatia.MelriRio.Common.Presentation.Dialog.Messenger;
using Belvatia.MelriRio.Common.Presentation.Explorer.ItemsImporter;
using Xunit;

namespace Belvatia.MelriRio.Common.Tests
{
    public class PluginPage
    {
        /// <summary>
        /// The parameterless constructor gives the caption "default", which PageContent falls back
        /// to when the caption is blank.
        /// </summary>
        public PluginPage() : this("default")
        {
        }

        public PluginPage(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; private set; }
    }

    public class AnswerDialog : IDialog
    {
        public DialogMessenger Messenger { get; set; }

        public void Show()
        {
            // Passes two values that fit the Action<string, int> the test registers. The test
            // asserts right after ShowDialog, so the callback has already run within that call.
            Messenger.PassData(this, "yes", 2);
        }
    }

    public class TextSink : ITraceTextSink
    {
        public readonly List<string> Lines = new List<string>();

        public void Event(string msg, TraceEventType eventType)
        {
            Lines.Add(eventType + ":" + msg);
        }

        public void Fail(string msg)
        {
            Lines.Add("Fail:" + msg);
        }
    }

    public class ShellPartsTests
    {
        [Fact]
        public void PageContentCreatesTheClassFromTheAssemblyFile()
        {
            string file = typeof(PluginPage).Assembly.Location;

            Assert.Equal("Shifts", new PageContent(file, "Belvatia.MelriRio.Common.Tests", "PluginPage", "Shifts").Create<PluginPage>().Caption);
            // A caption of a single space leads to the parameterless constructor, so whitespace
            // counts as no caption.
            Assert.Equal("default", new PageContent(file, "Belvatia.MelriRio.Common.Tests", "PluginPage", " ").Create<PluginPage>().Caption);
        }

        [Fact]
        public void DialogMessengerHandsTheDialogsDataToTheCallbackOnce()
        {
            var messenger = new DialogMessenger();
            var received = new List<object>();
            messenger.ShowDialog(typeof(AnswerDialog), new Action<string, int>((answer, count) => received.Add(answer + count)));

            Assert.Equal(new object[] { "yes2" }, received);
            // PassData for a dialog with no pending callback throws KeyNotFoundException. A type
            // that does not implement IDialog is refused with ArgumentException.
            Assert.Throws<KeyNotFoundException>(() => messenger.PassData(new AnswerDialog(), "late"));
            Assert.Throws<ArgumentException>(() => messenger.ShowDialog(typeof(PluginPage)));
        }

        [Fact]
        public void TraceTextSourceHandsTheMessageOnWithItsEventType()
        {
            var sink = new TextSink();
            // TraceTextSource is looked up by its full name through reflection and created with
            // the sink as its constructor argument.
            var source = (TraceListener)Activator.CreateInstance(
                typeof(ITraceTextSink).Assembly.GetType("Belvatia.MelriRio.Common.Presentation.Diagnostics.TraceListener.TraceTextSource"), sink);

            source.TraceEvent(new TraceEventCache(), "app", TraceEventType.Error, 1, "disk full");
            source.TraceEvent(new TraceEventCache(), "app", TraceEventType.Warning, 2, "{0} left", 3);
            source.WriteLine("plain");

            // Each TraceEvent yields two sink lines, the header "source type: id : " and then the
            // message with a newline, both tagged with the event's type. The format arguments are
            // applied, so {0} with 3 gives "3 left". WriteLine is tagged Information.
            Assert.Equal(
                new[] { "Error:app Error: 1 : ", "Error:disk full\n", "Warning:app Warning: 2 : ", "Warning:3 left\n", "Information:plain\n" },
                sink.Lines);
        }

        [Fact]
        public void StrategiesRunTheBindingsCommandOrAction()
        {
            var ran = new List<object>();
            var binding = new CommandBehaviorBinding
            {
                Command = new SimpleCommand { ExecuteDelegate = ran.Add, CanExecuteDelegate = p => p != null },
                CommandParameter = "param",
                Action = ran.Add
            };

            // The command runs with the binding's CommandParameter, not the argument given to
            // Execute. Once that parameter is null, CanExecute is false and nothing runs. The
            // action strategy passes Execute's own argument.
            new CommandExecutionStrategy { Behavior = binding }.Execute("ignored");
            new ActionExecutionStrategy { Behavior = binding }.Execute("action");
            binding.CommandParameter = null;
            new CommandExecutionStrategy { Behavior = binding }.Execute("ignored");

            Assert.Equal(new object[] { "param", "action" }, ran);
            // Without a Behavior set, the command strategy throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new CommandExecutionStrategy().Execute(null));
        }
    }
}
