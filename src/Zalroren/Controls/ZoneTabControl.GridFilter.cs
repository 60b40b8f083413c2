/*
 * Pastes clipboard images onto the selected task and builds the column-header menu that sorts,
 * filters and clears grid columns. The sort paths reorder _section.Tasks in place, mark the
 * project dirty and reload the grid, so their order is saved with the project. The filter paths
 * only set _filterColumn and _filterValue and redraw, so only one column filter is active at a
 * time and the task data is untouched. The menu lambdas call SortSectionTasks, ApplyGridFilter and
 * ClearGridFilter with the column's internal name, which is the key every switch here matches on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ClosedXML.Excel;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class ZoneTabControl : UserControl
{
    public void PasteSelectedTaskImageFromClipboard()
    {
        // The row's Tag must hold a TaskItem; a missing current row or a non-task row stops here
        // with a notice.
        if (_grid.CurrentRow?.Tag is not TaskItem task)
        {
            ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Please select a task row first" : "Vui lòng chọn một dòng công việc trước", LocalizationService.TitleInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        // Use ImageHelper to extract both image paths and images from clipboard
        ImageHelper.ExtractImagesFromClipboard(out List<string> imagePaths, out List<Image> imagesFromClipboard);
        
        // The clipboard can yield file paths, decoded images or both, so the paste only stops when
        // both lists are empty.
        if (imagePaths.Count == 0 && imagesFromClipboard.Count == 0)
        {
            ThemedMessageBox.Show(LocalizationService.IsEnglish ? "No images available in clipboard" : "Không có ảnh nào trong bộ nhớ tạm", LocalizationService.TitleInfo, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        
        try
        {
            // CreateDirectory does nothing if the folder already exists, so repeated pastes reuse
            // the same image folder.
            string dataFolder = _projectService.EnsureDataFolder();
            string imageFolder = Path.Combine(dataFolder, TaskImageFolderName);
            Directory.CreateDirectory(imageFolder);

            // ImagePaths may be null on tasks that never had images, so it is created before the
            // first Add.
            task.ImagePaths ??= [];

            // Handle image paths from clipboard files (使用智能压缩)
            foreach (string sourcePath in imagePaths)
            {
                string originalFileName = Path.GetFileNameWithoutExtension(sourcePath);
                // File copies keep their original name under a task prefix, for example task 7 and
                // photo.png give the base name task_7_photo; the stored path is made relative to
                // the project.
                string savedFileName = ImageHelper.CompressAndSaveImageFile(
                    sourcePath,
                    imageFolder,
                    $"task_{task.Id}_{originalFileName}"
                );
                task.ImagePaths.Add(_projectService.MakeRelativePath(savedFileName));
            }

            // Handle images directly from clipboard (使用智能压缩)
            foreach (Image image in imagesFromClipboard)
            {
                // Each clipboard image is disposed once saved, so the list's images cannot be used
                // after this loop.
                using (image)
                {
                    // Raw images have no name, so the base name uses the current time down to
                    // milliseconds.
                    string fileName = $"task_{task.Id}_{DateTime.Now:yyyyMMddHHmmssfff}";
                    string savedFileName = ImageHelper.SaveCompressedImage(image, imageFolder, fileName);
                    task.ImagePaths.Add(_projectService.MakeRelativePath(savedFileName));
                }
            }

            // Fills the progress cell from the image counts: 3 before and 2 after images show "Ảnh
            // 3/2", while 3 and 0 show "Ảnh 3".
            int beforeCount = task.ImagePaths?.Count ?? 0;
            int afterCount = task.AfterImagePaths?.Count ?? 0;
            if (_grid.CurrentRow.Cells[ProgressColumnName] != null)
            {
                if (beforeCount > 0 && afterCount > 0)
                {
                    _grid.CurrentRow.Cells[ProgressColumnName].Value = $"Ảnh {beforeCount}/{afterCount}";
                }
                else if (beforeCount + afterCount > 0)
                {
                    _grid.CurrentRow.Cells[ProgressColumnName].Value = $"Ảnh {beforeCount + afterCount}";
                }
                else
                {
                    _grid.CurrentRow.Cells[ProgressColumnName].Value = "Không có ảnh";
                }
            }

            // If a save throws partway, paths added before the failure stay on the task, the
            // project is not marked dirty and the error is shown.
            _projectService.MarkDirty();
            ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Image pasted to current task" : "Đã dán ảnh vào công việc đang chọn", LocalizationService.TitleInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ThemedMessageBox.Show("Dán ảnh thất bại: " + ex.Message, AppText.DialogTitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Status sort: clears the active sort column and orders tasks by status rank. List.Sort is not
    /// stable, so tasks with equal rank may change order.
    /// </summary>
    private void ToggleUndoneSort()
    {
        _activeSortColumn = null;
        _section.Tasks.Sort((a, b) => a.GetStatusRank().CompareTo(b.GetStatusRank()));
        _projectService.MarkDirty();
        UpdateSectionTabsDisplay();
        LoadData();
    }

    /// <summary>
    /// Header-click handler: the row-header corner (index -1) and the expand column trigger the
    /// status sort; the progress, status and image columns get no menu.
    /// </summary>
    private void ShowGridFilterMenu(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Handle column header clicks for sorting
        if (e.ColumnIndex < 0 || e.ColumnIndex >= _grid.ColumnCount)
        {
            if (e.ColumnIndex < 0)
            {
                ToggleUndoneSort();
            }

            return;
        }

        DataGridViewColumn column = _grid.Columns[e.ColumnIndex];
        if (column.Name == ExpandButtonColumnName)
        {
            ToggleUndoneSort();
            return;
        }

        if (column.Name == ProgressColumnName || column.Name == StatusColumnName || column.Name == ImageColumnName)
        {
            return;
        }

        // columnType is the internal key captured by the menu lambdas, while columnName is only
        // the header text shown to the user.
        string columnType = column.Name;
        string columnName = GetColumnHeader(column.Name);

        ContextMenuStrip menu = new()
        {
            Font = new Font("微软雅黑", 9F)
        };
        menu.Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable());
        menu.BackColor = ThemeManager.Surface;
        menu.ForeColor = ThemeManager.Text;
        
        // Sort options
        menu.Items.Add(
            new ToolStripLabel($"{(LocalizationService.IsEnglish ? "Sort" : "Sắp xếp")}: {columnName}")
            {
                Font = new Font("微软雅黑", 9F, FontStyle.Bold)
            });
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add((LocalizationService.IsEnglish ? "↑ Ascending" : "↑ Tăng dần"), null, (_, _) => SortSectionTasks(columnType, false));
        menu.Items.Add((LocalizationService.IsEnglish ? "↓ Descending" : "↓ Giảm dần"), null, (_, _) => SortSectionTasks(columnType, true));
        menu.Items.Add(new ToolStripSeparator());
        
        // Filter by value submenu
        ToolStripMenuItem filterByValueMenu = new(LocalizationService.IsEnglish ? "Filter by Value" : "Lọc theo giá trị");
        filterByValueMenu.DropDown.Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable());
        filterByValueMenu.DropDown.BackColor = ThemeManager.Surface;
        filterByValueMenu.DropDown.ForeColor = ThemeManager.Text;
        // An empty column still gets a disabled placeholder item, so the submenu always has at
        // least one entry.
        List<string> uniqueValues = GetUniqueValuesForColumn(column.Name);
        if (uniqueValues.Count == 0)
        {
            filterByValueMenu.DropDownItems.Add(new ToolStripMenuItem(LocalizationService.IsEnglish ? "(No values available)" : "(Không có giá trị)")
            {
                Enabled = false
            });
        }
        else
        {
            // "Show all" resets both filter fields, the same as ClearGridFilter.
            filterByValueMenu.DropDownItems.Add(LocalizationService.IsEnglish ? "(Show all)" : "(Hiện tất cả)", null, (_, _) =>
            {
                _filterColumn = null;
                _filterValue = null;
                RefreshGridDisplay();
                UpdateSectionTabsDisplay();
            });
            filterByValueMenu.DropDownItems.Add(new ToolStripSeparator());
            
            foreach (string value in uniqueValues)
            {
                string displayValue = string.IsNullOrWhiteSpace(value) ? (LocalizationService.IsEnglish ? "(Empty)" : "(Trống)") : value;
                // Each item captures its own raw value, not the "(Empty)" label, so the filter
                // matches the stored text.
                ToolStripMenuItem item = new(displayValue, null, (_, _) => ApplyGridFilter(columnType, value));
                
                // The check mark appears only when this column and this exact value are the active
                // filter.
                if (_filterColumn == column.Name && _filterValue == value)
                {
                    item.Checked = true;
                }
                
                filterByValueMenu.DropDownItems.Add(item);
            }
        }
        
        menu.Items.Add(filterByValueMenu);
        
        // Shown when a filter is active on any column, not only on the clicked one.
        if (!string.IsNullOrEmpty(_filterColumn))
        {
            menu.Items.Add(LocalizationService.IsEnglish ? "Clear Filter" : "Bỏ lọc", null, (_, _) => ClearGridFilter());
        }
        
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add(
            LocalizationService.IsEnglish
                ? $"Clear {columnName} column"
                : $"Xóa dữ liệu cột {columnName}",
            null,
            (_, _) => ClearColumnValues(columnType, columnName));

        ThemeManager.ApplyMenuItems(menu.Items);
        ThemeManager.ApplyMenuItems(filterByValueMenu.DropDownItems);

        // Show menu BELOW the header cell using cell display rectangle
        Rectangle cellRect = _grid.GetCellDisplayRectangle(e.ColumnIndex, -1, true);
        Point point = cellRect.Width > 0 && cellRect.Height > 0
            ? new Point(cellRect.Left, cellRect.Bottom)
            : _grid.PointToClient(Cursor.Position);
        menu.Show(_grid, point);
    }
    
    /// <summary>
    /// Records the sort so it can be shown or reused, then picks a comparer by column key. An
    /// unknown key gives no comparer, but the project is still marked dirty and reloaded.
    /// string.Compare puts null before any text, and Nullable.Compare puts tasks with no date or
    /// duration first. Parent tasks compare by the parent's title, with "" when no parent is found.
    /// </summary>
    private void SortSectionTasks(string columnType, bool isDescending)
    {
        _activeSortColumn = columnType;
        _activeSortDescending = isDescending;
        Comparison<TaskItem> comparison = columnType switch
        {
            "Title" => (a, b) => string.Compare(a.Title, b.Title, StringComparison.Ordinal),
            "ParentTask" => (a, b) => string.Compare(
                _section.Tasks.Find(t => t.Id == a.ParentTaskId)?.Title ?? "",
                _section.Tasks.Find(t => t.Id == b.ParentTaskId)?.Title ?? "",
                StringComparison.Ordinal),
            "WorkType" => (a, b) => string.Compare(a.WorkType, b.WorkType, StringComparison.Ordinal),
            "Assignee" => (a, b) => string.Compare(a.Assignee, b.Assignee, StringComparison.Ordinal),
            "Status" => (a, b) => a.GetStatusRank().CompareTo(b.GetStatusRank()),
            "StartDate" => (a, b) => Nullable.Compare(a.GetEffectiveStartDate(_section.Tasks), b.GetEffectiveStartDate(_section.Tasks)),
            "DurationDays" => (a, b) => Nullable.Compare(a.DurationDays, b.DurationDays),
            "EndDate" => (a, b) => Nullable.Compare(a.GetEffectiveEndDate(_section.Tasks), b.GetEffectiveEndDate(_section.Tasks)),
            "TotalQuantity" => (a, b) => string.Compare(a.TotalQuantity, b.TotalQuantity, StringComparison.Ordinal),
            "ActualQuantity" => (a, b) => string.Compare(a.ActualQuantity, b.ActualQuantity, StringComparison.Ordinal),
            "Workforce" => (a, b) => string.Compare(a.Workforce, b.Workforce, StringComparison.Ordinal),
            "Method" => (a, b) => string.Compare(a.Method, b.Method, StringComparison.Ordinal),
            "Material" => (a, b) => string.Compare(a.Material, b.Material, StringComparison.Ordinal),
            "DesignSpec" => (a, b) => string.Compare(a.DesignSpec, b.DesignSpec, StringComparison.Ordinal),
            "Supervisor" => (a, b) => string.Compare(a.Supervisor, b.Supervisor, StringComparison.Ordinal),
            "Notes" => (a, b) => string.Compare(a.Notes, b.Notes, StringComparison.Ordinal),
            _ => null
        };
        if (comparison != null)
        {
            // Descending order negates the ascending comparer rather than using a second table.
            _section.Tasks.Sort((a, b) => isDescending ? -comparison(a, b) : comparison(a, b));
        }
        _projectService.MarkDirty();
        LoadData();
        UpdateSectionTabsDisplay();
    }

    /// <summary>
    /// Collects the distinct text shown for a column across all tasks in the section, so the filter
    /// submenu can offer it. The set ignores case, so "Done" and "done" collapse to whichever
    /// appears first. Values are trimmed before adding. Dates use yyyy-MM-dd so text order follows
    /// time, but durations sort as text, for example "10" before "9".
    /// </summary>
    private List<string> GetUniqueValuesForColumn(string columnName)
    {
        HashSet<string> values = new(StringComparer.OrdinalIgnoreCase);
        foreach (TaskItem task in _section.Tasks)
        {
            string value = columnName switch
            {
                "Title" => task.Title,
                "ParentTask" => task.ParentTaskId.HasValue
                    ? _section.Tasks.Find(t => t.Id == task.ParentTaskId)?.Title ?? AppText.FilterValueEmpty
                    : AppText.FilterValueEmpty,
                "WorkType" => task.WorkType,
                "Assignee" => task.Assignee,
                "Status" => task.Status,
                "StartDate" => task.GetEffectiveStartDate(_section.Tasks)?.ToString("yyyy-MM-dd") ?? AppText.FilterValueEmpty,
                "DurationDays" => task.DurationDays?.ToString() ?? AppText.FilterValueEmpty,
                "EndDate" => task.GetEffectiveEndDate(_section.Tasks)?.ToString("yyyy-MM-dd") ?? AppText.FilterValueEmpty,
                "TotalQuantity" => task.TotalQuantity,
                "ActualQuantity" => task.ActualQuantity,
                "Workforce" => task.Workforce,
                "Method" => task.Method,
                "Material" => task.Material,
                "DesignSpec" => task.DesignSpec,
                "Supervisor" => task.Supervisor,
                "Notes" => task.Notes,
                _ => AppText.FilterValueEmpty
            };
            values.Add(value.Trim());
        }
        return values.OrderBy(a => a).ToList();
    }

    /// <summary>
    /// Replaces any previous filter with this column and value. The task list itself is unchanged,
    /// so the project is not marked dirty.
    /// </summary>
    private void ApplyGridFilter(string columnType, string value)
    {
        _filterColumn = columnType;
        _filterValue = value;
        RefreshGridDisplay();
        UpdateSectionTabsDisplay();
    }

    /// <summary>
    /// Drops the single active filter and redraws all rows. The section tabs are refreshed too, so
    /// their display follows the change.
    /// </summary>
    private void ClearGridFilter()
    {
        _filterColumn = null;
        _filterValue = null;
        RefreshGridDisplay();
        UpdateSectionTabsDisplay();
    }
}
