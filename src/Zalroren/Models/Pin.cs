/*
 * Models a marker on a plan that carries photos, tasks, shape and callout geometry, per-plan
 * markups and column visibility settings. The top-level RelX, RelY, shape and callout fields hold
 * a single legacy position. GetPlanMarkup and EnsurePlanMarkup can seed the first PlanMarkups
 * entry from that position, and SyncLegacyMarkupFromPlan copies a placed entry back into it.
 * EnsurePhotosInitialized turns an older lone ZoneImagePath into a photo and keeps ZoneImagePath
 * equal to the avatar photo's path.
 */
using Zalroren.Localization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Zalroren.Models
{
    public class Pin
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = Strings.PinDefaultName;
        public string? Code { get; set; }
        /// <summary>
        /// A negative value means not placed: every placement check here requires both RelX and
        /// RelY to be at least 0.
        /// </summary>
        public float RelX { get; set; } = -1f;
        public float RelY { get; set; } = -1f;
        public string HexColor { get; set; } = "#0078D4";
        
        /// <summary>
        /// Mirrors the avatar photo's path through SyncZoneImagePath; when Photos is empty it is
        /// the source migrated into the first photo.
        /// </summary>
        public string ZoneImagePath { get; set; } = "";
        
        public List<ZonePhoto> Photos { get; set; } = new List<ZonePhoto>();

        /// <summary>
        /// Example: Photos empty, ZoneImagePath set and ZoneZoom 0.01 gives one avatar photo with
        /// Zoom 1.0, because only zooms above 0.05 are kept.
        /// </summary>
        public void EnsurePhotosInitialized()
        {
            if (Photos == null) Photos = new List<ZonePhoto>();
            if (Photos.Count == 0 && !string.IsNullOrEmpty(ZoneImagePath))
            {
                Photos.Add(new ZonePhoto
                {
                    Id = Guid.NewGuid(),
                    ImagePath = ZoneImagePath,
                    Name = Strings.PinDefaultPhotoOriginal,
                    IsAvatar = true,
                    Zoom = ZoneZoom > 0.05f ? ZoneZoom : 1.0f,
                    PanX = ZonePanX,
                    PanY = ZonePanY
                });
            }
            // Guarantees at least one avatar; if several photos are flagged they stay flagged and
            // lookups take the first.
            if (Photos.Count > 0 && !Photos.Any(f => f.IsAvatar))
            {
                Photos[0].IsAvatar = true;
            }
            SyncZoneImagePath();
        }

        /// <summary>
        /// Returns null when Photos is still empty after initialization, that is when there is no
        /// ZoneImagePath either.
        /// </summary>
        public ZonePhoto GetAvatarPhoto()
        {
            EnsurePhotosInitialized();
            return Photos.FirstOrDefault(f => f.IsAvatar) ?? Photos.FirstOrDefault();
        }

        /// <summary>
        /// Falls back to the first photo, and to an empty string when Photos is null or empty.
        /// </summary>
        public void SyncZoneImagePath()
        {
            var avatar = Photos?.FirstOrDefault(f => f.IsAvatar) ?? Photos?.FirstOrDefault();
            ZoneImagePath = avatar?.ImagePath ?? "";
        }
        public List<TaskItem> Tasks { get; set; } = new List<TaskItem>();
        public Guid? LinkedPinId { get; set; } = null;
        public bool IsLinked => LinkedPinId.HasValue;
        /// <summary>
        /// A pin counts as a zone exactly when it has no LinkedPinId.
        /// </summary>
        public bool IsZone => !IsLinked;
        public Guid? KeyplanPlanId { get; set; } = null;
        public bool KeyplanHasPin { get; set; } = false;
        public bool IsNote { get; set; } = false;
        public string NoteContent { get; set; } = "";
        public string? NoteBgColor { get; set; } = null;
        public string? NoteTextColor { get; set; } = null;

        /// <summary>
        /// Applies only to notes: the first task mirrors NoteContent on every call, and its title
        /// is reset only when blank.
        /// </summary>
        public void EnsureNoteTask()
        {
            if (!IsNote) return;
            Tasks ??= new List<TaskItem>();
            if (Tasks.Count == 0)
            {
                Tasks.Add(new TaskItem
                {
                    Title = Strings.PinDefaultNoteTitle,
                    Notes = NoteContent ?? "",
                    OrderIndex = 1,
                    HexColor = HexColor
                });
            }
            else
            {
                var task = Tasks[0];
                if (string.IsNullOrWhiteSpace(task.Title))
                    task.Title = Strings.PinDefaultNoteTitle;
                task.Notes = NoteContent ?? "";
            }
        }

        // New shape fields
        public PinShapeType ShapeType { get; set; }
        public float RelWidth { get; set; }
        public float RelHeight { get; set; }
        /// <summary>
        /// Copied into a new list whenever it moves between the pin and a markup, so the two never
        /// share one list.
        /// </summary>
        public List<PointF> RelPoints { get; set; } = new List<PointF>();

        public float CalloutOffsetX { get; set; } = 45f;
        public float CalloutOffsetY { get; set; } = -45f;
        public float CalloutWidth { get; set; } = 0f;
        public float CalloutHeight { get; set; }
        public bool HideCallout { get; set; } = false;
        // Text style of the callout's lines (pin context menu)
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public List<PinPlanMarkup> PlanMarkups { get; set; } = new List<PinPlanMarkup>();

        /// <summary>
        /// Returns the stored entry for the plan, or seeds a stored one from the legacy fields, or
        /// returns an unplaced entry that is not added, so edits to that last one are lost.
        /// </summary>
        public PinPlanMarkup? GetPlanMarkup(Guid planId, bool isAvatar = false)
        {
            if (PlanMarkups == null) PlanMarkups = new List<PinPlanMarkup>();
            var entry = PlanMarkups.FirstOrDefault(c => c.PlanId == planId);
            if (entry != null) return entry;

            // Seeding happens only for the first entry. Example: with RelX 0.3 and RelY 0.6 and no
            // entries, plan A gets a stored copy at 0.3 and 0.6. A later call for plan B finds
            // Count 1 and gets an unplaced entry.
            if (isAvatar && RelX >= 0 && RelY >= 0 && PlanMarkups.Count == 0)
            {
                var newEntry = new PinPlanMarkup
                {
                    PlanId = planId,
                    RelX = RelX,
                    RelY = RelY,
                    ShapeType = ShapeType,
                    RelWidth = RelWidth,
                    RelHeight = RelHeight,
                    RelPoints = RelPoints != null ? new List<PointF>(RelPoints) : new List<PointF>(),
                    CalloutOffsetX = CalloutOffsetX,
                    CalloutOffsetY = CalloutOffsetY,
                    CalloutWidth = CalloutWidth,
                    CalloutHeight = CalloutHeight,
                    HideCallout = HideCallout,
                    NoteBgColor = NoteBgColor,
                    NoteTextColor = NoteTextColor
                };
                PlanMarkups.Add(newEntry);
                return newEntry;
            }

            return new PinPlanMarkup { PlanId = planId, RelX = -1, RelY = -1, HideCallout = HideCallout, NoteBgColor = NoteBgColor, NoteTextColor = NoteTextColor };
        }

        /// <summary>
        /// Same lookup and seeding as GetPlanMarkup, but the unplaced fallback is also added, so
        /// the result is always held in PlanMarkups.
        /// </summary>
        public PinPlanMarkup EnsurePlanMarkup(Guid planId, bool isAvatar = false)
        {
            if (PlanMarkups == null) PlanMarkups = new List<PinPlanMarkup>();
            var entry = PlanMarkups.FirstOrDefault(c => c.PlanId == planId);
            if (entry != null) return entry;

            if (isAvatar && RelX >= 0 && RelY >= 0 && PlanMarkups.Count == 0)
            {
                var newEntry = new PinPlanMarkup
                {
                    PlanId = planId,
                    RelX = RelX,
                    RelY = RelY,
                    ShapeType = ShapeType,
                    RelWidth = RelWidth,
                    RelHeight = RelHeight,
                    RelPoints = RelPoints != null ? new List<PointF>(RelPoints) : new List<PointF>(),
                    CalloutOffsetX = CalloutOffsetX,
                    CalloutOffsetY = CalloutOffsetY,
                    CalloutWidth = CalloutWidth,
                    CalloutHeight = CalloutHeight,
                    HideCallout = HideCallout,
                    NoteBgColor = NoteBgColor,
                    NoteTextColor = NoteTextColor
                };
                PlanMarkups.Add(newEntry);
                return newEntry;
            }

            var created = new PinPlanMarkup { PlanId = planId, RelX = -1, RelY = -1, HideCallout = HideCallout, NoteBgColor = NoteBgColor, NoteTextColor = NoteTextColor };
            PlanMarkups.Add(created);
            return created;
        }

        /// <summary>
        /// Only a placed entry is copied back; a missing or unplaced entry leaves the legacy fields
        /// untouched.
        /// </summary>
        public void SyncLegacyMarkupFromPlan(Guid planId)
        {
            var entry = PlanMarkups?.FirstOrDefault(c => c.PlanId == planId);
            if (entry != null && entry.RelX >= 0 && entry.RelY >= 0)
            {
                RelX = entry.RelX;
                RelY = entry.RelY;
                ShapeType = entry.ShapeType;
                RelWidth = entry.RelWidth;
                RelHeight = entry.RelHeight;
                RelPoints = entry.RelPoints != null ? new List<PointF>(entry.RelPoints) : new List<PointF>();
                CalloutOffsetX = entry.CalloutOffsetX;
                CalloutOffsetY = entry.CalloutOffsetY;
                CalloutWidth = entry.CalloutWidth;
                CalloutHeight = entry.CalloutHeight;
                HideCallout = entry.HideCallout;
                NoteBgColor = entry.NoteBgColor;
                NoteTextColor = entry.NoteTextColor;
            }
        }

        /// <summary>
        /// Looks up the stored entry only, without seeding or creating one; returns null when there
        /// is none.
        /// </summary>
        public PinPlanMarkup? GetExistingPlanMarkup(Guid planId)
        {
            return PlanMarkups?.FirstOrDefault(c => c.PlanId == planId);
        }

        /// <summary>
        /// An existing entry decides the result alone. Otherwise the legacy position counts only
        /// when isAvatar is set and no entries exist, so once any plan has an entry, other plans
        /// without one report false.
        /// </summary>
        public bool HasPinOnPlan(Guid planId, bool isAvatar = false)
        {
            if (PlanMarkups != null)
            {
                var entry = PlanMarkups.FirstOrDefault(c => c.PlanId == planId);
                if (entry != null)
                {
                    return entry.RelX >= 0 && entry.RelY >= 0;
                }
            }
            if (isAvatar && RelX >= 0 && RelY >= 0)
            {
                if (PlanMarkups == null || PlanMarkups.Count == 0)
                {
                    return true; // legacy (single marker case)
                }
            }
            return false;
        }

        public bool IsPinnedOnPlan(Guid planId, bool isAvatar = false) => HasPinOnPlan(planId, isAvatar);

        // Zoom / Pan state
        public float ZoneZoom { get; set; } = 1.0f;
        public float ZonePanX { get; set; } = 0f;
        public float ZonePanY { get; set; } = 0f;

        // Column naming & visibility
        public Dictionary<string, string> ColumnHeaders { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Null means the defaults below apply; once a list is set, only it is consulted, so an
        /// empty list hides nothing.
        /// </summary>
        public List<string> HiddenColumns { get; set; } = null!;
        public static readonly string[] DefaultHiddenColumnNames =
            {Strings.WF57_1005, Strings.TaskColActualStart, Strings.TaskColActualEnd, Strings.TaskColAssignee, Strings.HeaderNoTask, Strings.ColNoSuit, Strings.ColCoordination, Strings.ColDecision, Strings.ColInformation, Strings.ColPhotos, Strings.TaskColNotes};

        public bool IsColumnHidden(string colName)
        {
            if (HiddenColumns == null) return Array.IndexOf(DefaultHiddenColumnNames, colName) >= 0;
            return HiddenColumns.Contains(colName);
        }

        /// <summary>
        /// The int cast drops the fraction: progress values 50 and 75 average 62.5 and give 62.
        /// With no tasks the result is 0.
        /// </summary>
        public int AverageProgress => Tasks != null && Tasks.Count > 0
            ? (int)Tasks.Average(f => f.Progress)
            : 0;

        /// <summary>
        /// Each task's effective start is computed against the whole task list; tasks without one
        /// are skipped, and the result is null if none remain.
        /// </summary>
        public DateTime? GetMinStartDate()
        {
            if (Tasks == null || Tasks.Count == 0) return null;
            var all = Tasks.Select(f => f.GetEffectiveStartDate(Tasks)).Where(f => f.HasValue).Select(f => f.Value).ToList();
            return all.Count > 0 ? all.Min() : (DateTime?)null;
        }

        /// <summary>
        /// Mirrors GetMinStartDate using effective end dates and the latest value.
        /// </summary>
        public DateTime? GetMaxEndDate()
        {
            if (Tasks == null || Tasks.Count == 0) return null;
            var all = Tasks.Select(f => f.GetEffectiveEndDate(Tasks)).Where(f => f.HasValue).Select(f => f.Value).ToList();
            return all.Count > 0 ? all.Max() : (DateTime?)null;
        }
    }
}
