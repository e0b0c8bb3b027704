using System;

namespace Belvatia.MelriRio.Common.Contract.Monitoring
{
    /// <summary>
    /// The new state of a connector's connection to its service.
    /// </summary>
    public class ConnectionChangedEventArgs : EventArgs
    {
        public enum PossibleStates
        {
            Disconnected,
            Connected
        }

        public ConnectionChangedEventArgs(PossibleStates state)
        {
            State = state;
        }

        public PossibleStates State { get; private set; }
    }
}
