/*
 * Maps TaskItem and Pin properties to CSV columns through the TaskFields and PinFields tables, so
 * an entry added there changes export and import together. Export builds rows of strings, and
 * WriteRows quotes and writes them. Import parses the whole file with CsvTable, finds columns by
 * header text and rebuilds new objects. ExportAll repeats a zone's cells on every one of its task
 * rows, and ImportPins merges consecutive rows with the same zone key back into one zone. Task
 * links are resolved only after all rows of a zone are read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Zalroren.Models;

namespace Zalroren.Services;

/// <summary>
/// CSV import and export of a zone's tasks and of a plan's zones with their tasks: RFC 4180 quoting,
/// UTF-8 with a byte-order mark so that Excel shows Vietnamese text.
/// A task's parent and predecessor are written as its number ("STT") among the zone's tasks.
/// </summary>
public class CsvService
{
    private static readonly Encoding Utf8WithBom = new UTF8Encoding(true);
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    /// <summary>
    /// ParseDate tries these exact formats in order and uses a current-culture parse only if none
    /// match. "05/03/2024" therefore reads as 5 March.
    /// </summary>
    private static readonly string[] DateFormats = { "yyyy-MM-dd", "dd/MM/yyyy", "d/M/yyyy" };

    private const string NumberHeader = "STT";
    private const string TitleHeader = "Tên công việc";
    private const string ParentHeader = "Công việc cha";
    private const string PredecessorHeader = "Công việc trước";
    private const string PinNumberHeader = "STT khu vực";
    private const string PinNameHeader = "Khu vực";

    /// <summary>
    /// Each entry gives a header, a getter that turns the property into cell text, and a setter
    /// that parses the cell text. An empty Priority or Color cell keeps the task's existing value.
    /// Progress and level become 0 when the cell is empty or invalid. Dates and the day count
    /// become null.
    /// </summary>
    private static readonly (string Header, Func<TaskItem, string> Get, Action<TaskItem, string> Set)[] TaskFields =
    {
        (TitleHeader, t => t.Title, (t, v) => t.Title = v),
        ("Loại công việc", t => t.WorkType, (t, v) => t.WorkType = v),
        ("Người đảm nhiệm", t => t.Assignee, (t, v) => t.Assignee = v),
        ("Trạng thái", t => t.Status, (t, v) => t.Status = v),
        ("Tiến độ (%)", t => t.Progress.ToString(Invariant), (t, v) => t.Progress = ParseInt(v) ?? 0),
        ("Ưu tiên", t => t.Priority, (t, v) => { if (v.Length > 0) t.Priority = v; }),
        ("Ngày bắt đầu", t => FormatDate(t.StartDate), (t, v) => t.StartDate = ParseDate(v)),
        ("Số ngày", t => t.DurationDays?.ToString(Invariant) ?? "", (t, v) => t.DurationDays = ParseInt(v)),
        ("Ngày kết thúc", t => FormatDate(t.EndDate), (t, v) => t.EndDate = ParseDate(v)),
        ("Tổng khối lượng", t => t.TotalQuantity, (t, v) => t.TotalQuantity = v),
        ("Khối lượng thực tế", t => t.ActualQuantity, (t, v) => t.ActualQuantity = v),
        ("Lực lượng lao động", t => t.Workforce, (t, v) => t.Workforce = v),
        ("Giải pháp thi công", t => t.Method, (t, v) => t.Method = v),
        ("Vật tư", t => t.Material, (t, v) => t.Material = v),
        ("Thông số thiết kế", t => t.DesignSpec, (t, v) => t.DesignSpec = v),
        ("Giám sát thi công", t => t.Supervisor, (t, v) => t.Supervisor = v),
        ("Ghi chú", t => t.Notes, (t, v) => t.Notes = v),
        ("Đánh giá", t => t.Review, (t, v) => t.Review = v),
        ("Cấp", t => t.IndentLevel.ToString(Invariant), (t, v) => t.IndentLevel = ParseInt(v) ?? 0),
        ("Màu", t => t.HexColor, (t, v) => { if (v.Length > 0) t.HexColor = v; }),
    };

    /// <summary>
    /// X and Y use the "R" round-trip format so that the floats read back exactly. An empty or
    /// invalid cell gives -1. An empty code becomes null.
    /// </summary>
    private static readonly (string Header, Func<Pin, string> Get, Action<Pin, string> Set)[] PinFields =
    {
        (PinNameHeader, p => p.Name, (p, v) => p.Name = v),
        ("Mã khu vực", p => p.Code ?? "", (p, v) => p.Code = v.Length > 0 ? v : null),
        ("X", p => p.RelX.ToString("R", Invariant), (p, v) => p.RelX = ParseFloat(v) ?? -1f),
        ("Y", p => p.RelY.ToString("R", Invariant), (p, v) => p.RelY = ParseFloat(v) ?? -1f),
        ("Màu khu vực", p => p.HexColor, (p, v) => { if (v.Length > 0) p.HexColor = v; }),
    };

    /// <summary>
    /// The column order is number, the field columns, then parent and predecessor. ExportAll puts
    /// the zone columns in front of these.
    /// </summary>
    private static IEnumerable<string> TaskHeaders =>
        new[] { NumberHeader }.Concat(TaskFields.Select(f => f.Header)).Concat(new[] { ParentHeader, PredecessorHeader });

    /// <summary>Writes the tasks of one zone, one row each.</summary>
    public static void ExportTasks(IEnumerable<TaskItem> tasks, string path)
    {
        var list = tasks.ToList();
        var rows = new List<IEnumerable<string>> { TaskHeaders };
        // The whole list is passed so that TaskCells can number each task and its links by
        // position in this same list.
        rows.AddRange(list.Select(t => TaskCells(t, list)));
        WriteRows(path, rows);
    }

    /// <summary>Reads tasks written by <see cref="ExportTasks"/> (columns found by their header, in any order).</summary>
    public static List<TaskItem> ImportTasks(string path)
    {
        var table = CsvTable.Read(path, TitleHeader);
        return ReadTasks(table, table.Rows);
    }

    /// <summary>Writes every zone of the project's sheets with its tasks: one row per task, or one row for a zone without tasks.</summary>
    public void ExportAll(ZalrorenProject project, string path)
    {
        var rows = new List<IEnumerable<string>>
        {
            new[] { PinNumberHeader }.Concat(PinFields.Select(f => f.Header)).Concat(TaskHeaders)
        };
        // The counter runs across all sheets, so each zone gets a distinct number. This lets
        // ImportPins keep apart two adjacent zones that share a name.
        int pinNumber = 0;
        foreach (var pin in project.Sheets.SelectMany(s => s.Pins))
        {
            pinNumber++;
            var pinCells = new[] { pinNumber.ToString(Invariant) }.Concat(PinFields.Select(f => f.Get(pin) ?? "")).ToList();
            var tasks = pin.Tasks ?? new List<TaskItem>();
            // A zone without tasks still gets a row, holding zone cells only, so that import
            // recreates it. That row is shorter than the header, and Cell returns "" for the
            // missing columns.
            if (tasks.Count == 0)
                rows.Add(pinCells);
            foreach (var task in tasks)
                rows.Add(pinCells.Concat(TaskCells(task, tasks)));
        }
        WriteRows(path, rows);
    }

    /// <summary>Reads zones with their tasks written by <see cref="ExportAll"/>.</summary>
    public List<Pin> ImportPins(string path)
    {
        var table = CsvTable.Read(path, PinNameHeader);
        var pins = new List<Pin>();
        // Without the number column, rows are grouped by zone name. Two adjacent zones with the
        // same name then merge into one.
        bool hasNumber = table.Has(PinNumberHeader);
        foreach (var group in GroupConsecutive(table.Rows, row => hasNumber ? table.Cell(row, PinNumberHeader) : table.Cell(row, PinNameHeader)))
        {
            var pin = new Pin();
            foreach (var field in PinFields)
                if (table.Has(field.Header)) field.Set(pin, table.Cell(group[0], field.Header));
            // Rows whose task columns are all empty, such as the row of a zone without tasks,
            // create no task.
            var taskRows = group.Where(row => TaskFields.Any(f => table.Cell(row, f.Header).Length > 0)).ToList();
            pin.Tasks = ReadTasks(table, taskRows);
            pins.Add(pin);
        }
        return pins;
    }

    private static IEnumerable<string> TaskCells(TaskItem task, List<TaskItem> zoneTasks)
    {
        // Returns the 1-based position of the task with this id in zoneTasks. A null or unknown id
        // gives "". Example: a parent that is the third task gives "3".
        string NumberOf(Guid? id)
        {
            int index = id.HasValue ? zoneTasks.FindIndex(t => t.Id == id.Value) : -1;
            return index >= 0 ? (index + 1).ToString(Invariant) : "";
        }

        return new[] { NumberOf(task.Id) }
            .Concat(TaskFields.Select(f => f.Get(task) ?? ""))
            .Concat(new[] { NumberOf(task.ParentTaskId), NumberOf(task.PredecessorTaskId) });
    }

    private static List<TaskItem> ReadTasks(CsvTable table, List<string[]> rows)
    {
        var tasks = new List<TaskItem>();
        var byNumber = new Dictionary<string, TaskItem>();
        foreach (var row in rows)
        {
            var task = new TaskItem();
            foreach (var field in TaskFields)
                if (table.Has(field.Header)) field.Set(task, table.Cell(row, field.Header));
            // OrderIndex is the 1-based position among the rows passed in. It is not the file's
            // row number.
            task.OrderIndex = tasks.Count + 1;
            string number = table.Cell(row, NumberHeader);
            // A task is keyed by its number cell or, when that cell is blank, by its position. If
            // two rows share a number, the later row wins the lookup.
            byNumber[number.Length > 0 ? number : task.OrderIndex.ToString(Invariant)] = task;
            tasks.Add(task);
        }

        // Links are set in a second pass so that a reference to a row further down still resolves.
        // Each link is set to the Id of the task built from the referenced row.
        for (int i = 0; i < rows.Count; i++)
        {
            // Blank or unmatched numbers leave the link unset.
            if (byNumber.TryGetValue(table.Cell(rows[i], ParentHeader), out var parent)) tasks[i].ParentTaskId = parent.Id;
            if (byNumber.TryGetValue(table.Cell(rows[i], PredecessorHeader), out var predecessor)) tasks[i].PredecessorTaskId = predecessor.Id;
        }
        return tasks;
    }

    /// <summary>
    /// Only adjacent rows with equal keys are merged, and groups are yielded lazily. Keys 1, 1, 2,
    /// 1 give the groups [1,1], [2] and [1].
    /// </summary>
    private static IEnumerable<List<string[]>> GroupConsecutive(IEnumerable<string[]> rows, Func<string[], string> key)
    {
        List<string[]>? group = null;
        string? current = null;
        foreach (var row in rows)
        {
            string k = key(row);
            if (group == null || k != current)
            {
                if (group != null) yield return group;
                group = new List<string[]>();
                current = k;
            }
            group.Add(row);
        }
        if (group != null) yield return group;
    }

    private static string FormatDate(DateTime? date) => date?.ToString("yyyy-MM-dd", Invariant) ?? "";

    private static DateTime? ParseDate(string value)
    {
        if (value.Length == 0) return null;
        if (DateTime.TryParseExact(value, DateFormats, Invariant, DateTimeStyles.None, out var date)) return date;
        // This fallback accepts whatever the current culture understands, so other text can still
        // produce a date.
        return DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? date : null;
    }

    private static int? ParseInt(string value) =>
        int.TryParse(value, NumberStyles.Integer, Invariant, out int n) ? n : null;

    private static float? ParseFloat(string value) =>
        float.TryParse(value, NumberStyles.Float, Invariant, out float f) ? f : null;

    private static void WriteRows(string path, IEnumerable<IEnumerable<string>> rows)
    {
        // Overwrites any existing file. The encoding writes the byte-order mark first.
        using var writer = new StreamWriter(path, false, Utf8WithBom);
        foreach (var row in rows)
        {
            writer.Write(string.Join(",", row.Select(Quote)));
            // Rows end with CRLF, the line break that RFC 4180 uses.
            writer.Write("\r\n");
        }
    }

    private static string Quote(string value)
    {
        // Quotes a value that holds a comma, a quote or a line break, or that has leading or
        // trailing whitespace. Quotes inside are doubled: a"b is written as "a""b".
        bool needsQuotes = value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 || value.Trim().Length != value.Length;
        return needsQuotes ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
    }

    /// <summary>The rows of a CSV file under its header row.</summary>
    private sealed class CsvTable
    {
        /// <summary>
        /// Header lookup ignores case.
        /// </summary>
        private readonly Dictionary<string, int> _columns = new(StringComparer.OrdinalIgnoreCase);

        public List<string[]> Rows { get; } = new();

        public static CsvTable Read(string path, string requiredHeader)
        {
            // The whole file is read at once. Reading as UTF-8 strips the byte-order mark that
            // WriteRows adds, so the first header matches.
            var lines = Parse(File.ReadAllText(path, Encoding.UTF8));
            var table = new CsvTable();
            if (lines.Count > 0)
            {
                for (int i = 0; i < lines[0].Length; i++)
                    if (!table._columns.ContainsKey(lines[0][i].Trim())) table._columns[lines[0][i].Trim()] = i;
                table.Rows.AddRange(lines.Skip(1));
            }
            // An empty file has no headers, so it fails here as well.
            if (!table.Has(requiredHeader))
                throw new InvalidDataException($"Tệp CSV không có cột \"{requiredHeader}\".");
            return table;
        }

        public bool Has(string header) => _columns.ContainsKey(header);

        public string Cell(string[] row, string header) =>
            _columns.TryGetValue(header, out int i) && i < row.Length ? row[i] : "";

        private static List<string[]> Parse(string text)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, rowHasContent = false;

            void EndField()
            {
                row.Add(field.ToString());
                field.Clear();
            }

            void EndRow()
            {
                EndField();
                // Blank lines produce no row. A line holding only "" still counts, because an
                // opening quote marks the row as having content.
                if (rowHasContent) rows.Add(row.ToArray());
                row.Clear();
                rowHasContent = false;
            }

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    // Inside quotes, commas and line breaks are field text and a doubled quote
                    // adds one quote. A single quote ends quoting, and any text after it is
                    // appended to the same field.
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                    continue;
                }
                switch (c)
                {
                    case '"': quoted = true; rowHasContent = true; break;
                    case ',': EndField(); rowHasContent = true; break;
                    // CRLF ends one row, not two. A lone CR also ends a row.
                    case '\r': if (i + 1 < text.Length && text[i + 1] == '\n') i++; EndRow(); break;
                    case '\n': EndRow(); break;
                    default: field.Append(c); rowHasContent = true; break;
                }
            }
            // Keeps the last row when the file does not end with a line break.
            if (rowHasContent || field.Length > 0) EndRow();
            return rows;
        }
    }
}
