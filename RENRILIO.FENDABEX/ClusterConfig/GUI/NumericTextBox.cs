/*
 * A Windows Forms TextBox subclass that keeps its content to decimal digits by guarding three
 * input routes. OnKeyDown filters keystrokes. WndProc intercepts WM_PASTE and checks clipboard
 * text through CheckPasteValid. OnTextChanged resets any empty or non-digit text to DefaultText,
 * however it arrived. Rejected keys and pastes are reported through the KeyRejected and
 * PasteRejected events. GetValue converts the text to an int and returns -1 when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    #region "NumericTextBox Control"
    [Description("A TextBox derived control that only allows numerical digits to be entered.")]
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Win32 message number for a paste request; WndProc intercepts messages with this value.
        /// </summary>
        internal const int WM_PASTE = 0x0302;

        /// <summary>
        /// Backing value for DefaultText; it starts as "0" to match the DefaultValue attributes,
        /// and the setter never lets it become empty.
        /// </summary>
        private string defaultText = "0";

        [Description("Occurs whenever a KeyDown event is suppressed.")]
        [Category("Behavior")]
        public event EventHandler<KeyRejectedEventArgs> KeyRejected;

        [Category("Behavior")]
        [Description("Occurs whenever a paste attempt is suppressed.")]
        public event EventHandler<CopyPasteEventArgs> PasteRejected;




        [DefaultValue("0")]
        [Browsable(true)]
        [Category("Appearance")]
        public string DefaultText
        {
            get { return defaultText; }
            // Text follows the new default only while it still shows the old one. With default "0"
            // and Text "0", setting "5" makes Text "5", but Text "42" is left alone. Assigning the
            // current value does nothing, and null or empty throws.
            set
            {
                string oldValue = defaultText;
                if (defaultText != value)
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        defaultText = value;
                        if (Text == oldValue)
                            Text = defaultText;
                    }
                    else
                        throw new ArgumentOutOfRangeException("value", "The default text cannot be empty.");
                }
            }
        }

        [DefaultValue("0")]
        [Browsable(true)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Hides the base property so the designer's default becomes Right; the constructor applies
        /// the same value, so the attribute matches the real state.
        /// </summary>
        [DefaultValue(HorizontalAlignment.Right)]
        [Category("Appearance")]
        public new HorizontalAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }

        /// <summary>
        /// Assigning Text here runs OnTextChanged, which accepts "0" because it is all digits.
        /// </summary>
        internal NumericTextBox()
        {
            this.TextAlign = HorizontalAlignment.Right;
            Text = DefaultText;
        }

        /// <summary>
        /// Selecting everything on focus lets the first typed digit replace the value instead of
        /// appending to it.
        /// </summary>
        protected override void OnGotFocus(System.EventArgs e)
        {
            this.SelectAll();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Allows digit keys without Shift, Ctrl+Z/X/C/V, Delete, Backspace, the arrows, Home and
        /// End. Every other key is suppressed, so neither KeyPress nor the base KeyDown sees it.
        /// Ctrl+A is also suppressed, but it is handled here by selecting all, and it is the only
        /// suppressed key that does not raise KeyRejected. Modifiers are compared for equality, so
        /// Ctrl+Shift+V counts as rejected.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool acceptKey = true;

            // Check for digits from the keyboard or the keypad.
            bool isNumberPressed = ((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) ||
                (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)) &&
                e.Modifiers != Keys.Shift; // Shift + any number is a symbol.

            // Check for Ctrl + A (select all).
            bool isSelectAll = e.KeyCode == Keys.A && e.Modifiers == Keys.Control;

            // Check for Copy/Paste keys.  Allow paste if clipboard is valid text and rejected if it contains illegal chars.
            bool allowCutCopyPasteKeys =
                (e.KeyCode == Keys.Z && e.Modifiers == Keys.Control ||
                e.KeyCode == Keys.X && e.Modifiers == Keys.Control ||
                e.KeyCode == Keys.C && e.Modifiers == Keys.Control ||
                e.KeyCode == Keys.V && e.Modifiers == Keys.Control ||
                e.KeyCode == Keys.Delete
            ) || e.KeyCode == Keys.Back; // Check for backspace/delete.

            // Check for arrow keys.
            bool isArrowKeyDown =
                e.KeyCode == Keys.Up ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Home ||
                e.KeyCode == Keys.End;

            if (!isNumberPressed && !allowCutCopyPasteKeys && !isArrowKeyDown)
            {
                // Check for ctrl-A keys.
                if (isSelectAll)
                {
                    this.SelectAll();
                }
                acceptKey = false;
            }

            if (!acceptKey)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                if (isSelectAll)
                {
                    // Do nothing.
                }
                else
                {
                    OnKeyRejected(new KeyRejectedEventArgs(e.KeyCode));
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// An empty Text is replaced by DefaultText before LostFocus handlers run, so the box is
        /// never left blank.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            // Reset the Text value to the DefaultText if null on lost focus
            if (String.IsNullOrEmpty(Text))
                Text = DefaultText;

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Checks every change, whatever its source. Empty text, or any character failing
        /// Char.IsDigit, replaces the whole text with DefaultText, selects it, and skips
        /// TextChanged for the rejected value. That reassignment re-enters this method with
        /// DefaultText, and the second pass raises TextChanged. For example, deleting the only
        /// digit of "7" gives "", which becomes a selected "0".
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            bool resetString = false;
            if (string.IsNullOrEmpty(Text))
            {
                resetString = true;
            }

            // Scan the string making sure all char are digits
            foreach (char ch in Text)
            {
                if (!Char.IsDigit(ch))
                {
                    resetString = true;
                    break;
                }
            }

            if (resetString)
            {
                Text = DefaultText;
                this.SelectAll();
            }

            else
                base.OnTextChanged(e);
        }

        /// <summary>
        /// A rejected paste sets a zero result, raises PasteRejected and returns without calling
        /// the base, so the text is unchanged. Accepted pastes and all other messages go on to
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            // Check for paste messages.
            if (msg.Msg == WM_PASTE)
            {
                CopyPasteEventArgs cpe = CheckPasteValid();

                if (cpe.RejectReason != CopyPasteRejectReasons.Accepted)
                {
                    // Supress the paste.
                    msg.Result = IntPtr.Zero;

                    // Fire the reject event
                    OnPasteRejected(cpe);
                    return;
                }
            }

            // Pass down to base.
            base.WndProc(ref msg);
        }

        /// <summary>
        /// -1 marks failure, a value digit-only text cannot produce otherwise. Failure includes
        /// values above Int32.MaxValue, such as "3000000000", and the offending text is logged.
        /// </summary>
        internal int GetValue()
        {
            int returnVal = 0;
            try
            {
                string fieldValue = Text;
                returnVal = Int32.Parse(fieldValue);
            }
            catch (Exception)
            {
                returnVal = -1;

                Program.Logger.Error("Unable to parse the numeric textbox field of '" + Text + "' into a valid number.");
            }

            return returnVal;
        }


        /// <summary>
        /// Builds the paste report without changing the control. afterText previews the result by
        /// replacing the selection with the clipboard text: Text "1234", SelectionStart 1,
        /// SelectionLength 2 and clipboard "9" give "194". Only the clipboard characters decide
        /// acceptance. An empty clipboard gives NoData, and any exception gives Unknown.
        /// </summary>
        private CopyPasteEventArgs CheckPasteValid()
        {
            CopyPasteRejectReasons reason = CopyPasteRejectReasons.Accepted;
            string beforeText = Text;
            string clipBoardText = String.Empty;
            string afterText = String.Empty;
            try
            {
                // Check formatting.
                clipBoardText = Clipboard.GetText(TextDataFormat.Text);
                if (clipBoardText.Length > 0)
                {
                    afterText = Text.Remove(this.SelectionStart, this.SelectionLength);
                    afterText = afterText.Insert(this.SelectionStart, clipBoardText);
                    foreach (char n in clipBoardText)
                    {
                        if (!Char.IsDigit(n))
                        {
                            reason = CopyPasteRejectReasons.InvalidCharacter;
                            break;
                        }
                    }
                }
                else
                    reason = CopyPasteRejectReasons.NoData;
            }
            catch
            {
                reason = CopyPasteRejectReasons.Unknown;
            }

            return new CopyPasteEventArgs(beforeText, clipBoardText, afterText, reason);
        }
        /// <summary>
        /// Virtual, so a subclass can act before or instead of raising the event; nothing happens
        /// when there are no subscribers.
        /// </summary>
        protected virtual void OnKeyRejected(KeyRejectedEventArgs e)
        {
            if (KeyRejected != null)
            {
                KeyRejected(this, e);
            }
        }

        protected virtual void OnPasteRejected(CopyPasteEventArgs e)
        {
            if (PasteRejected != null)
            {
                PasteRejected(this, e);
            }
        }
        /// <summary>
        /// EventArgs for Keys rejected.
        /// </summary>
        public class KeyRejectedEventArgs : EventArgs
        {
            Keys key;

            [ReadOnly(true)]
            public Keys Key { get { return key; } }

            public KeyRejectedEventArgs(Keys key)
            {
                this.key = key;
            }

            public override string ToString()
            {
                return String.Format("Rejected Key: {0}", Key.ToString());
            }
        }

        /// <summary>
        /// EventArgs for Copy/Paste rejected.
        /// </summary>
        public class CopyPasteEventArgs : EventArgs
        {
            private string originalText;
            private string clipboardText;
            private string textResult;
            private CopyPasteRejectReasons rejectReason;

            [ReadOnly(true)]
            public string OriginalText { get { return originalText; } }
            [ReadOnly(true)]
            public string ClipboardText { get { return clipboardText; } }
            [ReadOnly(true)]
            public string TextResult { get { return textResult; } }
            [ReadOnly(true)]
            public CopyPasteRejectReasons RejectReason { get { return rejectReason; } }


            public CopyPasteEventArgs(string originalText, string clipboardText, string textResult, CopyPasteRejectReasons rejectReason)
            {
                this.originalText = originalText;
                this.clipboardText = clipboardText;
                this.textResult = textResult;
                this.rejectReason = rejectReason;
            }

            public override string ToString()
            {
                return String.Format("Rejected reason: {0}", RejectReason.ToString());
            }
        }

        /// <summary>
        /// Accepted is the only value WndProc lets through. Unknown, as the first member, is also
        /// the enum's default value.
        /// </summary>
        public enum CopyPasteRejectReasons
        {
            Unknown, NoData, InvalidCharacter, Accepted
        }
    }
    #endregion
}
