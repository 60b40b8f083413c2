/*
 * Turns a command name into a quick-access toolbar button, and tracks the Alt key to open and
 * close a menu state. CreateQuickAccessButton matches the lowercased name against a fixed sequence
 * of keys and builds a text-only ToolStripButton. Its tooltip is chosen by
 * LocalizationService.IsEnglish and ends with a shortcut hint, and the command's handler is stored
 * as an Action in Tag. The save, undo and redo buttons are also kept in fields, and undo and redo
 * start enabled only when projectService reports they can run. The key and mouse overrides share
 * _isMenuAccelActive and _gMenuOpen: an Alt release flips the menu flag, any mouse press clears
 * it, and both then request a repaint of menuStrip.
 */
using aua;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// Main application window with toolbar, sidebar, and diagram canvas.
/// </summary>
public partial class MainForm : Form
{
    // Creates a quick access toolbar button for the given command name; the index selects the shortcut hint
    private ToolStripButton? CreateQuickAccessButton(string commandName, int index)
        {
            // Positions 0 to 8 get a hint built around the one-based number, so index 0 shows 1
            // and index 8 shows 9; index 9 and above all get the same fixed hint with no number in
            // it.
            var shortcutHint = index >= 9 ? ben.BG() : ben.aeO() + (index + 1) + ben.aU();
            ToolStripButton? button = null;
            // The lowercased name is tested against each case guard in order and the first equal
            // key wins; a name matching none leaves button null, so the method returns null.
            var commandKey = commandName.ToLowerInvariant();
            switch (commandKey)
            {
                // Each case follows one pattern: label text, no image, a click handler, a tooltip
                // picked once by IsEnglish at creation time, and an Action in Tag. Because the
                // tooltip string is built here, it does not follow a later language change by
                // itself.
                case var _ when commandKey == ben.aeD():
                    button = new ToolStripButton(ben.aBV(), null, c)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aBU() : ben.aBt()) + shortcutHint,
                        Tag = new Action(Bk)
                    };
                    // Writing the new button to _saveButton replaces any earlier reference, so
                    // calling this again for the same command points the field at the newest
                    // button.
                    _saveButton = button;
                    break;
                case var _ when commandKey == ben.aed():
                    // With no projectService the null-conditional yields null and the button
                    // starts disabled; otherwise Enabled copies CanUndo as it is at this moment
                    // only, and the button is then kept in _undoButton.
                    button = new ToolStripButton(ben.aew(), null, D)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.abq() : ben.abQ()) + shortcutHint,
                        Tag = new Action(BL),
                        Enabled = projectService?.UndoRedo.CanUndo ?? false
                    };
                    _undoButton = button;
                    break;
                case var _ when commandKey == ben.aeE():
                    // Follows the undo rule using CanRedo: disabled when projectService is null,
                    // otherwise taken from its state at creation, then kept in _redoButton.
                    button = new ToolStripButton(ben.aeX(), null, d)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.abs() : ben.abS()) + shortcutHint,
                        Tag = new Action(Bl),
                        Enabled = projectService?.UndoRedo.CanRedo ?? false
                    };
                    _redoButton = button;
                    break;
                case var _ when commandKey == ben.aep():
                    button = new ToolStripButton(ben.aCh(), null, E) { ToolTipText = (LocalizationService.IsEnglish ? ben.Oc() : ben.OC()) + shortcutHint, Tag = new Action(BM) };
                    break;
                case var _ when commandKey == ben.aeo():
                    button = new ToolStripButton(ben.aCk(), null, e)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aeY() : ben.aex()) + shortcutHint,
                        Tag = new Action(Bm)
                    };
                    break;
                case var _ when commandKey == ben.aeQ():
                    button = new ToolStripButton(ben.aey(), null, F)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aeZ() : ben.aBW()) + shortcutHint,
                        Tag = new Action(BN)
                    };
                    break;
                case var _ when commandKey == ben.aeR():
                    button = new ToolStripButton(ben.aCo(), null, f)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aCp() : ben.aCP()) + shortcutHint,
                        Tag = new Action(Bn)
                    };
                    break;
                case var _ when commandKey == ben.aeF():
                    button = new ToolStripButton(ben.aCR(), null, G)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aCS() : ben.aCr()) + shortcutHint,
                        Tag = new Action(BO)
                    };
                    break;
                case var _ when commandKey == ben.aee():
                    button = new ToolStripButton(ben.aci(), null, g)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFA() : ben.aez()) + shortcutHint,
                        Tag = new Action(Bo)
                    };
                    break;
                case var _ when commandKey == ben.aeJ():
                    button = new ToolStripButton(ben.acd(), null, H) { ToolTipText = (LocalizationService.IsEnglish ? ben.aFB() : ben.aFa()) + shortcutHint, Tag = new Action(BP) };
                    break;
                case var _ when commandKey == ben.aeK():
                    button = new ToolStripButton(ben.acG(), null, h)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFC() : ben.aFb()) + shortcutHint,
                        Tag = new Action(Bp)
                    };
                    break;
                case var _ when commandKey == ben.aeL():
                    button = new ToolStripButton(ben.ze(), null, I)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFD() : ben.aFc()) + shortcutHint,
                        Tag = new Action(BQ)
                    };
                    break;
                case var _ when commandKey == ben.aeT():
                    button = new ToolStripButton(ben.VG(), null, i)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.acU() : ben.aFd()) + shortcutHint,
                        Tag = new Action(Bq)
                    };
                    break;
                case var _ when commandKey == ben.aet():
                    button = new ToolStripButton(ben.aEj(), null, J)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFe() : ben.aFE()) + shortcutHint,
                        Tag = new Action(BR)
                    };
                    break;
                case var _ when commandKey == ben.aem():
                    // This case reuses the same label call, ben.aCR(), as an earlier case, so the
                    // two buttons can show the same text and differ only by tooltip, click handler
                    // and Tag action.
                    button = new ToolStripButton(ben.aCR(), null, j) { ToolTipText = (LocalizationService.IsEnglish ? ben.vK() : ben.aFF()) + shortcutHint, Tag = new Action(Br) };
                    break;
                case var _ when commandKey == ben.aeq():
                    button = new ToolStripButton(ben.Vq(), null, K)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFG() : ben.aFf()) + shortcutHint,
                        Tag = new Action(BS)
                    };
                    break;
                case var _ when commandKey == ben.aeV():
                    button = new ToolStripButton(ben.aFg(), null, k)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFh() : ben.aFH()) + shortcutHint,
                        Tag = new Action(Bs)
                    };
                    break;
                case var _ when commandKey == ben.aeW():
                    button = new ToolStripButton(ben.adt(), null, L) { ToolTipText = (LocalizationService.IsEnglish ? ben.aFi() : ben.aFI()) + shortcutHint, Tag = new Action(BT) };
                    break;
                case var _ when commandKey == ben.aeU():
                    button = new ToolStripButton(ben.adv(), null, l)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFj() : ben.aFJ()) + shortcutHint,
                        Tag = new Action(Bt)
                    };
                    break;
                case var _ when commandKey == ben.aeu():
                    button = new ToolStripButton(ben.zi(), null, M)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFk() : ben.aFK()) + shortcutHint,
                        Tag = new Action(BU)
                    };
                    break;
                case var _ when commandKey == ben.aev():
                    button = new ToolStripButton(ben.aEC(), null, m)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFl() : ben.aFL()) + shortcutHint,
                        Tag = new Action(Bu)
                    };
                    break;
                case var _ when commandKey == ben.aeP():
                    button = new ToolStripButton(ben.aCt(), null, N)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFm() : ben.aFM()) + shortcutHint,
                        Tag = new Action(BV)
                    };
                    break;
                case var _ when commandKey == ben.aeS():
                    button = new ToolStripButton(ben.aEE(), null, n)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFn() : ben.aFN()) + shortcutHint,
                        Tag = new Action(Bv)
                    };
                    break;
                case var _ when commandKey == ben.aes():
                    button = new ToolStripButton(ben.aEM(), null, O)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFo() : ben.aFO()) + shortcutHint,
                        Tag = new Action(BW)
                    };
                    break;
                case var _ when commandKey == ben.aer():
                    button = new ToolStripButton(ben.aEO(), null, o)
                    {
                        ToolTipText = (LocalizationService.IsEnglish ? ben.aFp() : ben.aFP()) + shortcutHint,
                        Tag = new Action(Bw)
                    };
                    break;
            }
            // Applied after the switch so every matched command gets the same text-only display
            // and 9.5-point font; the null check keeps an unmatched name from throwing here.
            if (button is not null) { button.DisplayStyle = ToolStripItemDisplayStyle.Text; button.Font = new Font(ben.PV(), 9.5f); }
            // The nullable return carries the no-match case out to the caller, which has to skip a
            // null button.
            return button;
        }

    /// <summary>
    /// Pressing Alt (Keys.Menu) clears _isMenuAccelActive, so each Alt press starts from the
    /// cleared state before OnKeyUp judges the release. base runs first so normal KeyDown handlers
    /// still fire.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Menu)
            {
                _isMenuAccelActive = false;
            }
        }

    protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Menu)
            {
                // Alt key released — toggle unless another key was pressed meanwhile
                if (!_isMenuAccelActive)
                {
                    // Each qualifying release flips the flag, so two Alt taps in a row set and
                    // then clear the menu state. The repaint request is skipped when menuStrip is
                    // null.
                    _gMenuOpen = !_gMenuOpen;
                    menuStrip?.Invalidate();
                }
                // Cleared after every Alt release, whether or not a toggle happened, so the next
                // release is judged afresh.
                _isMenuAccelActive = false;
            }
        }

    /// <summary>
    /// Any mouse press on the form closes the menu state.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The repaint is requested only when the flag was set, so ordinary clicks while the
            // menu state is closed cause no extra redraw.
            if (_gMenuOpen)
            {
                _gMenuOpen = false;
                menuStrip?.Invalidate();
            }
        }
}
