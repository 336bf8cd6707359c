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
        Hand = 16,
        Error = 16
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Console.Error.WriteLine(caption + ": " + messageBoxText);
        }
    }
}
