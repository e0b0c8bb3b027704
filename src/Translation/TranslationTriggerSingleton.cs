using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.Translation
{
    /// <summary>
    /// The source of every translate binding: a change of Key makes them translate again.
    /// </summary>
    public class TranslationTriggerSingleton : BasePropertyChanged
    {
        private static readonly TranslationTriggerSingleton instance = new TranslationTriggerSingleton();

        public static TranslationTriggerSingleton Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The current culture.
        /// </summary>
        public object Key
        {
            get { return Translate.CurrentCulture; }
        }

        public void Refresh()
        {
            OnPropertyChanged(() => Key);
        }
    }
}
