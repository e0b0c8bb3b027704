namespace Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour
{
    /// <summary>
    /// Runs what a behavior binding is bound to
    /// </summary>
    public interface IExecutionStrategy
    {
        CommandBehaviorBinding Behavior { get; set; }

        void Execute(object parameter);
    }
}
