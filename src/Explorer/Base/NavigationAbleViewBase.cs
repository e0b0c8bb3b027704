namespace Belvatia.MelriRio.Common.Presentation.Explorer.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using Belvatia.MelriRio.Common.Presentation.Command;
    using Belvatia.MelriRio.Common.Presentation.Explorer.Interface;
    using Belvatia.MelriRio.Common.Presentation.Explorer.ViewModel;

    /// <summary>
    /// This is the abstract base class for every view what shows up in the navigation tabpanel on the explorer
    /// This class is derived from DependencyObject because it provides DependecyProperties
    /// </summary>
    public abstract class NavigationAbleViewBase : DependencyObject, INavigationAbleView
    {
        // Using a DependencyProperty as the backing store for Name.  This enables animation, styling, binding, etc...
        public static DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(object), typeof(NavigationAbleViewBase));
        /// <summary>
        /// Only Name and MainContent are dependency properties. The other members are plain fields
        /// and raise no change notification when set.
        /// </summary>
        public object Name
        {
            get { return this.GetValue(NameProperty); }
            set { this.SetValue(NameProperty, value); }
        }

        private BaseMainMenuViewModel mainMenuContentViewModel;
        public BaseMainMenuViewModel MainMenuContentViewModel
        {
            get { return this.mainMenuContentViewModel; }
            set
            {
                this.mainMenuContentViewModel = value;
                if (value != null)
                {
                    // Assigning a view model links it back to this view. Assigning null only
                    // clears the field; the old view model's Parent still points here.
                    value.Parent = this;
                }
            }
        }

        private ContentControl mainMenuContent;

        /// <summary>
        /// Gets or sets the content of the ribbon
        /// </summary>
        public ContentControl MainMenuContent
        {
            get
            {
                return this.mainMenuContent;
            }
            set
            {
                this.mainMenuContent = value;
            }
        }

        private ContentControl leftSideMenuContent;

        /// <summary>
        /// Gets or sets the content of the left side menu
        /// </summary>
        public ContentControl LeftSideMenuContent { get { return this.leftSideMenuContent; } set { this.leftSideMenuContent = value; } }

        // Using a DependencyProperty as the backing store for MainContent.  This enables animation, styling, binding, etc...
        public static DependencyProperty MainContentProperty = DependencyProperty.Register("MainContent", typeof(object), typeof(NavigationAbleViewBase));
        public object MainContent
        {
            get { return this.GetValue(MainContentProperty); }
            set { this.SetValue(MainContentProperty, value); }
        }

        private ImageSource image;
        /// <summary>
        /// Gets or sets an image which is used as the unique trigger for the navigation on the main GUI
        /// </summary>
        public ImageSource Image { get { return this.image; } set { this.image = value; } }

        GenericCommand openInNewWindow;
        /// <summary>
        /// Command for open the content in a new window
        /// </summary>
        public ICommand OpenInNewWindow
        {
            get
            {
                // The command is created on first read and reused afterwards, so every binding
                // gets the same instance.
                if (openInNewWindow == null)
                    openInNewWindow = new GenericCommand(
                        this.OpenInNewWindowHandler,
                        canExecute => true);
                return openInNewWindow;
            }
        }

        /// <summary>
        /// This abstract method is a callback for the command OpenInNewWindow
        /// </summary>
        protected abstract void OpenInNewWindowHandler();
    }

    /// <summary>
    /// This is the abstract base class for every view what can change its content during navigation
    /// </summary>
    public abstract class ChangeItemNavigationAbleViewBase : NavigationAbleViewBase
    {
        private readonly Dictionary<string, UIElement> loadedViews = new Dictionary<string, UIElement>();

        GenericCommand changeItem;
        /// <summary>
        /// Gets the change item command
        /// </summary>
        public ICommand ChangeItem
        {
            get
            {
                return this.changeItem ??
                       (this.changeItem =
                        new GenericCommand(
                            this.ChangeItemHandler,
                            (canExecute) => true));
            }
        }

        /// <summary>
        /// Method for change the content
        /// </summary>
        /// <param name="sender">This must be a Type of UIElement to add</param>
        protected void ChangeItemHandler(object sender)
        {
            Type typeToAdd = sender as Type;
            this.MainContent = this.AddToDictionary(typeToAdd);
        }

        /// <summary>
        /// Returns the cached instance of the view, creating and caching it on first request.
        /// </summary>
        /// <param name="typeToAdd">System.Type of the View</param>
        protected UIElement AddToDictionary(Type typeToAdd)
        {
            // This also covers a ChangeItem parameter that is not a Type, because the handler
            // casts with "as". The null result clears MainContent instead of throwing.
            if (typeToAdd == null)
            {
                return null;
            }

            string viewType = typeToAdd.FullName;
            // Views are cached by full type name, so each type is created once per instance of
            // this class. Switching back returns the same element with its state kept.
            if (!this.loadedViews.ContainsKey(viewType))
            {
                // If Activator cannot create the type, it throws and nothing is cached. If the
                // type is not a UIElement, the "as" cast gives null, and that null is cached under
                // the name. Later requests then return null without trying to create the view
                // again.
                this.loadedViews.Add(
                    viewType,
                    Activator.CreateInstance(typeToAdd) as UIElement);
            }

            return this.loadedViews[viewType];
        }
    }
}
