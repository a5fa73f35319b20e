using System;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Drawing;

    /// <summary>
    /// Read only text box class which forbids selection etc.
    /// </summary>
    public class ReadOnlyTextBox : TextBox
    {
        public ReadOnlyTextBox()
        {
            this.ReadOnly = true;
            // ReadOnly alone would grey the background; setting white keeps it looking like a
            // normal field.
            this.BackColor = Color.White;
            this.GotFocus += new EventHandler(TextBoxGotFocus);
            this.Cursor = Cursors.Arrow;
            // Without this the context menu and Ctrl+C would still copy text.
            this.ShortcutsEnabled = false;
            this.MouseMove += new MouseEventHandler(mouseOver);
        }

        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);
        /// <summary>
        /// Hide text caret of text box
        /// </summary>
        /// <param name="sender">Caller object</param>
        /// <param name="args">Event argument</param>
        private void TextBoxGotFocus(object sender, EventArgs args)
        {
            // The caret is hidden only when focus arrives, so anything that shows it again while
            // focused brings it back until the next focus.
            HideCaret(this.Handle); // Handle is a property of the base control
        }

        /// <summary>
        /// Hide selection text of control
        /// </summary>
        /// <param name="sender">Caller object</param>
        /// <param name="e">Event argument</param>
        private void mouseOver(object sender, EventArgs e)
        {
            // Collapsing the selection on every mouse move undoes a drag selection as it grows, so
            // no text stays highlighted.
            this.SelectionLength = 0;
            this.SelectionStart = 0;
        }        
    }
}
