#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

#endregion

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Draws one coloured bar per step above a read-only text box holding the step text. Steps
    /// before the current one are green, the current one is yellow and the rest are grey. The
    /// current step's text is bold.
    /// </summary>
    internal class WizardStepControl : UserControl
    {
        #region Data
        /// <summary>
        /// WizardPages is a list of pages so they are in an ordered List with strong type 
        /// checking.
        /// </summary>
        private List<Page> wizardPages = new List<Page>();
        private List<string> wizardSteps = new List<string>();
        private List<ReadOnlyTextBox> stepLabels = new List<ReadOnlyTextBox>();

        private Font stepFont;
        private Font boldStepFont;
        private System.Windows.Forms.ToolTip toolTipSteps;
        private int currentStep = 0;

        // Used for column sizing
        private int maxStepWidth = 120;
        private int minStepWidth = 50;
        private readonly int stepTextMargin = 0;
        private readonly int interStepGap = 5;

        // Weren't able to store this from control font because the button is disposed when we need it
        private int wordHeight = 13;
        /// <summary>
        /// This holds the longest single space-separated word across all steps. AdjustFontToFit
        /// shrinks the font until this word fits in one column. Neither this field nor maxRows is
        /// cleared when the steps are replaced.
        /// </summary>
        private string longestStepText = string.Empty;
        private int maxRows = 1;

        /// <summary>
        /// NoPadding keeps TextRenderer from adding padding, so the measured width is the text
        /// width alone.
        /// </summary>
        private TextFormatFlags textFormatFlags = ( TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding );

        // Colors and drawing values
        private readonly Color previousStepsColor = Color.Green;
        private readonly Color currentStepColor = Color.Yellow;
        private readonly Color nextStepsColor = Color.Gray;
        private readonly int colorBarThickness = 10;
        private readonly int colorBarLabelGap = 0;
        private readonly int colorBarMargin = 2;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the WizardStepControl class.
        /// </summary>
        internal WizardStepControl()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the WizardStepControl class.
        /// </summary>
        /// <param name="steps">A list of steps</param>
        internal WizardStepControl( List<string> steps )
        {
            InitializeComponent();
            Init();
            this.WizardSteps = steps;
        }
        #endregion

        #region Base class overrides

        /// <summary>
        /// This event is raised whenever the control is resized.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnSizeChanged( System.EventArgs e )
        {
            base.OnSizeChanged( e );
            // Column widths depend on Width, so every resize lays the labels out again.
            this.LayoutControls();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the pages. This readable or writable.
        /// </summary>
        public List<Page> WizardPages
        {
            get
            {
                return wizardPages;
            }

            set
            {
                this.wizardPages.Clear();
                if ( value != null )
                {
                    // The items are copied into this control's own list, so later edits to the
                    // caller's list have no effect. Null clears all pages.
                    this.wizardPages.InsertRange( 0, value );
                }

                // Built the WizardSteps list since we need it to build etablish the steps
                List<string> steps = new List<string>();
                foreach ( Page page in this.wizardPages )
                {
                    steps.Add( page.StepText );
                }
                // Assigning through WizardSteps rebuilds metrics, labels and layout.
                this.WizardSteps = steps;
            }
        }

        /// <summary>
        /// Get or set the wizard steps. The wizard steps define the list of wizard
        /// steps which are represented labels on colored bars in the control.
        /// </summary>
        public List<string> WizardSteps
        {
            get
            {
                return wizardSteps;
            }

            set
            {
                wizardSteps.Clear();

                if ( value != null )
                {
                    wizardSteps.InsertRange( 0, value );
                }

                // Since the list of steps has changed, rebuild the labels. Since this
                // method invokes other methods the following sequence is important:
                //     1. Compute the height of the control changing the steps.
                //     2. Build the labels.
                //     3. Update the steps so the current step has focus.
                // 
                this.CalculateStepMetrics();
                this.BuildStepLabels();
                this.UpdateSteps();
            }
        }

        public int WizardStep
        {
            get
            {
                return currentStep;
            }
            set
            {
                // Values outside 0 to Count − 1 are ignored and the current step is kept.
                if ( value >= 0 && value < wizardSteps.Count )
                {
                    currentStep = value;
                    this.UpdateSteps();
                }
            }
        }

        /// <summary>
        /// Get the text of the current wizard step
        /// </summary>
        public string WizardStepText
        {
            get
            {
                if ( currentStep >= 0 && currentStep < wizardSteps.Count )
                {
                    return wizardSteps[currentStep];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Get or set the tool tip for the control
        /// </summary>
        public string ToolTip
        {
            get
            {
                return toolTipSteps.GetToolTip( this );
            }

            set
            {
                toolTipSteps.SetToolTip( this, value );
                // The child text boxes do not inherit the control's tool tip, so each box gets it
                // explicitly.
                foreach ( TextBox box in this.stepLabels )
                {
                    toolTipSteps.SetToolTip( box, value );
                }
            }
        }

        public int MaxStepWidth
        {
            get
            {
                return maxStepWidth;
            }
            set
            {
                // The value is accepted only if it is above MinStepWidth and below the current
                // control width. Otherwise the old value stays.
                if ( value > this.MinStepWidth && value < this.Size.Width )
                    maxStepWidth = value;
            }
        }

        public int MinStepWidth
        {
            get
            {
                return minStepWidth;
            }

            set
            {
                // The value is accepted only if it is positive and below MaxStepWidth.
                if ( value > 0 && value < this.MaxStepWidth )
                {
                    minStepWidth = value;
                }
            }
        }


        #endregion

        #region Methods

        private void Init()
        {
            this.stepFont = new Font( this.Font, FontStyle.Regular );
            this.boldStepFont = new Font( this.stepFont, FontStyle.Bold );

            // Double buffering with ResizeRedraw repaints the bars on resize without flicker.
            this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
            this.SetStyle( ControlStyles.ContainerControl, true );
            this.SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
            this.SetStyle( ControlStyles.ResizeRedraw, true );
        }

        /// <summary>
        /// Calculate the height of the control, and find the longest word and the total rows.
        /// </summary>
        private void CalculateStepMetrics()
        {
            string temp;
            string[] rows;
            foreach ( string step in wizardSteps )
            {
                temp = step.Trim();
                // Each word counts as one row. "Select Plug-in" gives 2 rows, and an empty step
                // still gives 1.
                rows = temp.Split( ' ' );
                foreach ( string row in rows )
                {
                    if ( row.Length > this.longestStepText.Length )
                    {
                        this.longestStepText = row;
                    }
                }

                // The height allows (wordHeight + 3) per row under the bar. With bar 10, gap 0,
                // wordHeight 13 and two rows, that is 10 + 0 + 2 × 16 = 42.
                if ( rows.Length > maxRows )
                {
                    maxRows = rows.Length;
                }
            }

            // Set the control height
            this.Height = colorBarThickness + colorBarLabelGap + ( this.maxRows * ( wordHeight + 3 ) );
        }

        /// <summary>
        /// Builds the labels from the steps. This requires that the control has a valid
        /// list of steps.
        /// </summary>
        private void BuildStepLabels()
        {
            this.SuspendLayout();

            // Remove the old labels.
            this.RemoveOldLabels();
            int y = 0;
            int width = 5;
            int height = this.Height - this.colorBarLabelGap - this.colorBarThickness;

            foreach ( string name in wizardSteps )
            {
                ReadOnlyTextBox lbl = new ReadOnlyTextBox();

                // Multi-row steps need fixed-size wrapping boxes. When every step is one word, the
                // boxes autosize on a single line.
                if ( maxRows > 1 )
                {
                    lbl.AutoSize = false;
                    lbl.Multiline = true;
                    lbl.WordWrap = true;
                }
                else
                {
                    lbl.AutoSize = true;
                    lbl.Multiline = false;
                    lbl.WordWrap = false;
                }

                lbl.TextAlign = HorizontalAlignment.Center;
                lbl.Name = "StepLabel" + y.ToString( System.Globalization.CultureInfo.InvariantCulture );
                lbl.Parent = this;
                // The width set here is replaced in LayoutControls. The height is what remains
                // under the bar, so 42 − 0 − 10 = 32.
                lbl.Size = new System.Drawing.Size( width, height );
                lbl.Text = name;

                lbl.BackColor = Control.DefaultBackColor;

                lbl.BorderStyle = BorderStyle.None;

                // Add the label to the list.
                this.stepLabels.Add( lbl );
                this.Controls.Add( lbl );

                // Apply the same tool tip to all labels, but it isn't an inheritable property. 
                string tt = toolTipSteps.GetToolTip( this );
                toolTipSteps.SetToolTip( lbl, tt );

                y++;
            }

            // Layout the controls with the static labels pertaining to this objects
            // data. This layout function can be called when the control is resized.
            LayoutControls();

            this.ResumeLayout( false );
            this.PerformLayout();
        }

        /// <summary>
        /// This just makes sure all old controls on the form have been removed.
        /// </summary>
        private void RemoveOldLabels()
        {
            // Not diposing these here since the garbage collector handles it when they go
            // out of scope.
            this.stepLabels.Clear();
            // This removes every child control, not only the step labels.
            this.Controls.Clear();
        }

        /// <summary>
        /// Set the font for the step lables. All labels must have the same font or the
        /// can't be aligned correctly. For this control the layout can't be done 
        /// dynamically because we need to apply the bold font as the current step changes.
        /// Font's can't be applied in the Paint event so we use another method and then 
        /// force a refresh to make it appear to be occurring dynamically as the object
        /// changes.
        /// </summary>
        private void UpdateSteps()
        {
            // First, set the "normal" font for all steps all the time
            foreach ( TextBox stepLabel in this.stepLabels )
            {
                stepLabel.Font = this.stepFont;
            }

            // step label full set check executed in the event the initializing steps failed
            if ( stepLabels.Count > 0 && currentStep < stepLabels.Count )
            {
                // The current step is checked against the label count, since the label count may
                // not match the steps.
                stepLabels[currentStep].Font = this.boldStepFont;
            }

            // Refresh repaints at once so the bar colours follow the new current step.
            this.Refresh();
        }

        /// <summary>
        /// This method defines the maximum width of the step text fields, and the
        /// gap between all fields.
        /// </summary>
        /// <param name="lblWidth"> The recommendeded label width</param>
        /// <param name="totalStepSpace"> The total amount of space required for the rendering the bar.</param>
        private void CalculateAvailableSpace( ref int lblWidth, ref int totalStepSpace )
        {
            // Get the step count.
            int count = this.wizardSteps.Count;

            // Just return if there are no labels.
            if ( count < 1 )
            {
                // With no steps, both ref arguments keep the caller's values, which are 0 in
                // LayoutControls.
                return;
            }

            // The minimum required size for the control at design time. Any resize size
            // will be this value minimum. The SIZE PROPERTY SHOULD NOT BE SET SINCE THE
            // OBJECTS SIZE DETERMINES THE LAYOUT OF THE REST OF THE UI.
            int minWidth = this.MinimumSize.Width;

            // Total control space minus the minimum width.
            int space = this.Width - minWidth;

            // The total amount of space for each steps.
            totalStepSpace = ( space / count ) - this.interStepGap;
            // Set a maximum range
            totalStepSpace = totalStepSpace > this.MaxStepWidth ? this.MaxStepWidth : totalStepSpace;

            lblWidth = totalStepSpace;
        }

        /// <summary>
        /// This method is called when the object transitions or changes size.
        /// </summary>
        private void LayoutControls()
        {
            int lblWidth = 0;
            int step = 0;

            // The label width and the horizontal advance come out as the same value.
            this.CalculateAvailableSpace( ref lblWidth, ref step );

            // Now set the page layout.
            this.SuspendLayout();
            // Getting a Graphics from Handle creates the window handle if it does not exist yet.
            // It is disposed after the loops.
            Graphics g = Graphics.FromHwnd( this.Handle );

            // First, make all step label boxes the same width
            // Then, adjust the font down (if necessary) so that the longest step will fit in one row
            // Finally, the step labels (grey boxes) are set into place
            //
            // Have to do this first pass so that all the step column widths are known,
            // so the location can be set (second pass)
            foreach ( ReadOnlyTextBox txtBox in this.stepLabels )
            {
                TextBox pTxtBox = (TextBox)txtBox;
                pTxtBox.Width = lblWidth;
            }

            int stepTextSpace = lblWidth - ( 2 * stepTextMargin );

            // The fitted fonts are only stored in stepFont and boldStepFont here. They reach the
            // labels when UpdateSteps runs.
            this.AdjustFontToFit( g, stepTextSpace );

            // Now set the location for each step label
            int stepXLoc = this.interStepGap;
            // Labels start directly below the colour bar.
            int stepYLoc = ( this.colorBarThickness + this.colorBarLabelGap );
            foreach ( ReadOnlyTextBox txtBox in this.stepLabels )
            {
                TextBox pTxtBox = (TextBox)txtBox;
                pTxtBox.Location = new System.Drawing.Point( stepXLoc, stepYLoc );
                // Labels advance by the column width plus the gap. With width 113 and gap 5, they
                // sit at x = 5, 123, 241 and so on.
                stepXLoc = stepXLoc + step + this.interStepGap;
            }
            g.Dispose();

            this.ResumeLayout( false );
        }

        /// <summary>
        /// A wizard control has a fixed width (columns) and we can't mess with the actual
        /// UI size at runtime, so need to adjust the size of the font down until 
        /// text fits correctly for each step
        /// </summary>
        private void AdjustFontToFit( Graphics g, int stepTextSpace )
        {
            SizeF stringSize;

            // Step 1: Get the current font size
            float tempFontSize = this.Font.Size;
            FontFamily tempFontFamily = this.Font.FontFamily;

            // Fitting starts again from the control's Font size each time, so the text can grow
            // back after the control widens.
            this.boldStepFont = new Font( tempFontFamily, tempFontSize, FontStyle.Bold );
            this.stepFont = new Font( tempFontFamily, tempFontSize, FontStyle.Regular );

            // Step 2: Adjust the font down
            do
            {
                // The bold font is measured because the current step is drawn bold and must still
                // fit.
                stringSize = TextRenderer.MeasureText(
                    g, longestStepText, this.boldStepFont, this.Size, textFormatFlags );
                if ( stringSize.Width > stepTextSpace && tempFontSize > 0.25f )
                {
                    // The size drops 0.25 pt per try, for example 8.25 → 8.0 → 7.75, until the
                    // bold longest word is no wider than stepTextSpace or the size is 0.25 pt.
                    const float step = 0.25f;
                    tempFontSize -= step;

                    this.boldStepFont = new Font( tempFontFamily, tempFontSize, FontStyle.Bold );
                    this.stepFont = new Font( tempFontFamily, tempFontSize, FontStyle.Regular );
                }
            } while ( stringSize.Width > stepTextSpace && tempFontSize > 0.25f );
        }
        #endregion

        #region Events

        private void WizardStepControl_Paint( object sender, PaintEventArgs e )
        {
            int count = 0;
            System.Drawing.Color rowColor;
            foreach ( ReadOnlyTextBox lbl in this.stepLabels )
            {
                // Steps default to grey, those before currentStep turn green and the current step
                // turns yellow.
                rowColor = nextStepsColor;

                if ( count < currentStep )
                {
                    rowColor = previousStepsColor;
                }
                else if ( count == currentStep )
                {
                    rowColor = currentStepColor;
                }

                int yPos = 0; // Always pin to top
                // The bar is inset by colorBarMargin on each side. A label at x 5 with width 113
                // gets a bar from 7 to 116, which leaves space between neighbouring bars.
                int xPos = lbl.Location.X + this.colorBarMargin;
                Point start = new Point( xPos, yPos );
                Point end = new Point( lbl.Location.X + lbl.Width - this.colorBarMargin, yPos );
                Pen pen = new Pen( rowColor, this.colorBarThickness );
                e.Graphics.DrawLine( pen, start, end );

                count++;
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipSteps = new System.Windows.Forms.ToolTip( this.components );
            this.SuspendLayout();
            // 
            // toolTipSteps
            // 
            this.toolTipSteps.ShowAlways = true;
            // 
            // WizardStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "WizardStepControl";
            this.Size = new System.Drawing.Size( 592, 57 );
            this.Paint += new System.Windows.Forms.PaintEventHandler( this.WizardStepControl_Paint );
            this.ResumeLayout( false );
        }

        #endregion
    }
}
