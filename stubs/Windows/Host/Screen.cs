// Stand-in for the phone's screen, part of the host (not a Windows Runtime type): everything the
// app shows to the user (pages, hub sections panned to, dialogs, toasts, e-mails, launched URIs) is
// printed as one line and kept, so a test can read it; the open dialog waits here for the user's answer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    public static class Screen
    {
        private static readonly List<string> lines = new List<string>();
        private static readonly List<Dialog> dialogs = new List<Dialog>();

        /// <summary>Every line shown so far, oldest first.</summary>
        public static IReadOnlyList<string> Lines
        {
            get { lock (lines) return lines.ToArray(); }
        }

        /// <summary>Prints and keeps one line, e.g. Show("page", "HubPage").</summary>
        public static void Show(string kind, string text)
        {
            string line = kind + ": " + text;
            lock (lines) lines.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>A dialog waiting for the user: its labels, and what picking one does.</summary>
        public sealed class Dialog
        {
            public string Title { get; set; }
            public string Text { get; set; }
            public IList<string> Labels { get; set; }
            public Action<int> Choose { get; set; }
        }

        /// <summary>The dialog on top, or null when none is open.</summary>
        public static Dialog OpenDialog
        {
            get { lock (dialogs) return dialogs.LastOrDefault(); }
        }

        /// <summary>Shows a dialog; it stays open until <see cref="Answer"/> picks one of its labels.</summary>
        public static void ShowDialog(Dialog dialog)
        {
            lock (dialogs) dialogs.Add(dialog);
            Show("dialog", (dialog.Title ?? "") + " | " + (dialog.Text ?? "") + " | [" + string.Join("] [", dialog.Labels) + "]");
        }

        /// <summary>The user picks the label (case-insensitive) on the open dialog; call it on the UI thread.</summary>
        public static void Answer(string label)
        {
            Dialog dialog = OpenDialog;
            if (dialog == null)
                throw new InvalidOperationException("No dialog is open.");
            int index = dialog.Labels.ToList().FindIndex(l => string.Equals(l, label, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new ArgumentException("The open dialog has no command '" + label + "'.");
            lock (dialogs) dialogs.Remove(dialog);
            Show("answer", dialog.Labels[index]);
            dialog.Choose(index);
        }
    }
}
