using StandIn;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Xunit;

namespace Seven.Tests
{
    /// <summary>What a user reads and taps on the shown page.</summary>
    public static class Ui
    {
        public static void Launch(params string[] args)
        {
            Phone.Launch<App>(args);
            // The profile is read off the UI thread, so the first page may come after the first idle.
            for (int i = 0; i < 100 && Phone.Run(() => Phone.Page) == null; i++)
                Thread.Sleep(50);
        }

        /// <summary>Waits up to 10 s for work the app finishes off the UI thread, then asserts it is done.</summary>
        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 200 && !Phone.Run(done); i++)
                Thread.Sleep(50);
            Assert.True(Phone.Run(done));
        }

        public static List<string> Texts()
        {
            return Phone.Run(() => Phone.FindAll<TextBlock>().Select(t => t.Text)
                .Concat(Phone.FindAll<ContentControl>().Select(c => c.Content).OfType<string>()).ToList());
        }

        public static ButtonBase Button(string text)
        {
            return Phone.Run(() => Phone.FindAll<ButtonBase>().First(b => b.Content as string == text));
        }

        public static void Click(string text)
        {
            Phone.Click(Button(text));
        }

        public static string PageName
        {
            get { return Phone.Run(() => Phone.Page.GetType().Name); }
        }

        public static List<string> Shown(string kind)
        {
            return Screen.Lines.Where(l => l.StartsWith(kind + ": ")).Select(l => l.Substring(kind.Length + 2)).ToList();
        }
    }
}
