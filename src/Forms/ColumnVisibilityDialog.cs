/*
 * Builds a modal dialog where the user ticks which grid columns of one pin stay visible, and
 * reports the unticked column keys back to the caller. The constructor reads the pin's custom
 * headers and hidden state while building two groups of checkboxes, and records each one in
 * _columnOptions. The Show All, Hide All and Default buttons and the final Apply all work only
 * through that list. The caller shows the dialog and, on OK, reads ResultHiddenColumns and
 * ApplyToAllZones; after Cancel the result list stays empty.
 */
using Zalroren.Models;
using Zalroren.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Zalroren.Forms
{
    public class ColumnVisibilityDialog : Form
    {
        /// <summary>
        /// Pairs a column key with the checkbox built for it, so the bulk buttons and Apply can act
        /// on every column without searching the control tree.
        /// </summary>
        public class ColumnOptionItem
        {
            public string Key { get; set; } = "";
            public string DisplayName { get; set; } = "";
            public bool IsStandard { get; set; }
            public CheckBox CheckBox { get; set; } = null!;
        }

        /// <summary>
        /// Filled in display order by CreateColumnGroupBox, planning columns first and quantity
        /// columns second; this order also sets the order of ResultHiddenColumns.
        /// </summary>
        private readonly List<ColumnOptionItem> _columnOptions = new();
        private readonly CheckBox _chkApplyAll;
        private readonly Pin _pin;

        /// <summary>
        /// Set only in BtnApply_Click and holds the keys of unchecked columns, so an empty list
        /// after OK means every listed column is shown.
        /// </summary>
        public List<string> ResultHiddenColumns { get; private set; } = new();
        /// <summary>
        /// Read from the checkbox at the moment it is asked for, not captured when Apply is
        /// clicked.
        /// </summary>
        public bool ApplyToAllZones => _chkApplyAll.Checked;

        public ColumnVisibilityDialog(Pin pin)
        {
            // Must be assigned before CreateColumnGroupBox runs below, because that method reads
            // the pin's headers and hidden columns.
            _pin = pin;
            Text = LocalizationService.IsEnglish ? "⚙️ Column Manager" : "⚙️ Bộ Quản Lý Cột";
            Size = new Size(520, 620);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;
            Font = new Font(AppFonts.Primary, 9.5f);

            // The title bar theme needs a native window handle, which does not exist yet inside
            // the constructor, so it is applied once the handle is created.
            HandleCreated += (s, e) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);

            // 1. Header Panel
            var headerPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 65,
                Padding = new Padding(18, 12, 18, 8),
                BackColor = ThemeManager.SurfaceAlt
            };
            var lblHeader = new Label
            {
                Text = LocalizationService.IsEnglish ? "⚙️ DISPLAY COLUMN MANAGER" : "⚙️ QUẢN LÝ CỘT HIỂN THỊ",
                Dock = DockStyle.Top,
                Font = new Font(AppFonts.Primary, 10f, FontStyle.Bold),
                ForeColor = ThemeManager.Text,
                AutoSize = true
            };
            var lblSubHeader = new Label
            {
                Text = LocalizationService.IsEnglish ? "Select standard or customized columns you want to see on this pin's grid." : "Chọn cột tiêu chuẩn hoặc tùy chỉnh bạn muốn hiển thị trên bảng của pin này.",
                Dock = DockStyle.Top,
                Font = new Font(AppFonts.Primary, 8.5f, FontStyle.Italic),
                ForeColor = ThemeManager.TextMuted,
                AutoSize = true,
                Padding = new Padding(0, 4, 0, 0)
            };
            // Docking lays out the last-added control first, so lblHeader, added second, sits at
            // the top and the subheader appears below it.
            headerPanel.Controls.Add(lblSubHeader);
            headerPanel.Controls.Add(lblHeader);

            // 2. Footer Panel
            var footerPanel = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 90,
                Padding = new Padding(18, 8, 18, 12),
                BackColor = ThemeManager.SurfaceAlt
            };

            _chkApplyAll = new CheckBox
            {
                Text = LocalizationService.IsEnglish ? "Apply this column visibility configuration to ALL plan zones in this pin's workspace" : "Áp dụng cấu hình hiển thị cột này cho TOÀN BỘ các vùng kế hoạch trong không gian pin này",
                Dock = DockStyle.Top,
                Font = new Font(AppFonts.Primary, 9.5f, FontStyle.Bold),
                ForeColor = ThemeManager.Text,
                AutoSize = true,
                Cursor = Cursors.Hand
            };

            // A right-to-left flow puts the first-added Cancel button at the right edge and Apply
            // to its left.
            var btnFlow = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 42,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(0, 4, 0, 0)
            };

            var btnCancel = new Button
            {
                Text = LocalizationService.IsEnglish ? "Cancel" : "Hủy",
                Width = 90,
                Height = 34,
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppFonts.Primary, 9f),
                DialogResult = DialogResult.Cancel,
                Cursor = Cursors.Hand
            };
            btnCancel.FlatAppearance.BorderColor = ThemeManager.Border;

            var btnApply = new Button
            {
                Text = LocalizationService.IsEnglish ? "Apply Changes" : "Áp dụng thay đổi",
                Width = 110,
                Height = 34,
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.Primary,
                ForeColor = Color.White,
                Font = new Font(AppFonts.Primary, 9f, FontStyle.Bold),
                DialogResult = DialogResult.OK,
                Cursor = Cursors.Hand
            };
            btnApply.FlatAppearance.BorderSize = 0;
            // DialogResult.OK closes the dialog only after this Click handler has run, so the
            // result list is filled before ShowDialog returns. Pressing Enter through AcceptButton
            // goes through the same handler.
            btnApply.Click += BtnApply_Click;

            btnFlow.Controls.Add(btnCancel);
            btnFlow.Controls.Add(btnApply);

            footerPanel.Controls.Add(_chkApplyAll);
            footerPanel.Controls.Add(btnFlow);

            // 3. Scrollable Body Panel
            var scrollPanel = new Panel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                Padding = new Padding(18, 10, 18, 10)
            };

            var linkFlow = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 36,
                FlowDirection = FlowDirection.LeftToRight,
                Padding = new Padding(0, 0, 0, 6)
            };
            linkFlow.Controls.Add(CreateLinkButton(LocalizationService.IsEnglish ? "✅ Show All" : "✅ Hiện tất cả", () => SetAllChecked(true)));
            linkFlow.Controls.Add(CreateLinkButton(LocalizationService.IsEnglish ? "❌ Hide All" : "❌ Ẩn tất cả", () => SetAllChecked(false)));
            linkFlow.Controls.Add(CreateLinkButton(LocalizationService.IsEnglish ? "🔄 Default" : "🔄 Mặc định", () => SetDefaultChecked()));

            // Each pair is a column key plus the label that CreateColumnGroupBox falls back to;
            // the true flag marks these columns as standard.
            var grpDetails = CreateColumnGroupBox(LocalizationService.IsEnglish ? "📋 PLANNING COLUMNS" : "📋 CỘT THÔNG TIN KẾ HOẠCH", new[]
            {
                (LocalizationService.ColumnTitle, LocalizationService.T(aua.ben.mp())),
                (LocalizationService.ColumnWBS, aua.ben.uy()),
                (LocalizationService.ColumnWorkType, LocalizationService.T(aua.ben.mq())),
                (LocalizationService.ColumnAssignee, LocalizationService.T(aua.ben.mr())),
                (LocalizationService.ColumnStatus, LocalizationService.T(aua.ben.mS())),
                (LocalizationService.ColumnStartDate, LocalizationService.T(aua.ben.ms())),
                (LocalizationService.ColumnDuration, LocalizationService.T(aua.ben.mU())),
                (LocalizationService.ColumnEndDate, LocalizationService.T(aua.ben.mv())),
                (LocalizationService.ColumnPredecessor, LocalizationService.T(aua.ben.mX())),
                (LocalizationService.ColumnDocs, LocalizationService.T(aua.ben.NE())),
                (LocalizationService.ColumnQC, LocalizationService.T(aua.ben.Nf()))
            }, true);

            var grpMedia = CreateColumnGroupBox(LocalizationService.IsEnglish ? "📐 QUANTITIES & TECHNICAL" : "📐 KHỐI LƯỢNG & KỸ THUẬT", new[]
            {
                (LocalizationService.ColumnPlannedQty, LocalizationService.T(aua.ben.mx())),
                (LocalizationService.ColumnActualQty, LocalizationService.T(aua.ben.my())),
                (LocalizationService.ColumnWorkforce, LocalizationService.T(aua.ben.mz())),
                (LocalizationService.ColumnMethod, LocalizationService.T(aua.ben.NA())),
                (LocalizationService.ColumnMaterial, LocalizationService.T(aua.ben.Na())),
                (LocalizationService.ColumnDesignSpec, LocalizationService.T(aua.ben.NB())),
                (LocalizationService.ColumnSupervisor, LocalizationService.T(aua.ben.NC()))
            }, false);

            // Controls are added in reverse of their on-screen order because the first-added
            // control docks last. As a result linkFlow ends up on top, then the planning group,
            // then the quantities group.
            scrollPanel.Controls.Add(grpMedia);
            scrollPanel.Controls.Add(grpDetails);
            scrollPanel.Controls.Add(linkFlow);

            // scrollPanel is added first so it is docked last and fills only the space left
            // between the header and the footer.
            Controls.Add(scrollPanel);
            Controls.Add(footerPanel);
            Controls.Add(headerPanel);

            // Enter triggers Apply and Escape triggers Cancel.
            AcceptButton = btnApply;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Builds one titled group with one checkbox per definition and registers each checkbox in
        /// _columnOptions. A key repeated across calls would produce two checkboxes for the same
        /// column, and if both were unchecked the key would appear twice in the result.
        /// </summary>
        private GroupBox CreateColumnGroupBox(string title, (string Key, string En)[] defs, bool isStandard)
        {
            var grp = new GroupBox
            {
                Text = title,
                Dock = DockStyle.Top,
                AutoSize = true,
                Padding = new Padding(12, 10, 12, 10),
                Margin = new Padding(0, 0, 0, 12),
                Font = new Font(AppFonts.Primary, 9f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary
            };

            var innerFlow = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                Padding = new Padding(4)
            };

            foreach (var def in defs)
            {
                // A header the user renamed on the pin wins; otherwise the localized text stored
                // under "col_" plus the key is used, with def.En as the fallback.
                string displayName = _pin.ColumnHeaders.TryGetValue(def.Key, out var cust) ? cust : LocalizationService.T("col_" + def.Key, def.En);
                // The checkbox starts ticked whenever the pin does not currently hide the column.
                bool isVisible = !_pin.IsColumnHidden(def.Key);

                var chk = new CheckBox
                {
                    Text = displayName + " (Mã: " + def.Key + ")",
                    Checked = isVisible,
                    AutoSize = true,
                    Font = new Font(AppFonts.Primary, 9f, FontStyle.Regular),
                    ForeColor = ThemeManager.Text,
                    Padding = new Padding(2, 3, 2, 3),
                    Cursor = Cursors.Hand
                };

                // Recorded here so every checkbox is reachable from the bulk actions and from
                // Apply.
                _columnOptions.Add(new ColumnOptionItem
                {
                    Key = def.Key,
                    DisplayName = displayName,
                    IsStandard = isStandard,
                    CheckBox = chk
                });

                innerFlow.Controls.Add(chk);
            }

            grp.Controls.Add(innerFlow);
            return grp;
        }

        /// <summary>
        /// Only changes the checkboxes; nothing reaches the pin until Apply is clicked and the
        /// caller reads the result.
        /// </summary>
        private void SetAllChecked(bool check)
        {
            foreach (var item in _columnOptions)
            {
                item.CheckBox.Checked = check;
            }
        }

        private void SetDefaultChecked()
        {
            foreach (var item in _columnOptions)
            {
                // A column is shown unless its key appears in Pin.DefaultHiddenColumnNames. The
                // pin's current hidden state is ignored, so Default produces the same layout for
                // any pin.
                bool shouldBeVisible = Array.IndexOf(Pin.DefaultHiddenColumnNames, item.Key) < 0;
                item.CheckBox.Checked = shouldBeVisible;
            }
        }

        /// <summary>
        /// Shared helper that builds a bordered flat button whose click simply invokes the given
        /// action. Being static, it does not depend on any dialog instance.
        /// </summary>
        internal static Button CreateLinkButton(string text, System.Action action)
        {
            var btn = new Button
            {
                Text = text,
                AutoSize = true,
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppFonts.Primary, 8.5f),
                Height = 28,
                Margin = new Padding(0, 0, 8, 0),
                Cursor = Cursors.Hand
            };
            btn.FlatAppearance.BorderColor = ThemeManager.Border;
            btn.FlatAppearance.BorderSize = 1;
            btn.Click += (s, e) => action();
            return btn;
        }

        private void BtnApply_Click(object? sender, EventArgs e)
        {
            // Collects the keys of unchecked options in _columnOptions order. For example,
            // unticking the WBS column and the Material column yields two keys, with the WBS key
            // first because planning columns were registered before quantity columns.
            ResultHiddenColumns = _columnOptions
                .Where(opt => !opt.CheckBox.Checked)
                .Select(opt => opt.Key)
                .ToList();
        }
    }
}
