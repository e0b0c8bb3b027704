/*
 * Loads the personal data of a chosen user, lets it be edited, and saves it through the
 * authentication service connector. Setting Login loads that user's PersonalData from the service.
 * The PersonalData setter then pushes Email, LogoutIdleTime, Age, Website and culture through
 * their own setters, which validate the text and write accepted values back into the same
 * PersonalData object. Each field that fails validation adds its property name to the errors list.
 * The save command can run only while that list is empty, Login and PersonalData are set and a
 * user is logged in. Outcomes are reported through ErrorVisibility, SuccessVisibility, a
 * translated ErrorMessage binding and the optional RegisterInfoAction and RegisterErrorInfoAction
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.Contract;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class UserPersonalDataViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        #region Constructors

        public UserPersonalDataViewModel()
        {
            // HasUserRight is bound to the security binding for the user personal data domain, so
            // its value follows whatever that binding supplies instead of being set once here.
            var bindingSource = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.UserPersonalData);
            BindingOperations.SetBinding(this, HasUserRightProperty, bindingSource);
        }

        #endregion

        #region Fields

        /// <summary>
        /// ErrorMessage is a dependency property so that ShowError can attach a translating binding
        /// to it instead of storing a fixed string.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object), typeof(UserPersonalDataViewModel));
        /// <summary>
        /// Registered with type object; the HasUserRight getter reads it with "as bool?", so any
        /// value that is not a bool reads as null.
        /// </summary>
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(UserPersonalDataViewModel));

        /// <summary>
        /// All four conditions must hold, so a single entry in errors, such as Email after an
        /// invalid address, disables saving until that field is corrected.
        /// </summary>
        private bool CanSaveUserPersonalDataExecute
        {
            get
            {
                return Login != null && PersonalData != null && GuiAuthenticationConnector.Instance.IsUserLoggedIn && errors.Count == 0;
            }
        }

        /// <summary>
        /// Holds the names of properties whose last entered value failed validation. AddError keeps
        /// the names unique. Entries are only removed one property at a time by RemoveError;
        /// ResetViewModel does not clear them.
        /// </summary>
        private readonly List<string> errors = new List<string>();
        /// <summary>
        /// Holds the raw text last entered for Age, which may not parse; the accepted number lives
        /// in personalData.CustomData.Age.
        /// </summary>
        private string age;
        private Visibility ageErrorVisibility = Visibility.Collapsed;
        private Visibility emailErrorVisibility = Visibility.Collapsed;
        private Visibility errorVisibility = Visibility.Collapsed;
        private string logoutIdleTime;
        private Visibility logoutIdleTimeErrorVisibility = Visibility.Collapsed;
        private UserContainer login;
        private Visibility successVisibility = Visibility.Collapsed;
        /// <summary>
        /// Hides the success message after the configured show time; ResetViewModel stops it before
        /// SaveUserPersonalData can create another.
        /// </summary>
        private DispatcherTimer timer;
        private Visibility websiteErrorVisibility = Visibility.Collapsed;
        private PersonalData personalData;
        private GenericCommand saveUserPersonalDataCommand;
        private CultureInfo selectedCulture;

        #endregion
        #region Properties

        public UserContainer Login
        {
            get 
            {
                return login;
            }
            set
            {
                // Assigning a user both selects it and fetches its data: once the change
                // notification is raised, GetSelectedUserPersonalData calls the service.
                login = value;
                OnPropertyChanged(() => Login);
                GetSelectedUserPersonalData();
            }
        }

        public PersonalData PersonalData
        {
            get
            {
                return personalData;
            }
            set
            {                
                // The field is assigned first because the Email setter and the setters below write
                // into personalData. Routing Email through its setter re-runs validation on the
                // loaded value.
                personalData = value;                
                Email = PersonalData.Email;

                // Data loaded by GetSelectedUserPersonalData always has CustomData, so on that
                // path these fields are always refreshed.
                if (PersonalData.CustomData != null)
                {
                    // Numbers are turned into invariant-culture text and sent through the
                    // validating setters, which parse them back into the same CustomData.
                    LogoutIdleTime = PersonalData.CustomData.LogoutIdleTime.ToString(CultureInfo.InvariantCulture);
                    Age = PersonalData.CustomData.Age.ToString(CultureInfo.InvariantCulture);
                    Website = PersonalData.CustomData.Website;
                    // A stored culture name is resolved to a CultureInfo, and the SelectedCulture
                    // setter writes back only its two-letter language name, so a stored "de-DE"
                    // becomes "de". An empty name gives null, which leaves the stored culture
                    // untouched.
                    SelectedCulture = !String.IsNullOrEmpty(PersonalData.CustomData.Culture)
                                          ? CultureInfo.GetCultureInfo(PersonalData.CustomData.Culture)
                                          : null;                
                }                
                OnPropertyChanged(() => PersonalData);
            }
        }

        public object ErrorMessage
        {
            get
            {
                return GetValue(ErrorMessageProperty);
            }
            set
            {
                SetValue(ErrorMessageProperty, value);
            }
        }

        public Visibility ErrorVisibility
        {
            get { return errorVisibility; }
            set
            {
                errorVisibility = value;
                OnPropertyChanged(() => ErrorVisibility);
            }
        }

        public Visibility SuccessVisibility
        {
            get { return successVisibility; }
            set
            {
                successVisibility = value;
                OnPropertyChanged(() => SuccessVisibility);
            }
        }

        #region CustomUserData

        public string Email
        {
            get 
            {
                if (personalData == null)
                    return null;
                return personalData.Email;
            }
            set
            {
                // The value is stored in the model before it is validated, so an invalid address
                // is still kept in personalData; the errors entry is what keeps the save command
                // disabled.
                personalData.Email = value;

                // A null or empty address counts as valid; anything else must match EmailRegex.
                // Only an accepted value raises the Email change notification.
                if (String.IsNullOrEmpty(value) || Regex.Match(value, Belvatia.MelriRio.Common.RegularExpressions.RegularExpressions.EmailRegex).Success)
                {
                    OnPropertyChanged(() => Email);
                    EmailErrorVisibility = Visibility.Collapsed;
                    RemoveError(() => Email);
                }
                else
                {
                    EmailErrorVisibility = Visibility.Visible;
                    AddError(() => Email);
                }
            }
        }

        public Visibility EmailErrorVisibility
        {
            get { return emailErrorVisibility; }
            set
            {
                emailErrorVisibility = value;
                OnPropertyChanged(() => EmailErrorVisibility);
            }
        }

        public string Age
        {
            get
            {
                // The text is copied lazily from the model only while the field is still null;
                // after the first read or write, the field takes precedence.
                if (personalData != null && personalData.CustomData != null && age == null)
                    age = personalData.CustomData.Age.ToString();

                // A stored 0 is shown as an empty box, so "0" and empty input both mean no age;
                // the field itself is rewritten to empty.
                if (age == "0")
                {
                    age = String.Empty;
                }

                return age;
            }
            set
            {
                age = value;

                int parsedAge;
                bool valid = int.TryParse(value, out parsedAge);

                // Empty text is not an error and stores 0. For example, "abc" shows the error and
                // leaves CustomData.Age unchanged, "" stores 0 and displays as empty, and "42"
                // stores 42. When personalData is null, valid or empty input changes neither the
                // model nor the error state.
                if (!valid && !String.IsNullOrEmpty(value))
                {
                    AgeErrorVisibility = Visibility.Visible;
                    AddError(() => Age);
                }
                else if (personalData != null)
                {
                    if (personalData.CustomData == null)
                    {
                        personalData.CustomData = new CustomUserData();
                    }

                    if (valid)
                    {
                        personalData.CustomData.Age = parsedAge;
                    }
                    else
                    {
                        personalData.CustomData.Age = 0;                    
                    }                    
                    AgeErrorVisibility = Visibility.Collapsed;
                    RemoveError(() => Age);
                }

                // This notification is raised for valid and invalid input alike, whereas Email and
                // Website raise theirs only for accepted values.
                OnPropertyChanged(() => Age);
            }
        }

        public Visibility AgeErrorVisibility
        {
            get { return ageErrorVisibility; }
            set
            {
                ageErrorVisibility = value;
                OnPropertyChanged(() => AgeErrorVisibility);
            }
        }

        public string LogoutIdleTime
        {
            get
            {
                // Uses the same lazy read and the same 0-to-empty mapping as Age.
                if (personalData != null && personalData.CustomData != null && logoutIdleTime == null)
                    logoutIdleTime = personalData.CustomData.LogoutIdleTime.ToString();

                if (logoutIdleTime == "0")
                {
                    logoutIdleTime = String.Empty;
                }

                return logoutIdleTime;
            }
            set
            {
                logoutIdleTime = value;

                uint parsedLogoutIdleTime;
                // The text is parsed as uint, so negative input such as "-5" fails and marks an
                // error, whereas Age accepts it. Empty text stores 0.
                bool valid = uint.TryParse(value, out parsedLogoutIdleTime);

                if (!valid && !String.IsNullOrEmpty(value))
                {
                    LogoutIdleTimeErrorVisibility = Visibility.Visible;
                    AddError(() => LogoutIdleTime);
                }
                else if (personalData != null)
                {
                    if (personalData.CustomData == null)
                    {
                        personalData.CustomData = new CustomUserData();
                    }

                    if (valid)
                    {
                        personalData.CustomData.LogoutIdleTime = parsedLogoutIdleTime;
                    }
                    else
                    {
                        personalData.CustomData.LogoutIdleTime = 0;                    
                    }                    
                    LogoutIdleTimeErrorVisibility = Visibility.Collapsed;
                    RemoveError(() => LogoutIdleTime);
                }

                OnPropertyChanged(() => LogoutIdleTime);
            }
        }

        public Visibility LogoutIdleTimeErrorVisibility
        {
            get { return logoutIdleTimeErrorVisibility; }
            set
            {
                logoutIdleTimeErrorVisibility = value;
                OnPropertyChanged(() => LogoutIdleTimeErrorVisibility);
            }
        }

        public string Website
        {
            get 
            {
                if (personalData == null)
                    return null;

                return personalData.CustomData.Website;
            }
            set
            {
                // CustomData is created if it is missing, and the value is stored even when it
                // fails validation, as Email does.
                if (personalData.CustomData == null)
                {
                    personalData.CustomData = new CustomUserData();
                }

                personalData.CustomData.Website = value;

                // Null or empty is accepted; anything else must match WebsiteRegex.
                if (value == null || String.IsNullOrEmpty(value) || Regex.Match(value, Belvatia.MelriRio.Common.RegularExpressions.RegularExpressions.WebsiteRegex).Success)
                {
                    OnPropertyChanged(() => Website);
                    WebsiteErrorVisibility = Visibility.Collapsed;
                    RemoveError(() => Website);
                }
                else
                {
                    WebsiteErrorVisibility = Visibility.Visible;
                    AddError(() => Website);
                }
            }
        }

        public Visibility WebsiteErrorVisibility
        {
            get { return websiteErrorVisibility; }
            set
            {
                websiteErrorVisibility = value;
                OnPropertyChanged(() => WebsiteErrorVisibility);
            }
        }

        #endregion

        public bool? HasUserRight
        {
            get
            {
                // A null result means the bound value is not a bool; SaveUserPersonalData lets a
                // null right through.
                return GetValue(HasUserRightProperty) as bool?;
            }
            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        public ObservableCollection<CultureInfo> UserCultures
        {
            get
            {
                // A new collection is built on every read, so each binding refresh gets a fresh
                // list from Translate.GetAvailableCultures.
                return new ObservableCollection<CultureInfo>(Translate.GetAvailableCultures());                
            }
        }

        public CultureInfo SelectedCulture
        {
            get
            {
                return selectedCulture;
            }
            set
            {
                selectedCulture = value;

                // A null culture, or having no data loaded, leaves the stored culture as it was.
                if (personalData != null && value != null)
                {
                    if (personalData.CustomData == null)
                    {
                        personalData.CustomData = new CustomUserData();
                    }

                    personalData.CustomData.Culture = value.TwoLetterISOLanguageName;
                }
                OnPropertyChanged(() => SelectedCulture);


            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Displays the register info.
        /// </summary>
        /// <param name="info">The info.</param>
        private void ShowRegisterInfo(string info)
        {
            // The callback is optional; with none attached, nothing is reported beyond this view
            // model's own visibility properties.
            if (RegisterInfoAction != null)
            {
                RegisterInfoAction(info);
            }
        }

        /// <summary>
        /// Displays the register error info.
        /// </summary>
        /// <param name="info">The info.</param>
        private void ShowRegisterErrorInfo(string info)
        {
            if (RegisterErrorInfoAction != null)
            {
                RegisterErrorInfoAction(info);
            }
        }

        /// <summary>
        /// A property that defines the save user personal data command.
        /// It defines a new command and specifies the delegates for the execute and the canExecute properties.
        /// </summary>
        /// <returns>
        /// An ICommand that represents the saveUserPersonalDataCommand. 
        /// </returns>
        public ICommand SaveUserPersonalDataCommand
        {
            get
            {
                // The command is built once, on first read; its can-execute delegate re-reads
                // CanSaveUserPersonalDataExecute each time it is asked.
                return saveUserPersonalDataCommand ??
                       (saveUserPersonalDataCommand =
                        new GenericCommand(SaveUserPersonalData, canExecute => CanSaveUserPersonalDataExecute));
            }
        }

        /// <summary>
        /// The hosting view assigns these to receive, respectively, success texts returned by
        /// TranslateHelper.RegisterKey and raw error messages.
        /// </summary>
        public Action<string> RegisterInfoAction;
        public Action<string> RegisterErrorInfoAction;
                
        /// <summary>
        /// Saves user personal data
        /// </summary>
        public void SaveUserPersonalData()
        {
            // Only an explicit false blocks the save; a null right lets the call go on.
            if (HasUserRight == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }

            try
            {
                // Stopping any pending timer and hiding old messages first keeps an earlier result
                // from showing next to this one.
                ResetViewModel();
                var connector = GuiAuthenticationConnector.Instance.GetConnector();
                // The PersonalData object itself is sent, carrying every edit the field setters
                // wrote into it, for the user in Login and under the logged-in session.
                var request = new ChangePersonalDataInput
                {
                    CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
                    EntityId = Login.UserId,
                    PersonalData = PersonalData,
                };

                connector.ChangePersonalData(request);
                ShowSuccess();
            }
            catch (Exception exception)
            {
                // Any exception from building the request or from the service call ends here, so
                // no success is shown in that case.
                ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Gets selected user personal data
        /// </summary>
        private void GetSelectedUserPersonalData()
        {
            // Without a session nothing is loaded, and the current PersonalData stays as it was.
            if (GuiAuthenticationConnector.Instance.LoggedUserData.SessionId == Guid.Empty)
            {
                return;
            }

            try
            {
                ResetViewModel();
                var connector = GuiAuthenticationConnector.Instance.GetConnector();
                var request = new StandardInput
                {
                    CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
                    EntityId = Login.UserId,
                };

                var personalDataOutput = connector.GetPersonalData(request);
                var personalData = personalDataOutput.PersonalData;

                // CustomData is created when missing so that the PersonalData setter always copies
                // the custom fields and later setters have an object to write into.
                if (personalData.CustomData==null)
                    personalData.CustomData=new CustomUserData();

                // Assigning through the property runs the field setters, which revalidate the
                // loaded values and may add or remove errors entries.
                this.PersonalData = personalData;
               
            }
            catch (Exception exception)
            {
                ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Shows the success state and reports the change.
        /// </summary>
        private void ShowSuccess()
        {
            SuccessVisibility = Visibility.Visible;
            // The show time defaults to 1500 ms. Zero or less skips the timer, so the success
            // message stays until the next ResetViewModel.
            int showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);
            if (showTimeMilliseconds > 0)
            {
                // The new timer replaces the field; when called from SaveUserPersonalData,
                // ResetViewModel has already stopped the previous timer.
                timer = new DispatcherTimer();
                timer.Tick += TimerElapsed;
                timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
                timer.Start();
            }
            ShowRegisterInfo(TranslateHelper.RegisterKey("Personal data changed."));
        }

        /// <summary>
        /// Handles the Tick event of the timer, on the UI thread.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TimerElapsed(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // Only the messages are hidden; the entered values and the errors entries stay as they
            // are.
            ResetViewModel();
        }

        /// <summary>
        /// Resets for next using.
        /// </summary>
        private void ResetViewModel()
        {
            // A timer left from an earlier success would hide a newer message.
            if (timer != null)
            {
                timer.Stop();
            }
            ErrorVisibility = Visibility.Collapsed;
            SuccessVisibility = Visibility.Collapsed;
        }
        
        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="message">The message.</param>
        private void ShowError(string message)
        {
            // The callback receives the untranslated message, while ErrorMessage gets a new
            // binding from Translate.CreateTranslateBinding that replaces any earlier binding on
            // that property.
            ShowRegisterErrorInfo(message);
            ErrorVisibility = Visibility.Visible;
            var bindingSource = Translate.CreateTranslateBinding(message);
            BindingOperations.SetBinding(this, ErrorMessageProperty, bindingSource);
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <param name="exp">The exp.</param>
        private string GetPropertyName<T>(System.Linq.Expressions.Expression<Func<T>> exp)
        {
            // The lambda body must be a member access such as () => Email; any other body makes
            // this cast throw InvalidCastException.
            var memberExpression = (System.Linq.Expressions.MemberExpression)exp.Body;
            return memberExpression.Member.Name;
        }

        /// <summary>
        /// Adds an error.
        /// </summary>
        /// <param name="exp">The exp.</param>
        private void AddError<T>(System.Linq.Expressions.Expression<Func<T>> exp)
        {
            var propertyName = GetPropertyName(exp);
            // Names are kept unique so that a single RemoveError clears a field's entry
            // completely.
            if (!errors.Contains(propertyName))
            {
                errors.Add(propertyName);
            }
        }
        
        /// <summary>
        /// Removes an error.
        /// </summary>
        /// <param name="exp">The exp.</param>
        private void RemoveError<T>(System.Linq.Expressions.Expression<Func<T>> exp)
        {
            errors.Remove(GetPropertyName(exp));
        }
        
        /// <summary>
        /// Interface method
        /// </summary>
        void IRefreshableViewModel.Refresh()
        {
            // Refreshing only hides messages and stops the timer; it does not reload data from the
            // service.
            ResetViewModel();
        }
        #endregion
    }
}
