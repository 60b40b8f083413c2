/*
 * Holds the settings for producing meeting minutes: whether they are on, how items are grouped,
 * whether photos are included, the header text fields, an optional logo path and the attendee
 * list. Text fields start from localized defaults.
 */
using Zalroren.Localization;
using System;
using System.Collections.Generic;
namespace Zalroren.Models
{
    public class MeetingMinutesOptions
    {
        public bool Enabled { get; set; } = false;
        public MeetingGroupMode GroupBy { get; set; }
        public bool IncludePhotos { get; set; } = true;
        public string ProjectName { get; set; } = Strings.MeetingMinutesDefault;
        public string MeetingType { get; set; } = Strings.MeetingMinutesDefault;
        public string MeetingNumber { get; set; } = Strings.MeetingMinutesDefault;
        public string FormCode { get; set; } = Strings.WF57_1005;
        public string Revision { get; set; } = Strings.RevisionZero;
        /// <summary>
        /// Date and time are captured as text when the instance is constructed, not when the
        /// minutes are produced.
        /// </summary>
        public string MeetingDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");
        public string MeetingTime { get; set; } = DateTime.Now.ToString("HH:mm");
        public string Location { get; set; } = Strings.MeetingMinutesDefault;
        public string? CustomLogoPath { get; set; } = null;
        public List<AttendeeItem> Attendees { get; set; } = new List<AttendeeItem>();
    }
}
