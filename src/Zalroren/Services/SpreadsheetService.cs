/*
 * Holds ConflictItemInfo, a record with no behaviour that pairs an existing item's and an incoming
 * item's summary, child count and details, tagged with a TransferLevel, an item name and a target
 * parent name.
 */
using Zalroren.Models;
using ClosedXML.Excel;

namespace Zalroren.Services
{
    public class ConflictItemInfo
    {
        public TransferLevel Level { get; set; }
        public string ItemName { get; set; } = aua.ben.BG();
        public string TargetParentName { get; set; } = aua.ben.BG();

        public string ExistingSummary { get; set; } = aua.ben.BG();
        public int ExistingChildCount { get; set; }
        /// <summary>
        /// Unlike the summaries, both Details properties start null.
        /// </summary>
        public string ExistingDetails { get; set; }

        public string IncomingSummary { get; set; } = aua.ben.BG();
        public int IncomingChildCount { get; set; }
        public string IncomingDetails { get; set; }
    }
}
