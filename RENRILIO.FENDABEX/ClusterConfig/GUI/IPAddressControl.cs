using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Entry box for a dotted IPv4 address: four number fields of 0 to 255 between fixed dots.
    /// Text reads and writes the whole address ("10.5.220.245"); a blank field reads as empty
    /// ("10.5..245").
    /// </summary>
    public class IPAddressControl : UserControl
    {
        #region Private Fields

        private const int FieldCount = 4;
        private const int DotWidth = 5;

        private readonly TextBox[] fields = new TextBox[FieldCount];
        private readonly Label[] dots = new Label[FieldCount - 1];
        private readonly ToolTip toolTip = new ToolTip();
        private bool allowInternalTab = false;
        private bool autoHeight = true;
        private bool readOnly = false;

        #endregion

        #region Constructors

        public IPAddressControl()
        {
            // No layout until all four fields and their dots exist.
            this.SuspendLayout();
            for (int i = 0; i < FieldCount; i++)
            {
                TextBox field = new TextBox();
                field.BorderStyle = BorderStyle.None;
                field.MaxLength = 3;
                field.TextAlign = HorizontalAlignment.Center;
                field.TabStop = (i == 0);
                field.KeyPress += new KeyPressEventHandler(Field_KeyPress);
                field.TextChanged += new EventHandler(Field_TextChanged);
                fields[i] = field;
                this.Controls.Add(field);

                if (i < FieldCount - 1)
                {
                    Label dot = new Label();
                    dot.Text = ".";
                    dot.AutoSize = false;
                    dot.TextAlign = ContentAlignment.BottomCenter;
                    dots[i] = dot;
                    this.Controls.Add(dot);
                }
            }
            this.ResumeLayout(false);

            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.MinimumSize = new Size(87, 20);
            this.Size = new Size(87, 20);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised each time the text of a field changes.
        /// </summary>
        public event EventHandler<IPAddressChangedEventArgs> IPAddressChangedEvent;

        #endregion

        #region Properties

        /// <summary>
        /// When true, Tab moves from field to field; when false, Tab leaves the control.
        /// </summary>
        public bool AllowInternalTab
        {
            get { return allowInternalTab; }
            set
            {
                allowInternalTab = value;
                for (int i = 1; i < FieldCount; i++)
                {
                    fields[i].TabStop = value;
                }
            }
        }

        /// <summary>
        /// When true, the height follows the font instead of the height given.
        /// </summary>
        public bool AutoHeight
        {
            get { return autoHeight; }
            set
            {
                autoHeight = value;
                if (autoHeight)
                {
                    this.Height = PreferredAutoHeight();
                }
            }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                foreach (TextBox box in fields)
                {
                    box.ReadOnly = value;
                    box.BackColor = this.BackColor;
                }
            }
        }

        public string ToolTip
        {
            get { return toolTip.GetToolTip(this); }
            set
            {
                toolTip.SetToolTip(this, value);
                foreach (TextBox box in fields)
                {
                    toolTip.SetToolTip(box, value);
                }
            }
        }

        /// <summary>
        /// True when at least one field is empty.
        /// </summary>
        public bool AnyBlank
        {
            get { return Array.Exists(fields, box => box.Text.Length == 0); }
        }

        /// <summary>
        /// True for 0.0.0.0: every field filled, and each holds 0.
        /// </summary>
        public bool AllZeros
        {
            get { return Array.TrueForAll(fields, box => int.TryParse(box.Text, out int octet) && octet == 0); }
        }

        /// <summary>
        /// The dotted address; setting it fills the fields from its first four parts, and a part
        /// that is not a number from 0 to 255 leaves its field empty.
        /// </summary>
        public override string Text
        {
            get
            {
                return string.Join(".", Array.ConvertAll(fields, box => box.Text));
            }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < FieldCount; i++)
                {
                    byte octet;
                    fields[i].Text = (i < parts.Length && byte.TryParse(parts[i].Trim(), out octet)) ? octet.ToString() : string.Empty;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when all four fields hold a number from 0 to 255.
        /// </summary>
        public bool IsIPValid()
        {
            return Array.TrueForAll(fields, box => byte.TryParse(box.Text, out byte octet));
        }

        /// <summary>
        /// The four bytes of the address, an empty field giving 0.
        /// </summary>
        public byte[] GetAddressBytes()
        {
            byte[] bytes = new byte[FieldCount];
            for (int i = 0; i < FieldCount; i++)
            {
                byte.TryParse(fields[i].Text, out bytes[i]);
            }
            return bytes;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            int fieldWidth = Math.Max(1, (this.ClientSize.Width - (FieldCount - 1) * DotWidth) / FieldCount);
            int fieldHeight = fields[0].PreferredHeight;
            int top = Math.Max(0, (this.ClientSize.Height - fieldHeight) / 2);
            int left = 0;

            for (int i = 0; i < FieldCount; i++)
            {
                fields[i].SetBounds(left, top, fieldWidth, fieldHeight);
                left += fieldWidth;
                if (i < FieldCount - 1)
                {
                    dots[i].SetBounds(left, top, DotWidth, fieldHeight);
                    left += DotWidth;
                }
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (autoHeight)
            {
                this.Height = PreferredAutoHeight();
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            foreach (Control child in this.Controls)
            {
                child.BackColor = this.BackColor;
            }
        }

        /// <summary>
        /// A field's height plus the border.
        /// </summary>
        private int PreferredAutoHeight()
        {
            int border = 0;
            if (this.BorderStyle == BorderStyle.Fixed3D)
            {
                border = 2 * SystemInformation.Border3DSize.Height;
            }
            else if (this.BorderStyle == BorderStyle.FixedSingle)
            {
                border = 2 * SystemInformation.BorderSize.Height;
            }
            return Math.Max(this.MinimumSize.Height, fields[0].PreferredHeight + border);
        }

        /// <summary>
        /// Only digits are typed into a field; a dot moves on to the next field.
        /// </summary>
        private void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox field = (TextBox)sender;
            int index = Array.IndexOf(fields, field);

            if (e.KeyChar == '.')
            {
                e.Handled = true;
                if (field.Text.Length > 0 && field.SelectionLength == 0 && index < FieldCount - 1)
                {
                    fields[index + 1].Focus();
                    fields[index + 1].SelectAll();
                }
            }
            else if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Raises IPAddressChangedEvent.
        /// </summary>
        private void Field_TextChanged(object sender, EventArgs e)
        {
            if (IPAddressChangedEvent != null)
            {
                IPAddressChangedEvent(this, new IPAddressChangedEventArgs());
            }
        }

        #endregion
    }
}
