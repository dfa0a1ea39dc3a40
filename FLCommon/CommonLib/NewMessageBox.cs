/*
 * Thin wrappers over Windows Forms MessageBox.Show; the three-argument form shows only an OK
 * button.
 */
using System.Windows.Forms;

namespace CommonLib.Generics
{
    public static class NewMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
