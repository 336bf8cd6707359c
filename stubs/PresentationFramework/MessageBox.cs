// Stand-in for WPF's System.Windows.MessageBox (PresentationFramework), which Mono does not have.
// Only the members LorreLor calls; the message is written to standard error.
using System;

namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0
    }

    public enum MessageBoxImage
    {
        None = 0,
        Hand = 16,
        Error = 16
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Console.Error.WriteLine(caption + ": " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
