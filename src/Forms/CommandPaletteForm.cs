/*
 * Describes one command palette entry: an id, an icon, a bilingual title and category, an optional
 * shortcut and the action to run.
 */
using Zalroren.Services;
using Zalroren.Models;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalroren.Forms
{
    public class CommandItem
    {
        public string Id { get; set; } = "";
        public string Icon { get; set; } = "⚡";
        public string TitleVi { get; set; } = "";
        public string TitleEn { get; set; } = "";
        public string CategoryVi { get; set; } = "⚙️ Hệ thống";
        public string CategoryEn { get; set; } = "⚙️ System";
        public string Shortcut { get; set; } = "";
        /// <summary>
        /// Defaults to a no-op, so invoking an entry that was never given an action does nothing
        /// instead of failing.
        /// </summary>
        public Action Action { get; set; } = () => { };
        public string DisplayTitle => LocalizationService.IsEnglish ? TitleEn : TitleVi;
        public string DisplayCategory => LocalizationService.IsEnglish ? CategoryEn : CategoryVi;
        /// <summary>
        /// List controls show DisplayTitle, picked by the current language at each call.
        /// </summary>
        public override string ToString() => DisplayTitle;
    }
}
