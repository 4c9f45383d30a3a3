// Stand-in for Mono.Android's Android.Database.ICursor: the rows a ContentResolver query answers,
// read column by column as on Android.
namespace Android.Database;

public interface ICursor : IDisposable
{
    int Count { get; }

    bool MoveToNext();

    int GetColumnIndexOrThrow(string columnName);

    string? GetString(int columnIndex);

    long GetLong(int columnIndex);

    int GetInt(int columnIndex);

    void Close();
}

/// <summary>
/// A cursor over rows whose column values are computed when read (so a picture's header is only
/// opened when its orientation is asked for).
/// </summary>
internal sealed class RowCursor<TRow>(string[] columns, IReadOnlyList<TRow> rows, Func<TRow, string, object?> value) : ICursor
{
    int position = -1;

    public int Count => rows.Count;

    public bool MoveToNext() => ++position < rows.Count;

    public int GetColumnIndexOrThrow(string columnName)
    {
        var index = Array.IndexOf(columns, columnName);
        return index >= 0 ? index : throw new ArgumentException($"column '{columnName}' does not exist");
    }

    public string? GetString(int columnIndex) => Convert.ToString(Value(columnIndex), System.Globalization.CultureInfo.InvariantCulture);

    public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex) ?? 0L);

    public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex) ?? 0);

    object? Value(int columnIndex)
    {
        if (position < 0 || position >= rows.Count)
            throw new InvalidOperationException($"Index {position} requested, with a size of {rows.Count}");
        return value(rows[position], columns[columnIndex]);
    }

    public void Close() => position = rows.Count;

    public void Dispose() => Close();
}
