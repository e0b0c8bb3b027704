/*
 * Shows dialogs created by type and routes the data they send back to a callback stored at show
 * time. ShowDialog sets itself as the dialog's messenger and keys the callback by that dialog.
 * PassData invokes the callback and removes the entry, so a dialog's data reaches its callback
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System;

namespace Belvatia.MelriRio.Common.Presentation.Dialog.Messenger
{   
    public class DialogMessenger
    {        
        private readonly Dictionary<IDialog, Delegate> dialogs = new Dictionary<IDialog, Delegate>();
        private Dictionary<IDialog, Delegate> Dialogs{get; set;}
        public void ShowDialog(Type dialogType, Delegate callback)
        {
            // The type needs a public parameterless constructor. The instance is created before
            // the IDialog check.
            var view = Activator.CreateInstance(dialogType);
            var dialog = view as IDialog;
            if (dialog == null)
                throw new ArgumentException(
                    string.Format("Type of dialogType passed to ShowDialog method must implement IDialog interface. " + 
                                    "Type {0} doesn't implement IDialog interface.", dialogType.Name));

            dialog.Messenger = this;
            dialogs.Add(dialog, callback);
            
            dialog.Show();
        }

        public void ShowDialog(Type dialogType)
        {
            this.ShowDialog(dialogType, null);
        }
        
        public void PassData(IDialog sender, params object[] args)
        {
            // The indexer throws KeyNotFoundException for a sender that was never shown or has
            // already passed data.
            var callback = dialogs[sender];

            if (callback != null)
            {                
                // DynamicInvoke binds args to the callback's parameters, so their count and types
                // must match its signature.
                callback.DynamicInvoke(args);
            }

            dialogs.Remove(sender);
            sender = null;            
        }

        public static Panel GetActiveWindowContentAsPanel()
        {
            var activeWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(x => x.IsActive);
            var panel = activeWindow != null ? activeWindow.Content as Panel : null;

            if (panel == null)
                throw new Exception("Dialog cannot be showed. No window is active, or Active Window content is not a Panel (or its descendant).");

            return panel;
        }
    }
}
