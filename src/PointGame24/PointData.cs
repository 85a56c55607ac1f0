using UnityEngine;

namespace PointGame24
{
    /// <summary>
    /// A table of puzzles, [chapter or difficulty, level], read from a Resources text file with
    /// one puzzle a line: a,b,c,d,tip.
    /// </summary>
    public class PointData
    {
        public PointDataItem[,] pointDataitems;

        public PointData(string resourceName, int rows, int columns)
        {
            pointDataitems = new PointDataItem[rows, columns];
            string[] lines = Resources.Load<TextAsset>(resourceName).text.Split('\n');
            for (int i = 0; i < rows * columns; i++)
            {
                string[] parts = lines[i].Trim().Split(',');
                pointDataitems[i / columns, i % columns] = new PointDataItem
                {
                    numbers = new int[] { int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]) },
                    tip = parts[4]
                };
            }
        }
    }
}
