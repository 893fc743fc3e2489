using UnityEngine;

using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// CSV reader.
/// This class is design to conform to rfc 4180 to handle excel CSV quiks correctly. Specs at: http://tools.ietf.org/html/rfc4180
/// This class will handle quotes and commans insted off "quoteing" them with instead with escapting like tab and unix line feeds will still require escaping.
/// * SplitCsvLine alows effecinct spliting of a CSV line rfc 4180 fasion ignorint commas in quotes.
/// </summary>
public class CSVReader : MonoBehaviour 
{	/// <summary>
	/// Logs the grid's text, a line per row and "|" after each cell.
	/// </summary>
	/// <param name="grid">Grid.</param>
	public static void DebugOutputGrid(string[,] grid)
	{
		string textOutput = "";
		// GetUpperBound gives the last index. Grids from SplitCsvGrid have one spare row and
		// column, so these bounds cover exactly the real cells.
		for (int y = 0; y < grid.GetUpperBound(1); y++){
			for (int x = 0; x < grid.GetUpperBound(0); x++){
				
				textOutput += grid[x,y];
				textOutput += "|";
			}
			textOutput += "\n";
		}
		Debug.Log(textOutput);
	}
	
	/// <summary>
	/// Splits a CSV file into a 2D string array.
	/// </summary>
	/// <returns>
	/// The CSV grid.
	/// </returns>
	/// <param name='csvText'>
	/// CSV text file.
	/// </param>
	public static string[,] SplitCsvGrid(string csvText)
	{
		// Splits on '\n' only. A trailing '\r' is excluded from fields by the regex.
		string[] lines = csvText.Split("\n"[0]);
		
		// finds the max width of row
		int width = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			string[] row = SplitCsvLine(lines[i]);
			width = Mathf.Max(width, row.Length);
		}
		
		// creates new 2D string grid to output to
		string[,] outputGrid = new string[width + 1, lines.Length + 1];
		for (int y = 0; y < lines.Length; y++) 
		{
			string[] row = SplitCsvLine(lines[y]);
			for (int x = 0; x < row.Length; x++) 
			{
				outputGrid[x,y] = row[x];
				
				// replaces "" with "
				outputGrid[x, y] = outputGrid[x,y].Replace("\"\"", "\"");
			}
		}
		
		return outputGrid;
	}


	
	/// <summary>
	/// Splits a CSV line into its fields.
	/// </summary>
	/// <returns>
	/// A single row of CSV.
	/// </returns>
	/// <param name='line'>
	/// Line of a CSV file.
	/// </param>
	public static string[] SplitCsvLine(string line)
	{
		// The alternatives are an empty field before a comma, a quoted field without its outer
		// quotes, or a plain field. A blank line yields no fields.
		return (from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line,
		                                                                                                    @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
		                                                                                                    System.Text.RegularExpressions.RegexOptions.ExplicitCapture)
		        select m.Groups[1].Value).ToArray();
	}
}
