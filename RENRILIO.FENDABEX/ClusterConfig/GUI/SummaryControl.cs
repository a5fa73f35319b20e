/*
 * Shows a read-only text summary built from registered ISummarizable items. Callers register items
 * with AddSummarizableItem or AddSummarizableItems, then call Summarize. Summarize empties the
 * box, appends each item's entries in the order they were registered, and applies each entry's
 * font style by finding and selecting its text. ClearSummary empties only the list, so the
 * displayed text stays until the next Summarize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    // Used to display a summary of a setting
    internal partial class SummaryControl : UserControl
    {
        /// <summary>
        /// Declared as a non-generic IList, so AddSummarizableItems casts each element to
        /// ISummarizable inside foreach, and an element of another type throws
        /// InvalidCastException.
        /// </summary>
        private IList summarizableItemList = new List<ISummarizable>();

        internal SummaryControl()
        {
            InitializeComponent();
        }

        #region Internal Properties

        // The text displayed at the top of the summary
        internal string SummaryLabelText
        {

            get
            {
                return this.labelSummary.Text;
            }

            set
            {
                this.labelSummary.Text = value;
            }
        }

        internal string SummaryInfoText
        {

            get
            {
                return this.summaryRichTextBox.Text;
            }
        }

        /// <summary>
        /// The tooltip is set on the rich text box as well as the control, because the box covers
        /// most of the control's area.
        /// </summary>
        internal string ToolTip
        {
            get
            {
                return this.toolTipSummary.GetToolTip(this);
            }

            set
            {
                this.toolTipSummary.SetToolTip(this, value);

                // Enable tooltip on the text box as well
                this.toolTipSummary.SetToolTip(this.summaryRichTextBox, value);

            }
        }
        #endregion



        internal void ClearSummary()
        {
            this.summarizableItemList.Clear();
        }

        internal void AddSummarizableItem(ISummarizable summarizableItem)
        {
            // A null item is silently ignored.
            if (summarizableItem != null)
            {
                this.summarizableItemList.Add(summarizableItem);
            }
        }

        internal void AddSummarizableItems(IList summarizableItems)
        {
            if (summarizableItems != null)
            {
                foreach (ISummarizable summarizableItem in summarizableItems)
                {
                    this.summarizableItemList.Add(summarizableItem);
                }
            }
        }

        // Pop the summary info for the text box
        internal void Summarize()
        {
            IList<SummarizableEntry> summaryInfoList = null;
            this.summaryRichTextBox.Clear();

            foreach (ISummarizable summarizableItem in this.summarizableItemList)
            {
                summaryInfoList = summarizableItem.GetSummaryInfo();

                if (summaryInfoList != null)
                {
                    foreach (SummarizableEntry summaryInfo in summaryInfoList)
                    {
                        // Add the message to the bottom
                        this.summaryRichTextBox.AppendText(summaryInfo.EntryText);
                        // An entry that is only a newline acts as a separator, so it gets no
                        // styling.
                        if (summaryInfo.EntryText == Environment.NewLine)
                            continue;

                        string entryTitle = summaryInfo.EntryText;

                        int idx;
                        // Only the first line of a multi-line entry is searched for. For "Host:
                        // a\r\nPort: 1", the search text is "Host: a". A newline at index 0 fails
                        // the > 0 test, so the full text is searched.
                        if ((idx = summaryInfo.EntryText.IndexOf(Environment.NewLine)) > 0)
                        {
                            entryTitle = summaryInfo.EntryText.Remove(idx);
                        }

                        // The search runs backwards from the end, so it finds the entry just
                        // appended even when earlier text contains the same words; -1 leaves the
                        // entry unstyled.
                        int index = this.summaryRichTextBox.Find(entryTitle, RichTextBoxFinds.Reverse);
                        if (index == -1)
                            continue;

                        int stringLenghth = summaryInfo.EntryText.Length;

                        // The selection starts at the found position and spans the whole entry, so
                        // every line of a multi-line entry gets the style.
                        this.summaryRichTextBox.Select(index, stringLenghth);

                        this.summaryRichTextBox.SelectionFont = new Font(this.summaryRichTextBox.Font, summaryInfo.EntryFontStyle);
                    }
                }
            }

            // Appending leaves the caret at the end of the text, so the caret is moved back to the
            // start.
            ScrollToTop();

        }

        // Put the cursor on top so that we can see at the beginning of the message
        private void ScrollToTop()
        {
            this.summaryRichTextBox.Select(0, 0);
            this.summaryRichTextBox.ScrollToCaret();
            
        }
    }
}
