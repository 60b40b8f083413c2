/*
 * Data classes for a reusable zone template: category, name, pin name, colour and an ordered list
 * of task templates. ZoneTemplate.Clone gives the copy a fresh Id and clones each task, so edits
 * to the copy's list or tasks leave the original unchanged.
 */
using V = aua.ben;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalroren.Services
{
    public class ZoneTaskTemplate
    {
        public string Title { get; set; } = V.BG();
        public string WorkType { get; set; } = V.BG();
        public int DurationDays { get; set; } = 1;
        /// <summary>
        /// Clone copies this number unchanged, and ZoneTemplate.Clone keeps task order, so any
        /// position it holds in Tasks refers to the same task in the copy.
        /// </summary>
        public int? PredecessorIndex { get; set; }
        public string Notes { get; set; } = V.BG();

        public ZoneTaskTemplate Clone()
        {
            return new ZoneTaskTemplate
            {
                Title = this.Title,
                WorkType = this.WorkType,
                DurationDays = this.DurationDays,
                PredecessorIndex = this.PredecessorIndex,
                Notes = this.Notes
            };
        }
    }

    public class ZoneTemplate
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Category { get; set; } = V.Fu();
        public string Name { get; set; } = V.BG();
        public string DefaultPinName { get; set; } = V.BG();
        public string HexColor { get; set; } = V.rH();
        public List<ZoneTaskTemplate> Tasks { get; set; } = new();

        public ZoneTemplate Clone()
        {
            return new ZoneTemplate
            {
                Id = Guid.NewGuid(),
                Category = this.Category,
                Name = this.Name,
                DefaultPinName = this.DefaultPinName,
                HexColor = this.HexColor,
                Tasks = this.Tasks.Select(t => t.Clone()).ToList()
            };
        }
    }
}
