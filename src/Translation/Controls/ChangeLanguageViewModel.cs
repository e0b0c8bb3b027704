/*
 * Exposes the culture state kept by Translate for binding in a language picker. AvailableCultures
 * lists the cultures Translate offers, and sorts them by two-letter language name once
 * DisplayMemberPath is set. The two current-culture properties read and write Translate's current
 * culture, one by CultureInfo and one by two-letter code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Globalization;

namespace Belvatia.MelriRio.Common.Presentation.Translation.Controls
{
    public class ChangeLanguageViewModel : Belvatia.MelriRio.Common.Presentation.ViewModel.BasePropertyChanged
    {
        string displayMemberPath;

        #region Properties

        public IEnumerable<CultureInfo> AvailableCultures
        {
            get
            {
                if (DisplayMemberPath != null)
                {
                    // DisplayMemberPath only names the lambda parameter. The sort key is always
                    // TwoLetterISOLanguageName, built as an expression tree and applied through a
                    // queryable ordering.
                    ParameterExpression p = Expression.Parameter(typeof(CultureInfo), DisplayMemberPath);

                    Expression<Func<CultureInfo, object>> orderBy = Expression.Lambda<Func<CultureInfo, object>>(
                        Expression.Convert(Expression.Property(p, "TwoLetterISOLanguageName"), typeof(object)),
                        p);
                    return Translate.GetAvailableCultures().AsQueryable().OrderBy(orderBy);
                }
                return Translate.GetAvailableCultures();
            }
        }

        public void ForceReloadAvailableCultures()
        {
            // Raising the notification makes bound lists read AvailableCultures again and so query
            // Translate anew.
            OnPropertyChanged(() => AvailableCultures);
        }
        
        public string CurrentCultureTwoLetter
        {
            get
            {
                return CurrentCulture.TwoLetterISOLanguageName;
            }

            set
            {
                // Null and the current code are ignored. Any other code, such as "fr", is turned
                // into its culture and passed to the CurrentCulture setter.
                if (value != null && CurrentCulture.TwoLetterISOLanguageName != value)
                {
                    CurrentCulture = CultureInfo.GetCultureInfo(value);
                }
            }
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                return Translate.GetCurrentCulture();
            }

            set
            {
                // The check compares language codes only, so a switch from en-US to en-GB is
                // ignored because both report "en".
                if (value != null && CurrentCulture.TwoLetterISOLanguageName != value.TwoLetterISOLanguageName)
                {
                    Translate.SetCurrentCulture(value);
                }
            }
        }

        public string DisplayMemberPath
        {
            get
            {
                return displayMemberPath;
            }
            set
            {
                displayMemberPath = value;
                // Only AvailableCultures is announced, because the new value decides whether that
                // list is sorted.
                OnPropertyChanged(() => AvailableCultures);
            }
        }

        #endregion
    }
}
