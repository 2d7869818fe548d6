// Stand-in for the Windows Runtime: Windows.UI.Popups. A MessageDialog opens on the host's screen
// (StandIn.Screen.ShowDialog); its task completes with the command the user picks, after that
// command's handler ran.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; }
        UICommandInvokedHandler Invoked { get; }
        object Id { get; set; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label, UICommandInvokedHandler action = null, object commandId = null)
        {
            Label = label;
            Invoked = action;
            Id = commandId;
        }

        public string Label { get; }
        public UICommandInvokedHandler Invoked { get; }
        public object Id { get; set; }
    }

    public sealed class MessageDialog
    {
        public MessageDialog(string content, string title = "")
        {
            Content = content;
            Title = title;
        }

        public string Content { get; set; }
        public string Title { get; set; }
        public IList<IUICommand> Commands { get; } = new List<IUICommand>();
        public uint DefaultCommandIndex { get; set; }
        public uint CancelCommandIndex { get; set; }

        /// <summary>
        /// DefaultCommandIndex and CancelCommandIndex are never read here. On Windows they choose
        /// the command for Enter and for Escape or back.
        /// </summary>
        public Task<IUICommand> ShowAsync()
        {
            List<IUICommand> commands = Commands.Count > 0 ? Commands.ToList() : new List<IUICommand> { new UICommand("Close") };
            var picked = new TaskCompletionSource<IUICommand>();
            StandIn.Screen.ShowDialog(new StandIn.Screen.Dialog
            {
                Title = Title,
                Text = Content,
                Labels = commands.Select(c => c.Label).ToList(),
                Choose = i =>
                {
                    commands[i].Invoked?.Invoke(commands[i]);
                    picked.SetResult(commands[i]);
                }
            });
            return picked.Task;
        }
    }
}
