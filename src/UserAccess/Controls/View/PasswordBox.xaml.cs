namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    using System;
    using System.ComponentModel;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using Belvatia.MelriRio.Common.RegularExpressions;

    /// <summary>
    /// Interaction logic for PasswordBox.xaml
    /// </summary>
    public partial class PasswordBox 
    {
        private const double DefaultHeight = 20;
        private const double DefaultWidth = 100;

        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordBox"/> class.
        /// </summary>
        public PasswordBox()
        {
            this.SetDefaultHeightAndWidth();
            InitializeComponent();
        }

        [Bindable(true)]
        [Browsable(true)]
        public char PasswordChar
        {
            get { return passwordBox.PasswordChar; }
            set { passwordBox.PasswordChar = value; }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for HashedPassword.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty HashedPasswordProperty = DependencyProperty.Register(
            "HashedPassword",
            typeof(object),
            typeof(PasswordBox), 
            new FrameworkPropertyMetadata()
                {
                   // Binding must be two way for the label to get the paswordbytes
                   BindsTwoWayByDefault = true,
                    AffectsRender = true,
                    AffectsParentMeasure = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,                 
                });

        [Browsable(true)]
        [Bindable(true)]
        public object HashedPassword
        {
            get { return GetValue(HashedPasswordProperty); }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                Regex regex = new Regex(RegularExpressions.HashedPasswordRegex);
                // Values that do not match the hashed-password pattern are dropped silently, and
                // the previous value stays. Null becomes an empty string first, so it is stored
                // only if the pattern accepts an empty string. Bindings call SetValue directly and
                // skip this check.
                if (regex.Match(value.ToString()).Success)
                {
                    SetValue(HashedPasswordProperty, value);
                }
            }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for PasswordSalt.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty PasswordSaltProperty = DependencyProperty.Register(
            "PasswordSalt",
            typeof(object),
            typeof(PasswordBox),
            new FrameworkPropertyMetadata()
                {
                   // Binding must be two way for the label to get the paswordbytes
                   BindsTwoWayByDefault = true,
                    AffectsRender = true,
                    AffectsParentMeasure = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });

        [Bindable(true)]
        [Browsable(true)]
        public object PasswordSalt
        {
            get { return GetValue(PasswordSaltProperty); }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                SetValue(PasswordSaltProperty, value);
                // The salt must be stored before hashing, because HashPassword is passed the
                // freshly stored PasswordSalt.
                HashedPassword = this.HashPassword(this.passwordBox.Password, this.PasswordSalt);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // The hash is recomputed on every key release, so HashedPassword follows the typed
            // text.
            HashedPassword = this.HashPassword(this.passwordBox.Password, PasswordSalt);
            base.OnKeyUp(e);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Bindings set the salt through SetValue and bypass the CLR setter, so the hash is
            // also recomputed here. The check is Contains, so any property whose name includes
            // "PasswordSalt" matches.
            if (e.Property.Name.Contains("PasswordSalt"))
            {
                HashedPassword =  this.HashPassword(this.passwordBox.Password, PasswordSalt);
            }

            if (e.Property.Name.Contains("HashedPassword"))
            {
                // Setting HashedPassword to null or an empty string also clears the typed
                // password. This lets a view model reset the field.
                if (e.NewValue == null || (e.NewValue is string && (e.NewValue as string) == string.Empty))
                {
                    this.passwordBox.Password = string.Empty;
                }
            }

            base.OnPropertyChanged(e);
        }
        #endregion

        #region CodingRules private methods

        private void SetDefaultHeightAndWidth()
        {
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Method to hash the password
        /// </summary>
        /// <param name="password">Password which is to be hashed</param>
        /// <param name="salt">Passweordsalt</param>
        /// <returns>Returns the hashed password</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal string HashPassword(object password, object salt)
        {
            // A null or empty password gives null, not a hash of the salt alone.
            if (password == null || string.IsNullOrEmpty(password.ToString()))
            {
                return null;
            }

            string returnValue = string.Empty;
            using (MD5 md5Hash = MD5.Create())
            {
                // Convert the input string to a byte array and compute the hash.
                byte[] data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(string.Format("{0}{1}", salt, password)));

                // make lower case string from the bytearray
                for (int i = 0; i < md5Hash.Hash.Length; i++)
                {
                    // Each of the 16 digest bytes becomes two lowercase hex digits, so the result
                    // is always 32 characters.
                    returnValue += md5Hash.Hash[i].ToString("x2").ToLower();
                }
            }

            return returnValue;
        }
        #endregion
    }
}
