using System.Drawing;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// One piece of text on the summary page, with the font style it is shown in.
    /// </summary>
    internal class SummarizableEntry
    {
        #region Constructors

        /// <summary>
        /// An entry shown in the regular style.
        /// </summary>
        internal SummarizableEntry(string text)
            : this(text, FontStyle.Regular)
        {
        }

        internal SummarizableEntry(string text, FontStyle style)
        {
            EntryText = text;
            EntryFontStyle = style;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The text, with its own indent and line break.
        /// </summary>
        internal string EntryText { get; set; }

        /// <summary>
        /// Bold for headings, regular for settings.
        /// </summary>
        internal FontStyle EntryFontStyle { get; set; }

        #endregion
    }
}
