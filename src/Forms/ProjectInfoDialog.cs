/*
 * Builds a fresh modal form on each call, with one text box per project field prefilled from
 * svc.Project and a Save/Cancel pair. After Save, it compares the trimmed entries with the current
 * values and writes them back only if any differ. svc.RecordSnapshot is called before the first
 * field is written, so it sees the values as they were before the edit. The method returns false
 * on Cancel or when nothing changed, and true after writing.
 */
using Zalroren.Services;

namespace Zalroren.Forms
{
    /// <summary>Edits the project's own fields (name, category, contractor, investor, supervisor, report logo).</summary>
    public static class ProjectInfoDialog
    {
        /// <summary>Shows the dialog; true when the user saved a change.</summary>
        public static bool Show(IWin32Window owner, ProjectService svc)
        {
            var project = svc.Project;
            bool en = LocalizationService.IsEnglish;
            using var dialog = new Form
            {
                Text = en ? "Project information" : "Thông tin dự án",
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(460, 250),
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text,
                Font = new Font(AppFonts.Primary, 9.5f)
            };
            // The first column has a fixed 130 px for labels and the second takes the remaining
            // width. With two columns, each label-and-box pair added by AddRow lands on its own
            // row.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            // The label must be added before its box, or the columns swap and every later row
            // shifts by one cell.
            TextBox AddRow(string label, string value)
            {
                var box = new TextBox { Text = value, Dock = DockStyle.Fill, BackColor = ThemeManager.Background, ForeColor = ThemeManager.Text };
                layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
                layout.Controls.Add(box);
                return box;
            }

            var name = AddRow(en ? "Project name" : "Tên dự án", project.Name);
            var category = AddRow(en ? "Category" : "Loại công trình", project.Category);
            var contractor = AddRow(en ? "Contractor" : "Nhà thầu", project.Contractor);
            var investor = AddRow(en ? "Investor" : "Chủ đầu tư", project.Investor);
            var supervisor = AddRow(en ? "Supervisor" : "Tư vấn giám sát", project.Supervisor);
            // A null logo path is shown as an empty box. Double-clicking the box opens a file
            // picker over the dialog; typing a path also works.
            var logo = AddRow(en ? "Report logo" : "Logo báo cáo", project.CustomLogoPath ?? "");
            logo.DoubleClick += (_, _) =>
            {
                using var open = new OpenFileDialog { Filter = LocalizationService.ImageFilter };
                if (open.ShowDialog(dialog) == DialogResult.OK) logo.Text = open.FileName;
            };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8, 4, 8, 4) };
            var cancel = new Button { Text = en ? "Cancel" : "Hủy", DialogResult = DialogResult.Cancel, Width = 90, FlatStyle = FlatStyle.Flat };
            var save = new Button { Text = en ? "Save" : "Lưu", DialogResult = DialogResult.OK, Width = 90, FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.Primary, ForeColor = Color.White };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(save);
            // The Fill layout is added before the Bottom button strip, so the strip keeps its 40
            // px at the foot and the rows fill the rest.
            dialog.Controls.Add(layout);
            dialog.Controls.Add(buttons);
            // Enter triggers Save and Escape triggers Cancel. Each button's DialogResult closes
            // the form with that result.
            dialog.AcceptButton = save;
            dialog.CancelButton = cancel;

            if (dialog.ShowDialog(owner) != DialogResult.OK) return false;
            // The order of these values must match the comparison array below and the index
            // assignments after it.
            var values = new[] { name.Text.Trim(), category.Text.Trim(), contractor.Text.Trim(), investor.Text.Trim(), supervisor.Text.Trim(), logo.Text.Trim() };
            // The null logo path is compared as "", so leaving the logo box empty does not count
            // as a change. The comparison is ordinal, so a change of case alone counts.
            if (values.SequenceEqual(new[] { project.Name, project.Category, project.Contractor, project.Investor, project.Supervisor, project.CustomLogoPath ?? "" }))
                return false;

            // The snapshot is taken before any field changes. Moving it below the assignments
            // would record the edited values.
            svc.RecordSnapshot();
            project.Name = values[0];
            project.Category = values[1];
            project.Contractor = values[2];
            project.Investor = values[3];
            project.Supervisor = values[4];
            // An empty logo box is stored as "", not null.
            project.CustomLogoPath = values[5];
            return true;
        }
    }
}
