namespace Belvatia.MelriRio.Common.Presentation.Translation
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Resources;
	using System.Threading;
	using System.Windows.Data;

	using Belvatia.MelriRio.Common.Contract.Authentication;
	using Belvatia.MelriRio.Common.Contract.Translation;
	using Belvatia.MelriRio.Common.FactoryDependency;
	using Belvatia.MelriRio.Common.Presentation.UserAccess;
	using Belvatia.MelriRio.Common.ResourceManager;

	#endregion

	/// <summary>
	/// Klasse zur Übersetzung der Texte. 
	/// </summary>
	[FactoryDependency(typeof(ITranslationService))]
	public static class Translate
	{
		#region Static Fields

		/// <summary>
		/// Taken from the thread culture when the type is first used.
		/// </summary>
		private static CultureInfo cultureInfoHolder = Thread.CurrentThread.CurrentCulture;

		#endregion

		#region Public Events

		public delegate void CurrentCultureChangedHandler();

		public static event CurrentCultureChangedHandler OnCurrentCultureChanged;

		#endregion

		#region Public Properties

		public static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Created lazily on first access. This needs the authentication connector to be
				// available at that point.
				if (resourceManager == null)
				{
					// Initialisiert die Sprache auf die Verbindung
					SetCurrentCulture(Thread.CurrentThread.CurrentCulture);

					TranslationConnector tranCon = new TranslationConnector(GuiAuthenticationConnector.Instance.GetConnector().GetLoggedUserData);

					ResourceManager = new ServiceResourceManager(tranCon, new FileCacheSerializer(new FileStreamProvider()));
				}
				return resourceManager;
			}

			private set
			{
				resourceManager = value;
			}
		}

		public static CultureInfo CurrentCulture
		{
			get { return cultureInfoHolder; }
		}

		#endregion

		#region Static fields

		private static System.Resources.ResourceManager resourceManager;

		#endregion

		#region Public Methods

		public static string TranslateString(object key)
		{
			// A null key throws here.
			return TranslateString(key.ToString());
		}

		public static string TranslateString(this string key)
		{
			return TranslateString(key, CurrentCulture);
		}

		public static string TranslateString(string format, params object[] args)
		{
			// The format is the key; the arguments go into its translation. "Item {0}" with 3
			// looks up "Item {0}".
			return String.Format(TranslateString(format, CurrentCulture), args);
		}

		public static string TranslateString(string key, CultureInfo cultureInfo)
		{
			// Da wir keine Uebersetzung der hart-codierten Strings in die englische Sprache haben,
			// entspricht bei dieser Sprache der Übersetzungsschlüssel dem übersetzten String, falls keine Übersetzung vorliegt.
			// Bei allen anderen Sprachen wird bei fehlender Übersetzung der markierte Schlüssel samt Sprachkürzel zurückgeliefert.

			var translatedString = ResourceManager.GetString(key, cultureInfo);

			if (String.IsNullOrEmpty(translatedString))
			{
				// The fallback follows the requested culture. Missing "Save" gives "Save" in English
				// and "!Save! de" in German.
				translatedString = cultureInfo.TwoLetterISOLanguageName == "en" ? key : String.Format("!{0}! {1}", key, cultureInfo.TwoLetterISOLanguageName);
			}

			return translatedString;
		}

		public static List<CultureInfo> GetAvailableCultures()
		{
			var cultureInfos = new List<CultureInfo>();

			if (ResourceManager is ServiceResourceManager)
			{
				cultureInfos = (resourceManager as ServiceResourceManager).GetAllCultures();
			}
			// Never returns an empty list.
			if (cultureInfos.Count == 0)
			{
				cultureInfos.Add(CultureInfo.InvariantCulture);
			}
			return cultureInfos;
		}

		public static CultureInfo GetCurrentCulture()
		{
			return cultureInfoHolder;
		}

		public static void SetCurrentCulture(CultureInfo cultureInfo)
		{
			// Only the language is compared. Going from de-DE to de-AT does nothing while thread
			// culture and UI culture agree.
			if ((cultureInfo.TwoLetterISOLanguageName != cultureInfoHolder.TwoLetterISOLanguageName) ||
				(Thread.CurrentThread.CurrentCulture != Thread.CurrentThread.CurrentUICulture))
			{
				cultureInfoHolder = cultureInfo;
				Thread.CurrentThread.CurrentCulture = cultureInfo;
				Thread.CurrentThread.CurrentUICulture = cultureInfo;

				if (OnCurrentCultureChanged != null)
				{
					OnCurrentCultureChanged();
				}
				// Runs after the event, so bindings from CreateTranslateBinding update through the
				// trigger's Key.
				TranslationTriggerSingleton.Instance.Refresh();
			}
		}

		public static Binding CreateTranslateBinding(object data)
		{
			Binding returnBinding;

			// A passed Binding is reused, and its Source, Path and Converter are overwritten; its
			// path names the key.
			returnBinding = data as Binding ?? new Binding { Mode = BindingMode.OneWay };
			string key = data is Binding ? ((Binding)data).Path.Path : data.ToString();
			returnBinding.Source = TranslationTriggerSingleton.Instance;
			returnBinding.Path = new System.Windows.PropertyPath("Key", TranslationTriggerSingleton.Instance.Key);
			returnBinding.Converter = new ValueConverter.TranslateConverter();
			returnBinding.ConverterParameter = key;
			return returnBinding;
		}

		public static Binding CreateTranslateBinding(this string key, params object[] args)
		{
			// Formatted once. Later changes to args do not update the binding.
			return CreateTranslateBinding((object)string.Format(key, args));
		}

		#endregion
	}
}
