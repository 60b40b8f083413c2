using Zalroren.Services;

namespace Zalroren
{
    /// <summary>Menu and tool strip colours of the current theme.</summary>
    public class ZalrorenColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Each colour is read from ThemeManager whenever the renderer asks for it, so a theme
        /// switch takes effect on the next repaint without building a new table.
        /// </summary>
        public override Color ToolStripDropDownBackground => ThemeManager.Surface;
        public override Color MenuStripGradientBegin => ThemeManager.Surface;
        public override Color MenuStripGradientEnd => ThemeManager.Surface;
        public override Color ToolStripGradientBegin => ThemeManager.SurfaceAlt;
        public override Color ToolStripGradientMiddle => ThemeManager.SurfaceAlt;
        public override Color ToolStripGradientEnd => ThemeManager.SurfaceAlt;
        public override Color ImageMarginGradientBegin => ThemeManager.Surface;
        public override Color ImageMarginGradientMiddle => ThemeManager.Surface;
        public override Color ImageMarginGradientEnd => ThemeManager.Surface;
        /// <summary>
        /// The other selected and hover colours below return this value, so changing it here
        /// changes all of them.
        /// </summary>
        public override Color MenuItemSelected => ThemeManager.IsDark ? Color.FromArgb(62, 62, 66) : Color.FromArgb(215, 230, 245);
        /// <summary>
        /// Begin and end are the same colour, so the highlight is flat.
        /// </summary>
        public override Color MenuItemSelectedGradientBegin => MenuItemSelected;
        public override Color MenuItemSelectedGradientEnd => MenuItemSelected;
        public override Color MenuItemPressedGradientBegin => ThemeManager.SurfaceAlt;
        public override Color MenuItemPressedGradientEnd => ThemeManager.SurfaceAlt;
        public override Color MenuItemBorder => ThemeManager.Primary;
        public override Color MenuBorder => ThemeManager.Border;
        public override Color ButtonSelectedHighlight => MenuItemSelected;
        public override Color ButtonSelectedGradientBegin => MenuItemSelected;
        public override Color ButtonSelectedGradientEnd => MenuItemSelected;
        public override Color ButtonPressedGradientBegin => ThemeManager.Primary;
        public override Color ButtonPressedGradientEnd => ThemeManager.Primary;
        public override Color SeparatorDark => ThemeManager.Border;
        public override Color SeparatorLight => ThemeManager.Border;
        public override Color ToolStripBorder => ThemeManager.Border;
    }

    /// <summary>Tool strip renderer over <see cref="ZalrorenColorTable"/>, with the theme's text colour.</summary>
    public class DarkToolStripRenderer : ToolStripProfessionalRenderer
    {
        public DarkToolStripRenderer() : base(new ZalrorenColorTable())
        {
            // Keeps square corners on tool strips.
            RoundedEdges = false;
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Set before calling the base so the base draws the text in this colour. Disabled
            // items get the muted colour.
            e.TextColor = e.Item.Enabled ? ThemeManager.Text : ThemeManager.TextMuted;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Arrows always use the normal text colour, even on disabled items.
            e.ArrowColor = ThemeManager.Text;
            base.OnRenderArrow(e);
        }
    }
}

namespace Zalroren.Controls
{
    /// <summary>
    /// Adds nothing, so it draws exactly like DarkToolStripRenderer.
    /// </summary>
    public class ThemedToolStripRenderer : DarkToolStripRenderer
    {
    }
}
