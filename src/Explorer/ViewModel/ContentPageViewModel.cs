/*
 * Holds a translated caption and a page, and hands that page to the parent of a clicked menu item
 * so the parent shows it as its main content. The caption is a dependency property bound at
 * construction to a translation binding, so its value comes from that binding. The page lives on a
 * replaceable PageCreator, and PageToShow only reads and writes through it. The ChangeItem command
 * is created lazily, always reports that it can run, and passes its parameter to a handler that
 * ignores anything other than a menu item with a parent.
 */
using System.Windows;
using System.Windows.Data;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Explorer.ItemsImporter;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.Explorer.ViewModel
{
    /// <summary>
    /// Content page view model
    /// </summary>
    public class ContentPageViewModel: BasePropertyChanged
    {
        #region DependecyProperies
        #region Caption

        /// <summary>
        /// Registered with a null default, so Caption stays null until the binding set in the
        /// constructor supplies a value.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption"
            , typeof(string)
            , typeof(ContentPageViewModel)
            , new UIPropertyMetadata(null)
            );

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty,value); }
        }
        #endregion Caption
        #endregion DependecyProperies

        /// <summary>
        /// Gets or sets whether is default or not
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Holds value of <see cref="PageCreator"/> property
        /// </summary>
        private PageCreator pageCreator = new PageCreator();

        private GenericCommand changeItem;

        /// <summary>
        /// gets commad for changeing selected item
        /// </summary>
        public System.Windows.Input.ICommand ChangeItem
        {
            get
            {
                if (changeItem == null)
                {
                    // Created on first read and then reused, so every binding to ChangeItem shares
                    // one instance; canExecute always returns true, so the filtering happens in
                    // the handler instead.
                    changeItem = new GenericCommand(ChangeItemHandler, canExecute => true);
                }

                return changeItem;
            }
        }

        /// <summary>
        /// specifies content to be showed
        /// </summary>
        public System.Windows.Controls.Page PageToShow
        {
            get
            {
                // Reads through PageCreator, so replacing PageCreator also changes which page is
                // shown.
                return this.PageCreator.Page;
            }

            set
            {
                this.PageCreator.Page = value;
            }
        }

        /// <summary>
        /// Gets or sets <see cref="PageCreator"/> property value
        /// </summary>
        public PageCreator PageCreator
        {
            get { return pageCreator; }
            set { pageCreator = value; }
        }

        public ContentPageViewModel(string caption)
        {
            // The caption string goes to the translation binding factory, and Caption receives
            // that binding's value rather than the string itself.
            Binding translateBinding=Translate.CreateTranslateBinding(caption);
            BindingOperations.SetBinding(this,CaptionProperty,translateBinding);
        }

        private void ChangeItemHandler(object sender)
        {
            BaseMainMenuViewModel itemClicked = sender as BaseMainMenuViewModel;

            if (itemClicked == null)
            {
                return;
            }

            if (itemClicked.Parent == null)
            {
                return;
            }

            // The two early returns make clicks on non-menu items, or on items with no Parent, do
            // nothing; otherwise the page is read at click time, not at construction.
            itemClicked.Parent.MainContent = this.PageToShow;
        }
    }
}
