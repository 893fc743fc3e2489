/// <summary>
/// Localised texts: LocalText.csv holds a KEY column and one column per language.
/// </summary>
public class LocalTextData
{
    static string[,] _grid = new string[0, 0];

    public static void SetLocalText(string csvText)
    {
        _grid = CSVReader.SplitCsvGrid(csvText);
    }

    /// <summary>
    /// The text of key in the column of languageKey; an unknown key or language gives the key.
    /// </summary>
    public static string GetLocalText(string key, string languageKey)
    {
        for (int x = 1; x < _grid.GetUpperBound(0); x++)
        {
            if (_grid[x, 0] != languageKey)
                continue;
            for (int y = 1; y < _grid.GetUpperBound(1); y++)
            {
                if (_grid[0, y] == key)
                    return _grid[x, y];
            }
        }
        return key;
    }
}
