/*
 * Shows a plain Windows Forms message box holding only the given text, with an OK button.
 */
using System.Windows.Forms;

namespace WelviVio.Controls
{
    public static class HYMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }
    }
}
