/*
 * Keeps one static set of registered views, shared by every instance, so that a view model can be
 * mapped to the window showing it. Views join the set through Register, or by setting the attached
 * IsRegisteredView property to true, which resolves the provider through Factory and registers the
 * element; setting it to false unregisters it. Registering hooks the containing window's Closed
 * event, so closing that window removes all views it holds. ShowDialog and ShowMessageBox find the
 * registered view whose DataContext is the given owner view model and use its window as the owner.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belvatia.MelriRio.Common.FactoryDependency;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Microkernel;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.Dialog.Service
{
	[FactoryDependency(typeof(IDialogProvider))]
	public class DialogService : IDialogProvider
	{
		#region private Fields

		/// <summary>
		/// Static, so a view registered through the Factory-created instance can be found by any
		/// other instance.
		/// </summary>
		private static readonly HashSet<FrameworkElement> views = new HashSet<FrameworkElement>();
		/// <summary>
		/// Attached property whose change callback registers the element when set to true and
		/// unregisters it when set to false.
		/// </summary>
		public static readonly DependencyProperty IsRegisteredViewProperty = DependencyProperty.RegisterAttached("IsRegisteredView", typeof (bool),
		                                                                                                          typeof (DialogService), new UIPropertyMetadata(IsRegisteredViewPropertyChanged));

		#endregion

		#region Constructors and Destructors

		public DialogService()
		{
		}

		#endregion

		#region Public Methods

		public void Register(FrameworkElement view)
		{
			if (view == null)
			{
				throw new DialogProviderException("View is Null");
			}
			if (views.Contains(view))
			{
				throw new DialogProviderException("View is allready registered");
			}

			var window = view as Window;

			// A Window view is its own owner; any other element uses its enclosing window, which
			// is null until the element sits inside a window's tree.
			if (window == null)
			{
				window = Window.GetWindow(view);
			}

			if (window == null)
			{
				throw new DialogProviderException("View is not contained within a Window.");
			}

			// Each registration adds one subscription to the window's Closed event; OwnerClosed
			// then removes all views from that window.
			window.Closed += OwnerClosed;
			views.Add(view);
		}

		public void Unregister(FrameworkElement view)
		{
			if (!views.Contains(view))
			{
				throw new DialogProviderException("Die View ist nicht registriert");
			}
			views.Remove(view);
		}

		/// <summary>
		/// Creates T through its parameterless constructor, gives it the owner view model's window
		/// as Owner, and blocks until the dialog closes, returning its DialogResult.
		/// </summary>
		public bool? ShowDialog<T>(object ownerViewModel, object viewModel) where T : Window
		{
			if (ownerViewModel == null)
			{
				throw new DialogProviderException("Es wurde kein ownerViewModel angegeben");
			}
			if (viewModel == null)
			{
				throw new DialogProviderException("Es wurde keine ViewModel für den Dialog angegeben");
			}

			var window = Activator.CreateInstance<T>();
			window.Owner = FindOwnerWindow(ownerViewModel);
			window.DataContext = viewModel;
			return window.ShowDialog();
		}

		public MessageBoxResult ShowMessageBox(object ownerViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			if (ownerViewModel == null)
			{
				throw new DialogProviderException("ViewModel ist Null");
			}

			// Empty or whitespace-only text and caption are rejected, not only null.
			if (String.IsNullOrWhiteSpace(messageBoxText))
			{
				throw new DialogProviderException("messageBoxText ist Leer");
			}

			if (String.IsNullOrWhiteSpace(caption))
			{
				throw new DialogProviderException("caption ist Leer");
			}

			return MessageBox.Show(FindOwnerWindow(ownerViewModel), messageBoxText, caption, button, icon);
		}

		public static bool GetIsRegisteredView(FrameworkElement target)
		{
			return (bool) target.GetValue(IsRegisteredViewProperty);
		}

		public static void SetIsRegisteredView(FrameworkElement target, bool value)
		{
			target.SetValue(IsRegisteredViewProperty, value);
		}

		#endregion

		#region Methods

		private static void IsRegisteredViewPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			// In the designer nothing is registered, so design-time elements do not need a real
			// window.
			if (DesignerProperties.GetIsInDesignMode(target))
			{
				return;
			}

			var view = target as FrameworkElement;

			if (view != null)
			{
				var newValue = (bool) e.NewValue;
				try
				{
					if (newValue)
					{
						Factory<IDialogProvider>.CreateInstance().Register(view);
					}
					else
					{
						Factory<IDialogProvider>.CreateInstance().Unregister(view);
					}
				}
				catch (System.Exception ex)
				{
					// Failures are logged and then rethrown, so the error still reaches the code
					// that set the property.
					LoggerHost.Log.Fatal(ex.ToString());
					throw;
				}
			}
		}

		private Window FindOwnerWindow(object viewModel)
		{
			FrameworkElement owner = null;

			// Matches by reference, so Equals overrides on view models are ignored;
			// SingleOrDefault throws if two registered views share the same DataContext.
			owner = views.SingleOrDefault(v => ReferenceEquals(v.DataContext, viewModel));

			if (owner == null)
			{
				throw new ArgumentException("ViewModel is not referenced by any registered View.");
			}

			var window = owner as Window;

			if (window == null)
			{
				window = Window.GetWindow(owner);
			}
			if (window == null)
			{
				throw new InvalidOperationException("View is not contained within a Window.");
			}

			return window;
		}

		private void OwnerClosed(object sender, EventArgs e)
		{
			var owner = sender as Window;
			if (owner != null)
			{
				var views = DialogService.views.Where(view => Window.GetWindow(view) == owner);
				// ToArray copies the matches before Unregister removes them, since removing from
				// the HashSet while enumerating the query would throw; the local name shadows the
				// static field, hence the qualified DialogService.views.
				foreach (var view in views.ToArray())
				{
					Unregister(view);
				}
			}
		}

		#endregion
	}
}
