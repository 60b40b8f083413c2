using Zalroren.Controls;
using Zalroren.Models;

namespace Zalroren.Forms;

// The closure classes under their obfuscated member names: MainForm.MenuHandlers.cs fills ZoomPresetHandler (dbc, dbd, A),
// LinkedPinSelection (dbe, A, a) and LinkedChildFilter (dbf, A); FormActions' code (MainForm.PinHandlers.cs)
// calls the handler class's host dba; the settings dialog's closure azb (MainForm.DialogHandlers.cs)
// reads the dialog's controls, which MainForm.SettingsDialog.cs keeps in the window's fields.
public partial class MainForm
{
    private sealed partial class UiHandlers
    {
        /// <summary>
        /// Returns the same Host instance, so callers using dba or Host reach one window.
        /// </summary>
        internal MainForm dba => Host;
    }

    private sealed partial class ZoomPresetHandler
    {
        /// <summary>
        /// Holds no state of its own: reads and writes go straight to ZoomLevel, and dbd likewise
        /// to Actions.
        /// </summary>
        public float dbc { get => ZoomLevel; set => ZoomLevel = value; }
        public UiHandlers dbd { get => Actions; set => Actions = value; }
        internal void A(object sender, EventArgs e) => OnClick(sender, e);
    }

    private sealed partial class LinkedPinSelection
    {
        /// <summary>
        /// Forwards to SourcePin, so setting either name changes the one value.
        /// </summary>
        public Pin? dbe { get => SourcePin; set => SourcePin = value; }
        internal bool A(Pin pin) => IsLinkTarget(pin);
        internal bool a(Pin pin) => IsSamePin(pin);
    }

    private sealed partial class LinkedChildFilter
    {
        public Pin? dbf { get => MasterPin; set => MasterPin = value; }
        internal bool A(Pin pin) => IsLinkedChild(pin);
    }

    private sealed partial class azb
    {
        public Form ddp = null!;
        public MainForm ddz = null!;
        /// <summary>
        /// Each getter dereferences ddz on every call. They need ddz assigned and the dialog's
        /// controls already created; the ! operator only silences the nullable warning.
        /// </summary>
        public ComboBox dea => ddz.cmbLanguage!;
        public ComboBox deb => ddz.cmbTheme!;
        /// <summary>
        /// Writes land in the window's field, so the pending colour outlives this object.
        /// </summary>
        public string ddr { get => ddz._pendingPlanCanvasBg; set => ddz._pendingPlanCanvasBg = value; }
        public PictureBox? dds => ddz._calloutPreview;
        public TextBox ddt => ddz.txtFontScale!;
        public TrackBar ddu => ddz.trkFontScale!;
        public TextBox ddv => ddz.txtOpacity!;
        public TrackBar ddw => ddz.trkOpacity!;
        public TextBox ddx => ddz.txtMaxTasks!;
        public TrackBar ddy => ddz.trkMaxTasks!;
        internal void A(string color) => ddz.UpdateBgSwatchSelection(color);

        // Labels of the reset and language handlers, which this dialog's layout does not have.
        public Control? dec, ded, dee, def, deg, deh, dei, dej, dek, del, dem, den, deo, dep, deq, der;
    }
}

/// <summary>Drawing state of a badge over a tool-strip item (MainForm.DrawBadge).</summary>
internal static class VellazaContextOverlayService
{
    /// <summary>
    /// This is a struct, so a copy holds the same object references, but assigning a field on the
    /// copy does not change the original.
    /// </summary>
    internal struct State
    {
        public Graphics Graphics;
        public Font Font;
        public Brush Text;
        public Pen Border;
        public Brush Background;
        public StringFormat Format;
    }
}
