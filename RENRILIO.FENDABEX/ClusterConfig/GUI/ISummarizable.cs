using System.Collections.Generic;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    /// <summary>
    /// Something that writes lines to the summary page, such as a wizard page listing the
    /// settings it collected.
    /// </summary>
    internal interface ISummarizable
    {
        /// <summary>
        /// The lines to show, in order; null adds nothing to the summary.
        /// </summary>
        IList<SummarizableEntry> GetSummaryInfo();
    }
}
