/*
 * Holds checklist template data: a work type carries its category, code, name, standard and item
 * list, and each item builds its own display title.
 */
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Zalroren.Services
{
    public class ChecklistItemTemplate
    {
        public string Code { get; set; } = "";
        public string Title { get; set; } = "";
        public string Tolerance { get; set; } = "";
        public bool IsHeader { get; set; }

        public string DisplayTitle
        {
            get
            {
                // Whitespace-only codes count as absent, so Code "A1" and Title "Rebar" give "A1 -
                // Rebar", while Code " " gives "Rebar".
                if (!string.IsNullOrWhiteSpace(Code))
                    return Code + " - " + Title;

                return Title;
            }
        }
    }

    public class ChecklistWorkTypeTemplate
    {
        public string Category { get; set; } = "";
        public string WorkTypeCode { get; set; } = "";
        public string WorkTypeName { get; set; } = "";
        public string Standard { get; set; } = "";

        public List<ChecklistItemTemplate> Items { get; set; }
            = new List<ChecklistItemTemplate>();

        /// <summary>
        /// Full-width parentheses are used, and an empty Standard still leaves "（）".
        /// </summary>
        public string MenuTitle => WorkTypeName + "（" + Standard + "）";
    }
}
